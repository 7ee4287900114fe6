// Stand-in for the Unity engine: Behaviour (enabled), MonoBehaviour (coroutines, Invoke),
// Coroutine and WaitForEndOfFrame.
using System.Collections;

namespace UnityEngine
{
    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        /// <summary>A disabled behaviour gets no Start, Update or LateUpdate; switching runs OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                PlayerLoop.Refresh(this);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine at once up to its first yield, then resumes it each frame: after Update
        /// for `yield return null`, at the end of the frame for WaitForEndOfFrame. A yielded
        /// IEnumerator runs nested; a yielded Coroutine is waited for. Deactivating the object
        /// stops its coroutines.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        /// <summary>Calls the method of that name (no parameter) after time seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.AddInvoke(this, methodName, time);
        }

        /// <summary>Cancels every pending Invoke of this behaviour.</summary>
        public void CancelInvoke()
        {
            PlayerLoop.CancelInvokes(this, null);
        }

        /// <summary>Cancels the pending Invokes of that method.</summary>
        public void CancelInvoke(string methodName)
        {
            PlayerLoop.CancelInvokes(this, methodName);
        }
    }

    /// <summary>A running coroutine, as returned by StartCoroutine.</summary>
    public sealed class Coroutine
    {
        internal bool done;

        internal Coroutine()
        {
        }
    }

    /// <summary>Yielded by a coroutine to wait for the end of the frame.</summary>
    public sealed class WaitForEndOfFrame
    {
    }
}

// Stand-in for Unity's legacy Animation component, AnimationState and AnimationClip. Clips have
// only a length; playing one advances its time by the frame time times its speed. A clip plays
// once: at its end it stays at normalizedTime 1 and stops playing.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        /// <summary>Length in seconds.</summary>
        public float length;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public int layer;
        public float speed = 1f;
        public float time;

        /// <summary>True while the state plays.</summary>
        public bool enabled;

        public float length { get { return clip.length; } }

        /// <summary>time over length: 0 at the start, 1 at the end.</summary>
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 1f; }
            set { time = value * length; }
        }
    }

    public class Animation : Behaviour, IEnumerable
    {
        /// <summary>The default clip, played by Play().</summary>
        public AnimationClip clip;

        private List<AnimationState> states = new List<AnimationState>();

        public AnimationState this[string name]
        {
            get
            {
                foreach (AnimationState state in states)
                {
                    if (state.name == name)
                    {
                        return state;
                    }
                }
                return null;
            }
        }

        /// <summary>The clip of the named state, or null.</summary>
        public AnimationClip GetClip(string name)
        {
            AnimationState state = this[name];
            return state != null ? state.clip : null;
        }

        /// <summary>Adds the clip as a state of the given name.</summary>
        public void AddClip(AnimationClip clip, string newName)
        {
            states.Add(new AnimationState { name = newName, clip = clip });
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState state in states)
                {
                    if (state.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState state = this[name];
            return state != null && state.enabled;
        }

        /// <summary>Plays the default clip.</summary>
        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }
            foreach (AnimationState state in states)
            {
                if (state.clip == clip)
                {
                    return Play(state.name);
                }
            }
            AddClip(clip, clip.name);
            return Play(clip.name);
        }

        /// <summary>
        /// Plays the named state and stops the others of its layer where they are. A state already
        /// playing goes on; one that is not starts from its beginning.
        /// </summary>
        public bool Play(string name)
        {
            AnimationState playing = this[name];
            if (playing == null)
            {
                return false;
            }
            foreach (AnimationState state in states)
            {
                if (state != playing && state.layer == playing.layer)
                {
                    state.enabled = false;
                }
            }
            if (!playing.enabled)
            {
                playing.time = 0f;
                playing.enabled = true;
            }
            return true;
        }

        /// <summary>Plays the named state; the others of its layer stop at once (no blending here).</summary>
        public void CrossFade(string name, float fadeLength)
        {
            Play(name);
        }

        /// <summary>Stops every state and rewinds it.</summary>
        public void Stop()
        {
            foreach (AnimationState state in states)
            {
                state.enabled = false;
                state.time = 0f;
            }
        }

        /// <summary>Sets the named state back to its start; a playing one goes on playing.</summary>
        public void Rewind(string name)
        {
            this[name].time = 0f;
        }

        public IEnumerator GetEnumerator()
        {
            return states.GetEnumerator();
        }

        // A copy made by Instantiate gets its own states, at the same places.
        internal override void AfterClone()
        {
            List<AnimationState> copies = new List<AnimationState>();
            foreach (AnimationState state in states)
            {
                copies.Add(new AnimationState { name = state.name, clip = state.clip, layer = state.layer, speed = state.speed, time = state.time, enabled = state.enabled });
            }
            states = copies;
        }

        internal override void EngineStep(float dt)
        {
            if (!enabled)
            {
                return;
            }
            foreach (AnimationState state in states)
            {
                if (!state.enabled)
                {
                    continue;
                }
                state.time += dt * state.speed;
                if (state.time >= state.length)
                {
                    state.time = state.length;
                    state.enabled = false;
                }
            }
        }
    }
}

using UnityEngine;

namespace SBS.Core
{
    /// <summary>
    /// Checks that log a message as an error when they fail; the game goes on.
    /// </summary>
    public static class Asserts
    {
        public static void Assert(bool condition, string message)
        {
            if (!condition)
            {
                Debug.LogError(message);
            }
        }
    }
}

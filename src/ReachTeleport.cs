/*
 * Counts Update calls and deactivates its object once currentFrame reaches totalFrames; nothing
 * here resets the counter.
 */
using UnityEngine;

public class ReachTeleport : MonoBehaviour {

    [System.NonSerialized]
    public int currentFrame;
    public int totalFrames = 60;

	void Update () {
        currentFrame++;
        if (currentFrame >= totalFrames)
        {
            gameObject.SetActive(false);
        }
    }
}

/*
 * Plays the player's pass-by sound each time a collider tagged Player enters this trigger, using
 * the PlayerSounds component found once in Start.
 */
using UnityEngine;

public class PassingByBehaviour : MonoBehaviour
{
    protected PlayerSounds pSounds;

    private void Start()
    {
        pSounds = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerSounds>();
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "Player")
            return;

        pSounds.SendMessage("PlayPlayerSound", PlayerSounds.PlayerSoundType.PassBy);
    }
}

using UnityEngine;

/// <summary>
/// On the main camera: keeps it at a fixed offset from the player (behind and above it) and
/// shakes it on StartShakeCamera.
/// </summary>
public class FollowCharacter : MonoBehaviour
{
    /// <summary>
    /// A shake: how long it lasts, how far the camera moves at most on each axis, and how long
    /// after the request it starts (times in seconds of master time).
    /// </summary>
    public class ShakeData
    {
        public float duration;
        public float magnitude;
        public float delay;

        public ShakeData(float _duration, float _magnitude, float _delay)
        {
            duration = _duration;
            magnitude = _magnitude;
            delay = _delay;
        }
    }

    public Vector3 offset = new Vector3(0.0f, 3.0f, -10.0f);

    protected Transform player;
    protected float shakeStartTime = -1.0f;
    protected float shakeEndTime = -1.0f;
    protected float shakeMagnitude;

    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
    }

    // After the player has moved in its Update.
    void LateUpdate()
    {
        Vector3 position = player.position + offset;

        float time = TimeManager.Instance.MasterSource.TotalTime;
        if (time >= shakeStartTime && time < shakeEndTime)
        {
            position += new Vector3(Random.Range(-shakeMagnitude, shakeMagnitude), Random.Range(-shakeMagnitude, shakeMagnitude), 0.0f);
        }

        transform.position = position;
    }

    /// <summary>
    /// A new shake replaces one still running.
    /// </summary>
    void StartShakeCamera(ShakeData data)
    {
        shakeStartTime = TimeManager.Instance.MasterSource.TotalTime + data.delay;
        shakeEndTime = shakeStartTime + data.duration;
        shakeMagnitude = data.magnitude;
    }
}

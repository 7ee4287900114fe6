using UnityEngine;
using SBS.Math;

/// <summary>
/// Moves the player along the track by master time. It stands at the start until
/// OnAccelerationStarted, then speeds up to cruiseSpeed; a step left or right moves it one lane.
/// </summary>
public class PlayerKinematics : MonoBehaviour
{
    public enum CollisionTypes
    {
        obstacleFront,
        obstacleLeft,
        obstacleRight,
        shot
    };

    public enum ShotDirections
    {
        center,
        left,
        right
    };

    public float cruiseSpeed = 30.0f;                   // Speed along the track once accelerated
    public float acceleration = 15.0f;                  // Speed gained per second until cruiseSpeed
    public float laneWidth = 3.0f;                      // Side distance between two lanes
    public int maxLane = 1;                             // Lanes go from -maxLane (left) to maxLane (right)

    protected float linearVelocity;
    protected bool accelerating;
    protected bool playerIsDead;
    protected bool turnLeft;
    protected int lane;
    protected CollisionTypes lastCollisionType;
    protected ShotDirections shotDirection;

    protected Track track;
    protected VehicleTrackData trackData;

    #region properties

    public float LinearVelocity
    {
        get { return linearVelocity; }
    }

    public bool PlayerIsDead
    {
        get { return playerIsDead; }
    }

    /// <summary>
    /// The direction of the last step: true for left.
    /// </summary>
    public bool TurnLeft
    {
        get { return turnLeft; }
    }

    public CollisionTypes LastCollisionType
    {
        get { return lastCollisionType; }
        set { lastCollisionType = value; }
    }

    public ShotDirections ShotDirection
    {
        get { return shotDirection; }
        set { shotDirection = value; }
    }

    #endregion

    #region functions

    public void StepLeft()
    {
        turnLeft = true;
        lane = Mathf.Clamp(lane - 1, -maxLane, maxLane);
    }

    public void StepRight()
    {
        turnLeft = false;
        lane = Mathf.Clamp(lane + 1, -maxLane, maxLane);
    }

    void Awake()
    {
        trackData = GetComponent<VehicleTrackData>();
    }

    void Start()
    {
        track = RacingManager.Instance.track;
    }

    void Update()
    {
        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;

        if (accelerating)
        {
            linearVelocity = Mathf.MoveTowards(linearVelocity, cruiseSpeed, acceleration * deltaTime);
        }

        // The position stops at the end of the track.
        trackData.TrackPosition = Mathf.Min(trackData.TrackPosition + linearVelocity * deltaTime, track.Length);

        SBSVector3 pos;
        SBSVector3 dir;
        track.EvaluateAt(track.GetRootBranch(), trackData.TrackPosition, lane * laneWidth, -1, out pos, out dir);
        transform.position = (Vector3)pos;
        transform.rotation = Quaternion.LookRotation((Vector3)dir);
    }

    /// <summary>
    /// Sent by PlayerAnimations at 70% of the start clip.
    /// </summary>
    void OnAccelerationStarted()
    {
        accelerating = true;
    }

    /// <summary>
    /// Sent by the interface at 95% of the track: the level is finished.
    /// </summary>
    void OnReachedTeleport()
    {
        LevelRoot.Instance.BroadcastMessage("OnFinished");
    }

    void OnDead()
    {
        playerIsDead = true;
    }

    #endregion
}

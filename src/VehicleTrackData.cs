using UnityEngine;

/// <summary>
/// Where a vehicle is on the track: the distance along it from the start.
/// </summary>
public class VehicleTrackData : MonoBehaviour
{
    protected float trackPosition;

    public float TrackPosition
    {
        get { return trackPosition; }
        set { trackPosition = value; }
    }
}

using UnityEngine;
using SBS.Math;

/// <summary>
/// A path through points in world space, walked by distance from the first point. Positions off
/// the middle line are taken to the right (positive) or left (negative) of the path's direction.
/// </summary>
public class Track : MonoBehaviour
{
    /// <summary>
    /// One path through points, with the distance along it at each point.
    /// </summary>
    public class Branch
    {
        public Vector3[] points;
        public float[] distances;
        public float length;

        public Branch(Vector3[] _points)
        {
            points = _points;
            distances = new float[points.Length];
            for (int i = 1; i < points.Length; ++i)
            {
                distances[i] = distances[i - 1] + (points[i] - points[i - 1]).magnitude;
            }
            length = distances[points.Length - 1];
        }
    }

    // At least two points.
    public Vector3[] points;

    protected Branch rootBranch;

    public float Length
    {
        get { return rootBranch.length; }
    }

    void Awake()
    {
        rootBranch = new Branch(points);
    }

    public Branch GetRootBranch()
    {
        return rootBranch;
    }

    /// <summary>
    /// Position and direction at a distance along the branch, clamped to its ends. The hint (a
    /// segment to start from, -1 for none) is not needed by the linear search over few points.
    /// </summary>
    public void EvaluateAt(Branch branch, float distance, float lateralOffset, int hint, out SBSVector3 position, out SBSVector3 direction)
    {
        distance = Mathf.Clamp(distance, 0.0f, branch.length);

        int i = 1;
        while (i < branch.points.Length - 1 && branch.distances[i] < distance)
        {
            ++i;
        }

        Vector3 start = branch.points[i - 1];
        Vector3 end = branch.points[i];
        float t = (distance - branch.distances[i - 1]) / (branch.distances[i] - branch.distances[i - 1]);

        Vector3 dir = (end - start).normalized;
        Vector3 right = Vector3.Cross(Vector3.up, dir).normalized;
        Vector3 pos = Vector3.Lerp(start, end, t) + right * lateralOffset;

        position = new SBSVector3(pos.x, pos.y, pos.z);
        direction = new SBSVector3(dir.x, dir.y, dir.z);
    }
}

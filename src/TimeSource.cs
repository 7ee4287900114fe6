/// <summary>
/// A clock that the game reads instead of Unity's time, so that it can be paused: while paused
/// its DeltaTime is 0 and its TotalTime stands still.
/// </summary>
public class TimeSource
{
    protected float deltaTime = 0.0f;
    protected float totalTime = 0.0f;
    protected bool isPaused = false;

    public float DeltaTime { get { return deltaTime; } }
    public float TotalTime { get { return totalTime; } }
    public bool IsPaused { get { return isPaused; } }

    public void Pause()
    {
        isPaused = true;
        deltaTime = 0.0f;
    }

    public void Resume()
    {
        isPaused = false;
    }

    /// <summary>
    /// Moves the clock on by one frame of the given length, unless it is paused.
    /// </summary>
    public void Advance(float frameTime)
    {
        deltaTime = isPaused ? 0.0f : frameTime;
        totalTime += deltaTime;
    }
}

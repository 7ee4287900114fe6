using UnityEngine;

/// <summary>
/// The game's state in a session: score, time played, enemies killed and escaped, and how the
/// game ended. It sits on the object tagged GameManagers and keeps the managers' root (that
/// object's parent) across scene loads.
/// </summary>
public class ZG_GameManager : MonoBehaviour
{
    public enum GameStates
    {
        offgame,
        ready,
        playing,
        gameOver
    }

    public enum GameOverTypes
    {
        None,
        Finished,
        Timeout,
        NoEnergy
    }

    // Points for killing an enemy of each class.
    public int smallPoints = 100;
    public int mediumPoints = 150;
    public int bigPoints = 200;
    public int kamikazePoints = 250;
    public int turretPoints = 300;

    // Seconds the end jingle gets before the interface goes offgame.
    public float gameOverDelay = 4.0f;

    protected GameStates gameState = GameStates.offgame;
    protected GameOverTypes gameOverType = GameOverTypes.None;
    protected int score = 0;
    protected float gameplayTime = 0.0f;
    protected float playStartTime = 0.0f;
    protected int enemiesKilled = 0;
    protected int enemiesEscaped = 0;
    protected ZG_Achievements achievements;
    // Master time at which the interface goes offgame after a game over; negative when none waits.
    protected float goToOffgameTime = -1.0f;

    public GameStates GameState { get { return gameState; } }
    public GameOverTypes GameOverType { get { return gameOverType; } }

    public int Score
    {
        get { return score; }
        set { score = value; }
    }

    /// <summary>
    /// Seconds of master time played in this session: from the start button to the game's end.
    /// </summary>
    public float GameplayTime
    {
        get
        {
            if (gameState == GameStates.playing)
            {
                return TimeManager.Instance.MasterSource.TotalTime - playStartTime;
            }

            return gameplayTime;
        }
    }

    /// <summary>
    /// Percent of the enemies met in this session that were killed; 0 when none were met.
    /// </summary>
    public int Accuracy
    {
        get
        {
            int enemiesMet = enemiesKilled + enemiesEscaped;
            if (enemiesMet == 0)
            {
                return 0;
            }

            return enemiesKilled * 100 / enemiesMet;
        }
    }

    public ZG_Achievements Achievements { get { return achievements; } }

    /// <summary>
    /// The player's distance along the track over the track's length, 0..1.
    /// </summary>
    public float GetPlayerTrackPerc()
    {
        VehicleTrackData trackData = GameObject.FindGameObjectWithTag("Player").GetComponent<VehicleTrackData>();
        return Mathf.Clamp01(trackData.TrackPosition / RacingManager.Instance.track.Length);
    }

    void Awake()
    {
        DontDestroyOnLoad(transform.parent.gameObject);
        achievements = GetComponent<ZG_Achievements>();
    }

    void NewSession()
    {
        gameplayTime = 0.0f;
        enemiesKilled = 0;
        enemiesEscaped = 0;
        gameOverType = GameOverTypes.None;
    }

    void OnLevelStarted_Managers(ZG_Interface.StartLevelMessage msg)
    {
        LevelRoot.Instance.BroadcastMessage("OnLevelStarted");
    }

    /// <summary>
    /// Sent before a level loads: the managers' root leaves the level, so it is kept.
    /// </summary>
    void OnLoadNewLevel()
    {
        transform.parent.parent = null;
    }

    void OnIngameStarted()
    {
        gameState = GameStates.ready;
    }

    /// <summary>
    /// The start button was pressed at the given master time: the level's gameplay starts, once.
    /// </summary>
    void OnInterfacePlayPressed(float time)
    {
        if (gameState != GameStates.ready)
        {
            return;
        }

        gameState = GameStates.playing;
        playStartTime = time;
        LevelRoot.Instance.BroadcastMessage("OnStartGameplay");
    }

    void OnExitGame()
    {
        StopGameplayTime();
        gameState = GameStates.offgame;
        goToOffgameTime = -1.0f;
    }

    void EnemyKilled(Enemy.EnemyDatas data)
    {
        enemiesKilled++;
        switch (data.enemyClass)
        {
            case EnemyManager.EnemyClasses.small:
                score += smallPoints;
                break;
            case EnemyManager.EnemyClasses.medium:
                score += mediumPoints;
                break;
            case EnemyManager.EnemyClasses.big:
                score += bigPoints;
                break;
            case EnemyManager.EnemyClasses.kamikaze:
                score += kamikazePoints;
                break;
            case EnemyManager.EnemyClasses.turret:
                score += turretPoints;
                break;
        }

        GameObject.FindGameObjectWithTag("Interface").SendMessage("UpdateScore", score);
    }

    void OnEnemyAlive(EnemyManager.EnemyClasses enemyClass)
    {
        enemiesEscaped++;
    }

    void OnFinished()
    {
        GameOver(GameOverTypes.Finished);
    }

    void OnDead()
    {
        GameOver(GameOverTypes.NoEnergy);
    }

    void OnTimeout()
    {
        GameOver(GameOverTypes.Timeout);
    }

    /// <summary>
    /// The first ending of a session counts; the interface goes offgame once the end jingle has
    /// had its time on the master clock, so a pause holds it.
    /// </summary>
    protected void GameOver(GameOverTypes type)
    {
        if (gameState == GameStates.gameOver)
        {
            return;
        }

        StopGameplayTime();
        gameState = GameStates.gameOver;
        gameOverType = type;
        goToOffgameTime = TimeManager.Instance.MasterSource.TotalTime + gameOverDelay;
    }

    protected void StopGameplayTime()
    {
        if (gameState == GameStates.playing)
        {
            gameplayTime = TimeManager.Instance.MasterSource.TotalTime - playStartTime;
        }
    }

    void Update()
    {
        if (goToOffgameTime >= 0.0f && TimeManager.Instance.MasterSource.TotalTime >= goToOffgameTime)
        {
            goToOffgameTime = -1.0f;
            SendGoToOffgame();
        }
    }

    void SendGoToOffgame()
    {
        GameObject.FindGameObjectWithTag("Interface").SendMessage("GoToOffgame");
    }
}

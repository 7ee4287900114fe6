using UnityEngine;

/// <summary>
/// The player's left and right steps, from the on-screen buttons (CEventHandler), NewGameUI's
/// arrows and swipes (MyEasyTouchManger). Input counts only while the level is played (from
/// OnStartGameplay until the game is over) and master time runs.
/// </summary>
public class PlayerInputs : MonoBehaviour
{
    protected PlayerKinematics kinematics;
    protected ZG_GameManager gameManager;

    public bool CanInput()
    {
        return gameManager.GameState == ZG_GameManager.GameStates.playing && !TimeManager.Instance.MasterSource.IsPaused;
    }

    public void SendLeft()
    {
        if (!CanInput())
        {
            return;
        }
        kinematics.StepLeft();
        gameObject.SendMessage("OnTurn");
    }

    public void SendRight()
    {
        if (!CanInput())
        {
            return;
        }
        kinematics.StepRight();
        gameObject.SendMessage("OnTurn");
    }

    void Awake()
    {
        kinematics = GetComponent<PlayerKinematics>();
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<ZG_GameManager>();
    }

    void Update()
    {
        // Reading clears the presses, so one made while input is not allowed is dropped.
        bool left = CEventHandler.LeftClick;
        bool right = CEventHandler.RightClick;
        if (left)
        {
            SendLeft();
        }
        if (right)
        {
            SendRight();
        }
    }

    /// <summary>
    /// On-screen presses made during the pause are read and dropped.
    /// </summary>
    void ReturnFromPause()
    {
        bool left = CEventHandler.LeftClick;
        bool right = CEventHandler.RightClick;
    }
}

/*
 * Drives the player's Animation clips through a nested state machine whose state changes when
 * Unity messages such as OnTurn, OnHit, OnDead or OnStartGameplay reach this object. Start builds
 * the AnimationsFSM, which sets clip layers and speeds, registers enter, exec and exit functions
 * for each state and starts in LoopStart; Update then advances it every frame. Several exec
 * functions watch a clip's normalizedTime and send a message back (OnIdle, OnEndHit,
 * OnAccelerationStarted), so Turn, Hit and LoopStartToIdle fall back to Idle on their own. Apart
 * from the machine, the component keeps timeout and finished flags that other code reads through
 * properties and that OnReset clears.
 */
using UnityEngine;

[RequireComponent(typeof(PlayerInputs))]
[AddComponentMenu("Player/Animations")]

/// <summary>
/// Player animations.
/// </summary>
public class PlayerAnimations : MonoBehaviour
{
    /// <summary>
    /// Void is -1, so Idle is 0 and the rest count up from there.
    /// </summary>
    public enum AnimState
    {
        Void = -1,
        Idle,
        Turn,
        Hit,
        Dead,
        LoopStart,
        LoopStartToIdle,
        Jump
    };

    #region attributes

    // Animation component

    public Animation playerAnimation;

    //////////////////////////////////////////

    protected bool isTimeout;
    protected bool isFinished;

    protected PlayerInputs inputs;
    /// <summary>
    /// Null until Start runs, so FSMState and IsIdle must not be read before then.
    /// </summary>
    protected AnimationsFSM fsm;

    protected PlayerKinematics kinematics;
    protected ZG_GameManager   gameManager;

    #endregion

    #region FSM subclassing

    /// <summary>
    /// Each state is a trio of functions taking (self, time); the registered state functions, not
    /// outside callers, decide when a clip has run far enough to move on.
    /// </summary>
    protected class AnimationsFSM : DALTETEC.Core.FSM.Object<AnimationsFSM, AnimState>
    {
        #region attributes

        protected PlayerAnimations  playerAnimComp;
        protected Animation         playerAnim;

        protected PlayerSounds      playerSounds;
        protected ZG_OffgameSoundsManager   offgameSoundsManager;
        protected ZG_SoundsManager          soundsManager;

        protected float     stateEnterTime;
        /// <summary>
        /// A once-per-entry guard: LoopStartToIdle clears it on enter and sets it when it fires its
        /// one-time acceleration message.
        /// </summary>
        protected bool      actionTaken;

        protected ZG_GameManager   gameManager;
        protected ZG_CameraManager cameraManager;

        protected PlayerInputs      inputs;
        protected PlayerKinematics  kinematics;

        /// <summary>
        /// Set when Turn is entered while the same turn clip is still playing, so that one more
        /// turn plays after the current one ends.
        /// </summary>
        protected bool      queued;
        /// <summary>
        /// The clip the Turn and Hit exec functions poll, chosen on state entry.
        /// </summary>
        protected string    currentAnimName;

        #endregion
        #region construction

        public AnimationsFSM(PlayerAnimations _playerAnimComp, Animation _playerAnim, PlayerInputs _inputs) : base()
        {
            playerAnimComp = _playerAnimComp;
            playerAnim = _playerAnim;
            inputs = _inputs;
            kinematics = _inputs.gameObject.GetComponent<PlayerKinematics>();
            playerSounds = _inputs.gameObject.GetComponent<PlayerSounds>();

            offgameSoundsManager = GameObject.FindGameObjectWithTag("Interface").GetComponent<ZG_OffgameSoundsManager>();
            soundsManager = GameObject.FindGameObjectWithTag("IngameSounds").GetComponent<ZG_SoundsManager>();

            // All clips sit on layer 0, so Play and CrossFade on one clip stop or fade out
            // whichever clip is playing.
            playerAnim["Idle"].layer = 0;
            // Animation speed
            playerAnim["Hit1"].layer = 0;
            // Speed scales playback, so a 1-second Hit1 clip at 1.28 lasts about 0.78 seconds;
            // exec thresholds use normalizedTime and so scale with it.
            playerAnim["Hit1"].speed = 1.28f;
            playerAnim["Hit2"].layer = 0;
            playerAnim["Hit2"].speed = 1.26f;
            playerAnim["HitLeft"].layer = 0;
            playerAnim["HitLeft"].speed = 1.0f;
            // Animation speed
            playerAnim["TurnLeft"].layer = 0;
            playerAnim["TurnLeft"].speed = 1.25f;
            playerAnim["TurnRight"].layer = 0;
            playerAnim["TurnRight"].speed = 1.25f;
            
            playerAnim["TurnRight"].layer = 0;
            playerAnim["TurnRight"].speed = 1.25f;

            // Animation speed
            playerAnim["LoopStart"].layer = 0;
            playerAnim["LoopStart"].speed = 1.0f;
            playerAnim["LoopStartToStay"].layer = 0;
            playerAnim["LoopStartToStay"].speed = 1.2f;

            // Animation speed
            playerAnim["Dead"].layer = 0;
            playerAnim["Dead"].speed = 1.1f;

            // Void gets do-nothing functions so it can be a registered state like the others.
            Function voidFCT = delegate(AnimationsFSM self, float time) { return; };
            AddState(AnimState.Void, voidFCT, voidFCT, voidFCT);
            AddState(AnimState.Idle, OnIdleEnter, OnIdleExec, OnIdleExit);
            AddState(AnimState.Turn, OnTurnEnter, OnTurnExec, OnTurnExit);
            AddState(AnimState.Hit, OnHitEnter, OnHitExec , OnHitExit);
            AddState(AnimState.Dead, OnDeadEnter, OnDeadExec, OnDeadExit);
            AddState(AnimState.LoopStart, OnLoopStartEnter, OnLoopStartExec, OnLoopStartExit);
            AddState(AnimState.LoopStartToIdle, OnLoopStartToIdleEnter, OnLoopStartToIdleExec, OnLoopStartToIdleExit);

            gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponentInChildren<ZG_GameManager>();
            cameraManager = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<ZG_CameraManager>();

            // Set last, after every state is registered and the managers are looked up, so the
            // machine starts in LoopStart.
            State = AnimState.LoopStart;
        }

        #endregion
        #region properties

        public Animation PlayerAnim { get { return playerAnim; } }

        #endregion

        #region functions

        void OnIdleEnter(AnimationsFSM self, float time)
        {
			// A 0.3-second cross-fade blends out whatever clip was playing on layer 0.
			playerAnim.CrossFade("Idle", 0.3F);
        }

        void OnIdleExec(AnimationsFSM self, float time)
        {
        }

        void OnIdleExit(AnimationsFSM self, float time)
        {
        }

        void OnLoopStartEnter(AnimationsFSM self, float time)
        {
            playerAnim.Play("LoopStart");
        }

        void OnLoopStartExec(AnimationsFSM self, float time)
        {
        }

        void OnLoopStartExit(AnimationsFSM self, float time)
        {
        }

        void OnLoopStartToIdleEnter(AnimationsFSM self, float time)
        {
            // actionTaken is cleared here so each entry into this state fires the acceleration
            // message and rocket sound once.
            playerAnim.Play("LoopStartToStay");
            actionTaken = false;
        }

        void OnLoopStartToIdleExec(AnimationsFSM self, float time)
        {
            // At 70% of the clip the player object is told acceleration has started and the rocket
            // sound plays; the guard stops a repeat on later frames.
            if (playerAnim["LoopStartToStay"].normalizedTime >= 0.7f && !actionTaken)
            {
                actionTaken = true;
                playerAnimComp.gameObject.SendMessage("OnAccelerationStarted");
                playerSounds.SendMessage("PlayPlayerSound", PlayerSounds.PlayerSoundType.RocketStart);
            }

            // At 85% the state hands over to Idle; if one frame jumps past both 0.7 and 0.85, both
            // blocks run in order, acceleration first.
            if (playerAnim["LoopStartToStay"].normalizedTime >= 0.85f)
            {
                playerAnimComp.SendMessage("OnIdle");
            }
        }

        void OnLoopStartToIdleExit(AnimationsFSM self, float time)
        {
        }

        void OnTurnEnter(AnimationsFSM self, float time)
        {
            // The turn direction is read from kinematics at entry; currentAnimName keeps it for
            // the exec checks.
            if (kinematics.TurnLeft)
                currentAnimName = "TurnLeft";
            else
                currentAnimName = "TurnRight";

            // Re-entering Turn while that clip is still playing does not restart it; the request
            // is queued and replayed when the clip finishes.
            if (playerAnim.IsPlaying(currentAnimName))
            {
                queued = true;
            }
            else
            {
                queued = false;
                playerAnim.CrossFade(currentAnimName, 0.2f);
            }
        }

        void OnTurnExec(AnimationsFSM self, float time)
        {
            // When the clip reaches its end, a queued turn rewinds and plays the clip again,
            // otherwise the state returns to Idle via OnIdle.
            if (playerAnim[currentAnimName].normalizedTime >= 1.0f)
            {
                if (queued)
                {
                    queued = false;
                    playerAnim.Rewind(currentAnimName);
                    playerAnim.CrossFade(currentAnimName, 0.2f);
                }
                else
                {
                    playerAnimComp.gameObject.SendMessage("OnIdle");
                }
            }
        }

        void OnTurnExit(AnimationsFSM self, float time)
        {
        }

        void OnHitEnter(AnimationsFSM self, float time)
        {
			// Records the master time source's total time on entry.
			stateEnterTime = TimeManager.Instance.MasterSource.TotalTime;

            actionTaken = false;
            
            // Picks the hit clip from how the player was struck; a collision type not listed here
            // leaves currentAnimName at its previous value.
            switch (kinematics.LastCollisionType)
            {
                case PlayerKinematics.CollisionTypes.obstacleFront:
                    {
                        currentAnimName = "Hit2";
                    }
                    break;
                case PlayerKinematics.CollisionTypes.obstacleLeft:
                    {
                        currentAnimName = "HitLeft";
                    }
                    break;
                case PlayerKinematics.CollisionTypes.obstacleRight:
                    {
                        currentAnimName = "HitRight";
                    }
                    break;
                // For shots, centre maps to Hit1, left to HitLeft and any other direction to
                // HitRight.
                case PlayerKinematics.CollisionTypes.shot:
                    {
                        if (kinematics.ShotDirection == PlayerKinematics.ShotDirections.center)
                        {
                            currentAnimName = "Hit1";
                        }
                        else if (kinematics.ShotDirection == PlayerKinematics.ShotDirections.left)
                        {
                            currentAnimName = "HitLeft";
                        }
                        else
                        {
                            currentAnimName = "HitRight";
                        }
 
                    }
                    break;
            }

            // Rewinding before Play makes a repeated hit start from the beginning, even if the
            // same clip is still running.
            playerAnim.Rewind(currentAnimName);
            playerAnim.Play(currentAnimName);
        }

        void OnHitExec(AnimationsFSM self, float time)
        {
            // At 90% of the hit clip OnEndHit is sent, which sets the state to Idle.
            if (playerAnim[currentAnimName].normalizedTime >= 0.9f)
            {
                playerAnimComp.gameObject.SendMessage("OnEndHit");
            }
        }

        void OnHitExit(AnimationsFSM self, float time)
        {
        }

        void OnDeadEnter(AnimationsFSM self, float time)
        {
            // Dead has no exec logic, so the machine stays here until a message such as OnRespawn
            // or OnReset moves it.
            playerAnim.Play("Dead");
        }

        void OnDeadExec(AnimationsFSM self, float time)
        {
        }

        void OnDeadExit(AnimationsFSM self, float time)
        {
		}

        #endregion
    }

    #endregion

    #region properties

    public AnimState FSMState
    {
        get { return fsm.State; }
    }

    public bool IsTimeout 
    { 
        get { return isTimeout;  } 
    }

    public bool IsFinished
    {
        get { return isFinished; }
    }


    #endregion

    #region functions

    /// <summary>
    /// True only in Idle; Turn, Hit and the start states all count as busy.
    /// </summary>
    public bool IsIdle()
    {
        return fsm.State == AnimState.Idle;
    }

    // Use this for initialization
    private void Start()
    {
        inputs = gameObject.GetComponent<PlayerInputs>();
       
        kinematics = gameObject.GetComponent<PlayerKinematics>();
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponentInChildren<ZG_GameManager>();

        // Built here rather than in a field initializer because it needs the components fetched
        // above and the assigned Animation.
        fsm = new AnimationsFSM(this, playerAnimation, inputs);
        isTimeout = false;
    }

    // Update is called once per frame
    private void Update()
    {
        // FSM update
        fsm.Update();
    }

    /// <summary>
    /// OnTurn event received change state to Turn
    /// </summary>
    private void OnTurn()
    {
        // These private handlers run when a message of the same name reaches this GameObject,
        // including the OnIdle and OnEndHit messages the machine sends to itself.
        fsm.State = AnimState.Turn;
    }

    /// <summary>
    /// OnIdle event received change state to Idle
    /// </summary>
    private void OnIdle()
    {
        fsm.State = AnimState.Idle;
    }

    /// <summary>
    /// OnStartGameplay received change state to LoopStartToIdle
    /// </summary>
    private void OnStartGameplay()
    {
        // Starts the lead-in clip that ends by sending OnAccelerationStarted and then OnIdle.
        fsm.State = AnimState.LoopStartToIdle;
    }

    /// <summary>
    /// OnHit event received change state to Hit
    /// </summary>
    private void OnHit()
    {
        fsm.State = AnimState.Hit;
    }

    /// <summary>
    /// OnDead event received change state to Dead
    /// </summary>
    private void OnDead()
    {
        fsm.State = AnimState.Dead;
    }

    /// <summary>
    /// OnEndHit event received change state to Idle
    /// </summary>
    private void OnEndHit()
    {
        fsm.State = AnimState.Idle;
    }

    private void OnHappySad()
    {
    }

    private void OnRespawn()
    {
        fsm.State = AnimState.Idle;
    }

    private void OnFinished()
    {
        // Only sets the flag; the animation state is left unchanged.
        isFinished = true;
    }

    private void OnTimeout()
    {
        isTimeout = true;
    }

    /// <summary>
    /// Clears both flags and returns to the LoopStart clip, the same state the constructor starts
    /// in.
    /// </summary>
    private void OnReset()
    {
        isTimeout = false;
        isFinished = false;
        fsm.State = AnimState.LoopStart;
    }

    private void OnInitSession()
    {
        // Unlike OnReset, this clears only the timeout flag and leaves isFinished and the state
        // untouched.
        isTimeout = false;
    }
    #endregion
}

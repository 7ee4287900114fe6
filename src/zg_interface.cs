/*
 * Drives the game's whole user interface as a finite state machine with seven integer states:
 * void, loading, start page, in-game, reward, negative reward and final reward. StartInterface
 * registers enter, exec and exit handlers for each state. Enter handlers take display objects from
 * m_NewGameUI, add them to the overlay stage, and bind localized texts and buttons. Exit handlers
 * take those objects off the stage again. Scene changes run as coroutines that poll streaming and
 * async loading before setting the next state. During play, other components drive the HUD through
 * message calls, a stack of popup names controls pausing of master time, and progress persists
 * through the nested PlayerPersistentData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using pumpkin.display;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.swf;
using pumpkin.text;
using DALTETEC.Core.FSM;
using UnityEngine;
using UnityEngine.UI;
using sfloat = System.Single;

public class ZG_Interface : FiniteStateMachine
{
    /*
     *   VARIABLES
     */

    public string SWFPath = "Flash/zero_gravity.swf:";
    /// <summary>
    /// Overlay stage that every state adds its display objects to. Each enter handler first sets
    /// the overlay camera name to UICamera, then reads this again from
    /// MovieClipOverlayCameraBehaviour.instance.
    /// </summary>
    protected Stage stage;

    protected GameObject mcOffgame;
    protected GameObject mcPopupOffgame;
    protected GameObject mcPopup;

    /// <summary>
    /// Loaded from PlayerPrefs once, in StartInterface. The start-page and reward handlers change
    /// it and save it.
    /// </summary>
    protected PlayerPersistentData playerData;
    protected ZG_GameManager gameManager;
    protected ZG_SoundsManager soundsManager;
    protected ZG_OffgameSoundsManager offgameSoundsManager;

    /// <summary>
    /// Must equal the length of LevelNames. PlayerPersistentData.NextLevel wraps the saved level
    /// index modulo this count, and OnLoadingEnter indexes LevelNames with that saved index.
    /// </summary>
    public static int LevelsCount = 7;
    /// <summary>
    /// Scene names indexed by level. CurrentLevel, SetLevelID and OnIngameEnter map the loaded
    /// scene back to its index with Array.IndexOf, which gives -1 for any scene not listed, such as
    /// empty_scene.
    /// </summary>
    public static string[] LevelNames = new[] { "level_1", "level_2", "level_3", "level_4", "level_5", "level_6", "level_7" };
    protected int levelID = 1;
    /// <summary>
    /// Master-clock time of the last click handled by OnBtnsClick. It is -1 until the first click.
    /// </summary>
    protected float lastClickPressTime = -1f;
    /// <summary>
    /// Cleared by LockInput and set by UnlockInput. While it is false, the release handlers return
    /// early and the Space-key checks in the reward states do nothing.
    /// </summary>
    protected bool inputEnabled = true;


    public int LevelID { get { return levelID; } }
    public bool InputEnabled { get { return inputEnabled; } }
    public PlayerPersistentData PlayerData { get { return playerData; } }

    /* F S M  V A R I A B L E S  */
    protected LocalizationUtils localizationUtils;

    protected GameObject player;
    protected Color timeColor;

    #region multilanguage
    public enum LangSelectorType
    {
        eng, mono, menu, popup
    }
    protected GameObject mcLangFlags;
    protected GameObject mcLanguageSelectorModule;
    protected GameObject[] mcLang = new GameObject[13];
    public LangSelectorType langSelType = LangSelectorType.mono;
    protected GameObject mcFlagMenuAnim;
    protected GameObject mcFlagMenu;
    protected GameObject mcFlagPopup;
    /// <summary>
    /// True only until the first StartPage entry. InitMultilinguageInterface clears it, so later
    /// entries jump the start-page clips straight to their end frame instead of replaying the
    /// intro.
    /// </summary>
    public bool firstTimeInStartPage = true;
    public bool disableInputForLang = false;
    public int languageEventsCounter = 0;
    #endregion
    #region offgame interface variables
    /// <summary>
    /// Integer state ids given to fsmObject.AddState and assigned to State. Void has empty
    /// handlers. The scene-change coroutines set it first, so the machine waits in a state that
    /// does nothing while a scene loads.
    /// </summary>
    public static int Void = -2;
    public static int Loading = -1;
    public static int StartPage = 0;
    public static int IngamePage = 1;
    public static int RewardPage = 2;
    public static int NegRewardPage = 3;
    public static int FinalRewardPage = 4;

    protected Text tfLevelLabel;
    protected Text tfTotalScoreLabel;
    protected Text tfTotalScore;
    protected Text tfEnergyLabel;
    protected Text tfEnergyScore;
    protected Text tfEnergyValue;
    protected Text tfAccuracyLabel;
    protected Text tfAccuracyScore;
    protected Text tfAccuracyValue;
    protected Text tfCurrentScoreLabel;
    protected Text tfCurrentScore;

    protected Button btMenu;
    protected Button btBack;
    protected Button btTryAgain;
    protected Button btPlayAgain;
    protected Button mcNorronorLogo;

    protected string currentStateLabel;
    protected int totalGameScore = 0;
    protected int timeSavedScore = 0;
    protected int playButtonWidth = 80;
    protected int continueButtonWidth = 130;
    protected int playAgainButtonWidth = 160;
    protected int buttonsWidth = 160;
    protected int tryAgainButtonWidth = 140;

    /// <summary>
    /// Set by StartLevel just before entering Loading, and read by OnLoadingEnter and LoadLevel.
    /// OnLoadingExit sets it back to null.
    /// </summary>
    private StartLevelMessage startLevelMsg;
    private GameObject mcLoadingBar;
    private Text tfLoading; 

    #region Start Page Variables
    protected GameObject mcStartpage;
    protected GameObject mcStartpageAnim;
    protected Button btPlaySP;
    protected GameObject mcSPUIelements;
    protected Button btContinueSP;
    protected Button btMoreGames;
    protected Button btHighscore;
    #endregion

    #region Last Level/Fade Variables
    protected GameObject mcBlackFade;
    protected GameObject mcSPPopup;
    protected GameObject mcRewAnimFlare;
    protected Button btContinue;
    protected bool lastReward;
    protected Text tfTryAgainLabel;
    #endregion

    #region Ingame Menu Buttons
    /// <summary>
    /// Makes the first exec pass of a reward state do its one-time setup. Enter handlers set it and
    /// the exec handler clears it.
    /// </summary>
    protected bool isFirstRewardUpdate = true;
    /// <summary>
    /// Master-clock time at which the reward-screen countdown started, or -1 when no countdown
    /// runs. Three seconds after that time, the retry or play-again button is shown.
    /// </summary>
    protected float cheatTimer = -1f;
    /// <summary>
    /// Score captured when a reward state is entered. The first exec pass sends it with the
    /// SaveHighscore message.
    /// </summary>
    int submittedScore;

    #endregion
    #endregion

    #region ingame interface variables
    protected GameObject mcIngame;

    // Visual elements
    protected GameObject mcProgressBar;
    protected GameObject mcPlayerCheck;
    protected GameObject mcReachTeleport;

    // General Navigation
    protected Button btAudio;
    protected Button btSoundOff;
    protected Button btSoundOn;
    protected Button btHelp;
    protected Button btPlay;
    protected Button btPause;
    protected Button btQuit;
    protected Text tfScoreLabel;
    protected Text tfScore;


    // HERO AREA
    protected GameObject mcCrosshair;
    protected GameObject mcBarHero;
    protected GameObject mcEnergyYellowBar;
    protected GameObject mcEnergyRedBar;
    protected GameObject mcBarWeapon;
    protected GameObject mcIcoWeapon;
    protected GameObject mcAmmoBar;
    protected GameObject mcBombIcon;
    protected GameObject mcSideMission;
    protected GameObject mcLightJet;

    // POPUPS
    protected GameObject mcPopupIngame;
    protected GameObject mcPopupTutorial;
    protected Button btYes;
    protected Button btNo;
    protected Button btPlayPopup;
    protected Button btPlayTutorial;

    protected Button btStartGame;
    protected GameObject btStartGame_bg;

    // FLYIERS
    protected GameObject mcSvolaz;
    protected GameObject mcSvolazCombo;
    protected float mcBombFlyierTimer = -1f;
    protected float mcBombFlyierTime = 20f;
    protected bool dropActive = false;
    protected string comboString;
    /// <summary>
    /// Display objects that PauseFlyiers, UnpauseFlyiers and OnIngameExit stop, play or remove as a
    /// group. OnIngameEnter replaces it with a new empty list.
    /// </summary>
    protected List<GameObject> flyiersList = new List<GameObject>();
    /// <summary>
    /// Stack of open popup names, newest last. A non-tutorial name pauses the master clock when
    /// first pushed and resumes it when popped. Any name containing tutorial leaves time running.
    /// </summary>
    protected LinkedList<string> popups = new LinkedList<string>();

    //FROG UPDATE SERVICES
    protected WeaponsManager weaponManager;
    protected VehicleTrackData playerTrackData;
    protected HealthManager playerHealthManager;
    /// <summary>
    /// Health figure used for the reward energy score. OnIngameEnter sets it to 1, and
    /// OnSyncFakeToHealth copies HealthManager.HealthValue into it.
    /// </summary>
    protected float interfaceHealthValue = 100f;
    protected float interfaceHealthBarScale = 1f;

    protected Color crosshairDefaultColor;

    protected bool energyLowSent = false;
    protected bool energyAchievementSent = false;

    protected float startPlayerPosition;
    protected float finalPlayerPosition;
    protected float progress;

    //STATE VARIABLES IDS
    protected bool reachTeleportMessageSent = false;
    protected bool almostDoneMessageSent = false;
    protected bool halfProgressSent = false;
    protected bool hudFading = false;
    protected bool sideMissionCompleted = false;
    protected bool levelFinished = false;
    public bool TutorialVisible = false;
    /// <summary>
    /// hudAlpha and sideMissionAlpha fall toward 0 in OnIngameExec. sideMissionFadeTimer holds the
    /// master-clock time of the side-mission result, or -1 before any result.
    /// </summary>
    protected float hudAlpha = 1f;
    protected float sideMissionAlpha = 1f;
    protected float sideMissionFadeTimer = -1f;

    protected Vector3 mousePos;
    /// <summary>
    /// Last whole-number track percentage seen. OnIngameExec refreshes the progress bar only when
    /// this value changes.
    /// </summary>
    protected int trackPerc;
    /// <summary>
    /// Saved by OnPause so that OnResume can restore the teleport banner's visibility. The banner's
    /// end-frame script clears it.
    /// </summary>
    protected bool reachTeleportWasVisible;
    /// <summary>
    /// True while any popup or the click-to-start prompt is up. When the popup stack empties,
    /// RemovePopup sets it from the start button's visibility.
    /// </summary>
    public bool interfaceIsPaused = false;
    public bool cursorOnElement = false;
    /// <summary>
    /// Records in OnPause that the click-to-start prompt was up, so OnResume can bring it back.
    /// OnResume clears it after use.
    /// </summary>
    protected bool sideMissionVisible;
    #endregion

    #region Offgame Help interface variables

    protected GameObject mcOffgameHelp;
    protected GameObject mcPopupOffgameHelp;
    protected Button btHelpBack;
    protected Button btHelpSoundOn;
    protected Button btHelpSoundOff;
    protected Button btHelpMenu;
    protected Button btHelpHelp;

    /// <summary>
    /// Track whether btHelp and btQuit currently have click listeners, so EnableBtnHelp and
    /// EnableBtnQuit bind or unbind only when the wanted state really changes.
    /// </summary>
    protected bool btHelpEnabled = true;
    protected bool btQuitEnabled = true;
    #endregion

    /*
     *   PROPERTIES
     */
    public int CurrentLevel
    {
        get
        {
            // Returns -1 when the loaded scene is not one of LevelNames, for example while
            // empty_scene is loaded.
            return Array.IndexOf(LevelNames, Application.loadedLevelName);
        }
    }

    public GameObject Ingame { get { return mcIngame; } }

    public float LastClickPressTime
    {
        get
        {
            return lastClickPressTime;
        }
    }


    /*
    *   METHODS
    */

    #region builders/destroyers methods
    public NewGameUI m_NewGameUI;
    #endregion

    #region ButtonsManager

    /// <summary>
    /// RemoveAllEventFromButton and DisableButton do the same thing: clear every onClick listener
    /// of the button.
    /// </summary>
    public void RemoveAllEventFromButton(Button m)
    {
        m.onClick.RemoveAllListeners();
    }

    //SetPressEvent
    public void SetupButton(Button mc)
    {
        // Each click is wrapped in a CEvent whose currentTarget is the button's GameObject.
        // OnBtnsClick then routes by that GameObject's name, so renaming a scene object changes
        // which case handles it.
        mc.SetAction(() => { OnBtnsClick(new CEvent(string.Empty) { currentTarget = mc.gameObject }); });
    }

    //DisablePressEvent
    public void DisableButton(Button mc)
    {
        mc.onClick.RemoveAllListeners();
    }

    private void ButtonCommonOperations()
    {
        offgameSoundsManager.SendMessage("PlayClick");
    }
    #endregion

    #region Fade Management
    /// <summary>
    /// Builds the offgame layout on its loading frame, hides the nav buttons and parks the loading
    /// bar at frame 100. It does nothing when the overlay stage is null.
    /// </summary>
    private void InitFade()
    {

        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;
        if (stage != null)
        {
            InitOffgame("loading");
            btBack = mcPopupOffgame.getChildByName<Button>("btBack");
            HideNavBarButtons(mcOffgame);
            btMenu.visible(false);
            mcLoadingBar = mcPopupOffgame.getChildByName<GameObject>("mcLoading");
            if (mcLoadingBar != null)
                mcLoadingBar.gotoAndStop(100);
            MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Starts the black fade at one label and hooks StopFade to another. When playback reaches
    /// labelToStop, the clip stops and is removed from the stage.
    /// </summary>
    private void PlayFade(string labelToPlay, string labelToStop)
    {
        mcBlackFade.gotoAndStop(labelToPlay);
        mcBlackFade.play();
        mcBlackFade.addFrameScript(labelToStop, StopFade);
    }

    private void StopFade(CEvent evt)
    {
        var mc = evt.currentTarget as GameObject;
        mc.stop();
        stage.removeChild(mc);
    }
    #endregion

    #region Language Managment
    /// <summary>
    /// Clears firstTimeInStartPage. OnStartEnter calls this after choosing intro or end frame, so
    /// only the first entry plays the intro.
    /// </summary>
    private void InitMultilinguageInterface()
    {
        firstTimeInStartPage = false;
    }

    private void MultilanguageExec()
    {
    }

    private bool NotLangSelected()
    {
        bool ret = false;
        return ret;
    }

    void OnLangClick(CEvent evt)
    {
    }

    void OnLangEnter(CEvent evt)
    {
    }

    void OnLangLeave(CEvent evt)
    {
    }

    IEnumerator LaunchLangEvent(string langEvt)
    {
        yield break;
    }

    void OnFlagsClick(CEvent evt)
    {
    }


    public void SetLevelID()
    {
        // Same lookup as CurrentLevel, stored in levelID. It gives -1 outside the listed scenes.
        levelID = Array.IndexOf(LevelNames, Application.loadedLevelName);
    }

    /// <summary>
    /// Waits until the end of the frame. It then closes the top popup only if that popup is still a
    /// tutorial one, so a different popup opened in the meantime stays open.
    /// </summary>
    IEnumerator DeferTutorialDone()
    {
        yield return new WaitForEndOfFrame();
        if (popups.Count > 0 && IsAPopupTutorial(popups.Last.Value))
        {
            RemovePopup();
        }
    }
    void TutorialDone()
    {
        StartCoroutine(DeferTutorialDone());
    }
    #endregion

    #region GameState Management

    void Start()
    {
        StartInterface();
    }

    /// <summary>
    /// Order matters here. The managers are found by tag before any state is entered, because
    /// StartPage's enter handler uses offgameSoundsManager, localizationUtils and gameManager.
    /// </summary>
    private void StartInterface()
    {
        playerData = new PlayerPersistentData();
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<ZG_GameManager>();
        offgameSoundsManager = GameObject.FindGameObjectWithTag("Interface").GetComponent<ZG_OffgameSoundsManager>();
        localizationUtils = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<LocalizationUtils>();

        // This object and the localization helper's object are both added as listeners of the
        // localization singleton.
        Localizations.Instance.initialize();
        Localizations.Instance.listeners.Add(gameObject);
        Localizations.Instance.listeners.Add(localizationUtils.gameObject);
        
        Debug.Log("START INTERFACE" + playerData.GetCurrentLevel() + "soundsma" + gameManager);
        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;

        Object<FSMObject, int>.Function EMPTYFUNC;
        // Shared do-nothing handler used for all three slots of the Void state.
        EMPTYFUNC = delegate (FSMObject self, float time) { };

        fsmObject.AddState(Void, EMPTYFUNC, EMPTYFUNC, EMPTYFUNC);
        fsmObject.AddState(Loading, OnLoadingEnter, OnLoadingExec, OnLoadingExit);
        fsmObject.AddState(StartPage, OnStartEnter, OnStartExec, OnStartExit);
        fsmObject.AddState(IngamePage, OnIngameEnter, OnIngameExec, OnIngameExit);
        fsmObject.AddState(RewardPage, OnRewardEnter, OnRewardExec, OnRewardExit);
        fsmObject.AddState(NegRewardPage, OnNegRewardEnter, OnNegRewardExec, OnNegRewardExit);
        fsmObject.AddState(FinalRewardPage, OnFinalRewardEnter, OnFinalRewardExec, OnFinalRewardExit);


        // Void is set first, so the machine holds a state with empty handlers before StartPage is
        // entered.
        State = Void;
        State = StartPage;
    }

    /// <summary>
    /// Arrives by SendMessage from the start-page and reward buttons. The message is stored for
    /// OnLoadingEnter, which starts loading LevelNames[levelIndex].
    /// </summary>
    void StartLevel(StartLevelMessage msg)
    {
        startLevelMsg = msg;
        State = Loading;
    }

    void GoToOffgame()
    {
        StartCoroutine(ReturnToOffgame("empty_scene"));
    }

    /// <summary>
    /// Parks the machine in Void and waits until the scene can be streamed. It moves the
    /// GameManagers object's parent to the scene root, loads the scene asynchronously, and waits
    /// one more frame before GoToReward picks the reward state.
    /// </summary>
    IEnumerator ReturnToOffgame(string name)
    {
        State = Void;
        Debug.Log("ReturnToOffgame " + name);

        while (!Application.CanStreamedLevelBeLoaded(name))
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("LoadLevelAsync " + name);
        GameObject.FindGameObjectWithTag("GameManagers").transform.parent.parent = null;
        AsyncOperation async = Application.LoadLevelAsync(name);
        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        GoToReward();
    }

    void GoToStartPage()
    {
        StartCoroutine(ReturnToStartPage("empty_scene"));
    }

    /// <summary>
    /// Same loading sequence as ReturnToOffgame, but it ends by entering StartPage instead of a
    /// reward state.
    /// </summary>
    IEnumerator ReturnToStartPage(string name)
    {
        State = Void;
        Debug.Log("ReturnToOffgame " + name);

        while (!Application.CanStreamedLevelBeLoaded(name))
        {
            yield return new WaitForEndOfFrame();
        }

        Debug.Log("LoadLevelAsync " + name);
        GameObject.FindGameObjectWithTag("GameManagers").transform.parent.parent = null;
        AsyncOperation async = Application.LoadLevelAsync(name);
        while (!async.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();

        State = StartPage;
    }

    /// <summary>
    /// A Timeout or NoEnergy game over leads to NegRewardPage unless the state is StartPage; every
    /// other game-over type leads to RewardPage. When called from ReturnToOffgame the state is
    /// Void, so the StartPage test passes.
    /// </summary>
    void GoToReward()
    {

        var lastRewardState = (gameManager.GameOverType == ZG_GameManager.GameOverTypes.Timeout
            || gameManager.GameOverType == ZG_GameManager.GameOverTypes.NoEnergy);

        if (lastRewardState && State != StartPage)
            State = NegRewardPage;
        else
            State = RewardPage;
    }

    /// <summary>
    /// Maps 1, 2 and 3 to RewardPage, NegRewardPage and FinalRewardPage; any other value changes
    /// nothing. Keypad 7, 8 and 9 in OnIngameExec send these values.
    /// </summary>
    void GoToRewardCheat(int s)
    {
        switch (s)
        {
            case 1:
                State = RewardPage;
                break;
            case 2:
                State = NegRewardPage;
                break;
            case 3:
                State = FinalRewardPage;
                break;
        }
    }

    /// <summary>
    /// The paused popup is shown only in game, and only when no popup is open or the top one is a
    /// tutorial, so a quit or help popup is not covered. The method also stops the side-mission
    /// rotator and the teleport banner, saving the banner's visibility, and hides the
    /// click-to-start prompt while noting that it was up.
    /// </summary>
    void OnPause()
    {
        if (btPause != null)
            btPause.visible(false);

        PauseFlyiers();
        if (State == IngamePage)
        {
            if (popups.Count == 0 || IsAPopupTutorial(popups.Last.Value))
            {
                ShowPopup("paused");
            }
        }



        mcSideMission.getChildByName<GameObject>("mcCheck").getChildByName<GameObject>("mcPointAnim").GetComponentsInChildren<RoateAroundZ>(true)[0].enabled = false;
        reachTeleportWasVisible = mcReachTeleport.visible();
        mcReachTeleport.stop();
        mcReachTeleport.visible(false);

        if (btStartGame.visible())
        {
            sideMissionVisible = true;
            SetTfClickToStartVisibility(false);
        }


    }

    /// <summary>
    /// Undoes OnPause: restores the pause button, the flyiers, the teleport banner and the rotator.
    /// The click-to-start prompt comes back only if OnPause hid it.
    /// </summary>
    void OnResume()
    {
        if (btPause != null)
        {
            btPause.visible(true);
            btPlay.visible(false);
        }

        UnpauseFlyiers();
        mcReachTeleport.visible(reachTeleportWasVisible);

        mcSideMission.getChildByName<GameObject>("mcCheck").getChildByName<GameObject>("mcPointAnim").GetComponentsInChildren<RoateAroundZ>(true)[0].enabled = true;
        SetTfClickToStartVisibility(sideMissionVisible);
        sideMissionVisible = false;

    }
    #endregion

    #region ingame/offgame interface methods

    /// <summary>
    /// Sizes a three-part button to its localized label. Text width is the sum of each glyph width
    /// plus letter spacing, and 16 units of padding are added. Example: 5 glyphs of width 10 with
    /// spacing 1 give 55, so width is 71; with a left part 20 wide, the center's scaleX becomes (71
    /// - 20 × 0.5 × 2) × 0.5 = 25.5.
    /// </summary>
    private void SetHelpButton(MovieClip mc, string text)
    {
        MovieClip mcRight = mc.getChildByName<MovieClip>("mcRight");
        MovieClip mcLeft = mc.getChildByName<MovieClip>("mcLeft");
        MovieClip mcCenter = mc.getChildByName<MovieClip>("mcCenter");
        TextField tfLabel = mc.getChildByName<TextField>("tfLabel");

        var localizedLabel = new LocalizedText(tfLabel, text);
        string strLabel = localizedLabel.BaseText;

        float cornerScale = 0.5f;
        int startEndSpace = 6;
        float letterSpacing = tfLabel.textFormat.letterSpacing;
        float tfWidth = 0;
        for (int i = 0; i < strLabel.Length; i++)
        {
            tfWidth += tfLabel.getGlyph(strLabel[i]).charWidth + letterSpacing;
        }

        var width = (int)(tfWidth + startEndSpace + 10);
        mcCenter.scaleX = 1f;
        mcCenter.scaleX = (width - mcLeft.width * cornerScale * 2f) * 0.5f;

        // The right part is placed at the center's right edge. The left part sits at the center's
        // left edge minus its own width, plus one.
        mcRight.x = (mcCenter.x + mcCenter.width * 0.5f);
        mcLeft.x = (mcCenter.x - (mcCenter.width * 0.5f + mcLeft.width)) + 1;
        tfLabel.x = mcLeft.x + (mcLeft.width * cornerScale);
        tfLabel.width = width;
    }

    void UpdateScore(int score)
    {
        if (tfScore != null)
            tfScore.text = score.ToString();
    }

    /// <summary>
    /// Marks the level finished and starts the HUD fade. OnIngameExec then lowers hudAlpha and,
    /// once the side-mission timer allows it, the side-mission alpha.
    /// </summary>
    void OnFinished()
    {
        levelFinished = true;
        StartHudFade();
    }

    /// <summary>
    /// Sets the bomb icon to frame 1 and mcBombFlyierTimer to 20. OnBombDropped sets frame 2 and
    /// the timer to 1.
    /// </summary>
    void OnBombCollected()
    {
        CreateFlyier(new FlyiersOptions(FlyiersOptions.FlyierType.Blast, "{help4}", (int)(Screen.width * 0.5f), 0));
        mcBombIcon.gotoAndStop(1);
        mcBombFlyierTimer = mcBombFlyierTime;
    }

    void OnBombDropped()
    {
        mcBombIcon.gotoAndStop(2);
        mcBombFlyierTimer = 1;
    }

    #region fsm
    /// <summary>
    /// Lets other components change the state; this is the same as assigning State.
    /// </summary>
    public void SetState(int state)
    {
        State = state;
    }

    private void BlackFadeIn()
    {
        Debug.Log("FADE IN");
    }
    private void BlackFadeOut()
    {
        Debug.Log("FADE OUT");

    }
    #endregion

    #region interface
    /// <summary>
    /// Adds the shared offgame clip to the stage and moves its popup to the given frame label
    /// (loading, help, reward, negreward or finalreward). It then rebinds the nav buttons and
    /// btMenu to this clip. Every caller's exit handler removes mcOffgame from the stage again.
    /// </summary>
    public void InitOffgame(string offgameLabel)
    {
        mcOffgame = m_NewGameUI.mcOffgame;
        stage.addChild(mcOffgame);

        mcPopupOffgame = mcOffgame.getChildByName<GameObject>("mcPopupOffgame");
        mcPopupOffgame.gotoAndStop(offgameLabel);


        InitNavBarButtons(mcOffgame);
        btMenu = mcOffgame.getChildByName<Button>("btMenu");
        SetupOffgameButton(btMenu);

        mcNorronorLogo = mcOffgame.getChildByName<Button>("mcNorronorLogo");
    }

    public void SetupOffgameButton(Button mc, string txt = "")
    {
        mc.SetAction(() => { OnOffgameBtnsClick(new CEvent(string.Empty) { currentTarget = mc.gameObject }); });
    }


    public void OnTranslationBtnsEnter(LocalizedButton bt)
    {

    }

    public void OnTranslationBtnsLeave(LocalizedButton bt)
    {

    }



    public void OnTranslationBtnsPressed(LocalizedButton bt)
    {

    }

    public void OnTranslationBtnsRelease(LocalizedButton bt)
    {

    }

    /// <summary>
    /// Shows the pressed frame and plays a click, then routes by GameObject name. btMenu returns to
    /// the start page. btHighscore asks the GameManagers object to show highscores, passing a zero
    /// score and empty text.
    /// </summary>
    public void OnOffgameBtnsClick(CEvent evt)
    {
        GameObject mc = evt.currentTarget as GameObject;
        mc.gotoAndStop("dn");


        offgameSoundsManager.SendMessage("PlayClick");

        switch (mc.name)
        {
            #region help page
            case "btLikeFb": Debug.Log("TODO LIKE ON FACEBOOK"); break;

            case "btMenu":
                GoToStartPage();
                if (btHelp != null)
                    btHelp.visible(true);
                break;
            #endregion
            case "mcNorronorLogo":
            case "mcNorronor":
                break;
            case "btHighscore":
                GameObject.FindGameObjectWithTag("GameManagers").SendMessage("ShowHighscores", new NorronorAPIManager.HighscoreData(0, string.Empty));
                break;

        }
    }

    public void OnOffgameBtnsEnter(CEvent evt)
    {
    }

    public void OnOffgameBtnsLeave(CEvent evt)
    {
    }

    /// <summary>
    /// Moves the button and its right, left and fill child clips to the same frame label, so all
    /// parts show the same state.
    /// </summary>
    public void SetSmallButtonChildrenState(MovieClip mc, string stateLabel)
    {
        mc.gotoAndStop(stateLabel);
        mc.getChildByName<MovieClip>("mcButtonSmallRightUp").gotoAndStop(stateLabel);
        mc.getChildByName<MovieClip>("mcButtonSmallLeftUp").gotoAndStop(stateLabel);
        mc.getChildByName<MovieClip>("mcButtonSmallFillUp").gotoAndStop(stateLabel);
    }

    /// <summary>
    /// Shows loading progress in two phases: streaming fills 0 to 10 percent and the async load
    /// fills 10 to 100. Example: stream progress 0.46 shows 5%, and load progress 0.5 shows 10 + 45
    /// = 55%. The loading label is translated again at each stage.
    /// </summary>
    IEnumerator LoadLevel(string name)
    {

        SetLoadingTexts();
        while (!Application.CanStreamedLevelBeLoaded(name))
        {
            var streamPerc = Application.GetStreamProgressForLevel(name);

            if (tfLoading != null)
                tfLoading.text = Mathf.RoundToInt(streamPerc * 10).ToString() + "%";

            if (mcLoadingBar != null)
                mcLoadingBar.gotoAndStop(Mathf.RoundToInt(streamPerc * 10));

            yield return new WaitForEndOfFrame();
        }

        SetLoadingTexts();
        // The parent object is told before the async load begins.
        transform.parent.SendMessage("OnLoadNewLevel");
        AsyncOperation asyncOp = Application.LoadLevelAsync(name);
        while (!asyncOp.isDone)
        {
            if (tfLoading != null)
                tfLoading.text = (10 + Mathf.RoundToInt(asyncOp.progress * 90)).ToString() + "%";
            
            if (mcLoadingBar != null)
                mcLoadingBar.gotoAndStop(10 + Mathf.RoundToInt(asyncOp.progress * 90));

            yield return new WaitForEndOfFrame();
        }

        SetLoadingTexts();
        yield return new WaitForEndOfFrame();

        SetLoadingTexts();
        if (tfLoading != null)
            tfLoading.text = "100%";

        // The managers receive the start message, and goToStartPage is read, before the state
        // changes. Leaving Loading runs OnLoadingExit, which sets startLevelMsg to null.
        GameObject.FindGameObjectWithTag("GameManagers").SendMessage("OnLevelStarted_Managers", startLevelMsg);
        if(startLevelMsg.goToStartPage) GoToStartPage();else  State = IngamePage;
    }

    void SetLoadingTexts()
    {
        localizationUtils.AddTranslationText(mcPopupOffgame.getChildByName<Text>("tfLoadingLabel"), "{loading}");
    }

    /// <summary>
    /// Shows the offgame clip on its loading frame with nav buttons and menu hidden. It resets the
    /// bar to frame 1 and the text to 0 %, then starts LoadLevel for the level in the stored
    /// message. startLevelMsg must already be set, as StartLevel does.
    /// </summary>
    private void OnLoadingEnter(FSMObject self, float time)
    {
        Debug.Log("OnLoadingEnter enter");
        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;

        InitOffgame("loading");
        HideNavBarButtons(mcOffgame);
        btMenu.visible(false);

        SetLoadingTexts();

        mcLoadingBar = mcPopupOffgame.getChildByName<GameObject>("mcLoading");
        MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);

        if (mcLoadingBar != null)
            mcLoadingBar.gotoAndStop(1);

        tfLoading = mcPopupOffgame.getChildByName<Text>("tfLoading");
        if (tfLoading != null)
            tfLoading.text = "0 %";

        StartCoroutine(LoadLevel(LevelNames[startLevelMsg.levelIndex]));
    }

    private void OnLoadingExec(FSMObject self, float time)
    {

    }

    /// <summary>
    /// Takes the loading layout off the stage and drops the consumed start message.
    /// </summary>
    private void OnLoadingExit(FSMObject self, float time)
    {
        stage.removeChild(mcOffgame);
        startLevelMsg = null;
    }
    #endregion

    #region Start Page FSM
    /// <summary>
    /// Builds the start page. The intro plays on the first entry and jumps to its end frame on
    /// later ones. The erase-data popup is added hidden, and the offgame clip is set up on its help
    /// frame and hidden so the help button can show it later. gameManager.Score is set to the saved
    /// total.
    /// </summary>
    private void OnStartEnter(FSMObject self, float time)
    {
        Debug.Log("STARTPAGE enter");
        Screen.showCursor = true;
        offgameSoundsManager.SendMessage("PlayMusic");

        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;

        mcStartpage = m_NewGameUI.mcStartpage;
        mcStartpageAnim = m_NewGameUI.mcStartpageAnim;

        MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);
        if (!firstTimeInStartPage)
        {
            mcStartpage.gotoAndStop("end");
            mcStartpageAnim.gotoAndStop("end");
        }
        else
        {
            mcStartpage.gotoAndPlay("start");
            mcStartpageAnim.gotoAndPlay("start");
            // The end-frame script stops the clip and then clears itself, so it runs only once.
            mcStartpageAnim.addFrameScript("end", delegate (CEvent n)
            {
                mcStartpageAnim.gotoAndStop("end");
                mcStartpageAnim.addFrameScript("end", null);
            });
        }

        stage.addChild(mcStartpageAnim);
        stage.addChild(mcStartpage);
        InitMultilinguageInterface();

        var mcMenu = mcStartpage.getChildByName<GameObject>("mcMenuButtons");

        mcSPUIelements = mcStartpage.getChildByName<GameObject>("mcSPUIelements");
        btHighscore = mcSPUIelements.getChildByName<Button>("btHighscore");


        btPlaySP = mcMenu.getChildByName<Button>("btPlaySP");
        btContinueSP = mcMenu.getChildByName<Button>("btContinueSP");
        btMoreGames = mcMenu.getChildByName<Button>("btMoreGames");
        btHighscore.gameObject.SetActive(false);

        localizationUtils.AddTranslationButton(btPlaySP, "{sp_play}", OnBtPlaySPRelease, LocalizedButton.Alignment.center, true);
        localizationUtils.AddTranslationButton(btMoreGames, "{moregames}", OnBtMoreGamesRelease, LocalizedButton.Alignment.center, true);
        localizationUtils.AddTranslationButton(btContinueSP, "{sp_continue}", OnBtContinueSPRelease, LocalizedButton.Alignment.center, true);
        // A saved level of 0 means no progress, so Continue stays hidden.
        btContinueSP.visible((playerData.GetCurrentLevel() >= 1));

        mcSPPopup = m_NewGameUI.mcSPPopup;
        mcSPPopup.gotoAndStop("quit");
        mcSPPopup.visible(false);

        localizationUtils.AddTranslationText(mcSPPopup.getChildByName<Text>("tfPopup"), "{erase_data}");

        SetupButton(mcSPPopup.getChildByName<Button>("btYes"));
        SetupButton(mcSPPopup.getChildByName<Button>("btNo"));
        stage.addChild(mcSPPopup);


        mcNorronorLogo = mcSPUIelements.getChildByName<Button>("mcNorronor");
        mcNorronorLogo.gameObject.SetActive(false);
        SetupOffgameButton(btHighscore);

        //Init Help interface
        InitOffgame("help");

        localizationUtils.AddTranslationText(mcPopupOffgame.getChildByName<Text>("tfHelp1"), "{help1}");
        localizationUtils.AddTranslationText(mcPopupOffgame.getChildByName<Text>("tfHelp2"), "{help2}");
        localizationUtils.AddTranslationText(mcPopupOffgame.getChildByName<Text>("tfHelp4"), "{help4}");
        localizationUtils.AddTranslationText(mcPopupOffgame.getChildByName<GameObject>("mcSpaceBar").getChildByName<Text>("tfLabel"), "{spacebar}");

        mcOffgame.visible(false);
        btBack = mcPopupOffgame.getChildByName<Button>("btBack");
        localizationUtils.AddTranslationButton(btBack, "{back}", OnStartPageBtBackRelease, LocalizedButton.Alignment.left, false);
        btMenu.visible(false);
        mcPopupOffgame.getChildByName<GameObject>("btHelpLeft").visible(false);
        mcPopupOffgame.getChildByName<GameObject>("btHelpRight").visible(false);
        // Called last so the nav-button fields point at the start page's own buttons, not at those
        // of mcOffgame that InitOffgame bound above.
        InitNavBarButtons(mcSPUIelements);

        gameManager.Score = playerData.GetTotalScore();
        mcSPPopup.visible(false);

    }
    private void OnStartExec(FSMObject self, float time)
    {

        MultilanguageExec();
    }
    /// <summary>
    /// Clears the listeners bound on entry and takes every start-page clip off the stage. Entering
    /// StartPage again binds them afresh.
    /// </summary>
    private void OnStartExit(FSMObject self, float time)
    {
        RemoveAllEventFromButton(btPlaySP);
        RemoveAllEventFromButton(btContinueSP);
        RemoveAllEventFromButton(btBack);
        RemoveAllEventFromButton(btMoreGames);
        stage.removeChild(mcStartpage);
        stage.removeChild(mcStartpageAnim);
        stage.removeChild(mcOffgame);
        stage.removeChild(mcSPPopup);
        disableInputForLang = false;
    }

    /// <summary>
    /// When progress exists, it asks for confirmation through the erase-data popup; OnBtnsClick
    /// handles that popup's Yes button. Otherwise it resets and saves progress and zeroes the
    /// score. It then enters the game directly if the first level's scene is already loaded, or
    /// loads that scene through StartLevel.
    /// </summary>
    private void OnBtPlaySPRelease(CEvent evt)
    {
        ButtonCommonOperations();

        if (btContinueSP.visible())
        {
            mcSPPopup.visible(true);
        }
        else
        {
            playerData.Reset();
            playerData.Save();
            gameManager.Score = 0;
            if (Application.loadedLevelName == LevelNames[0])
            {
                State = IngamePage;
                gameManager.SendMessage("NewSession");
            }
            else
                gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
        }
    }

    /// <summary>
    /// Loads the saved level without changing any saved data.
    /// </summary>
    private void OnBtContinueSPRelease(CEvent evt)
    {
        ButtonCommonOperations();
        gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));

    }

    private void OnBtMoreGamesRelease(CEvent evt)
    {
        if (!inputEnabled) return;


        ButtonCommonOperations();
    }

    /// <summary>
    /// Hides the help layout and rebinds the nav buttons to the start page's own set.
    /// </summary>
    private void OnStartPageBtBackRelease(CEvent evt)
    {
        if (!inputEnabled) return;

        ButtonCommonOperations();
        mcOffgame.visible(false);
        InitNavBarButtons(mcSPUIelements);

        if (btHelp != null)
            btHelp.visible(true);
    }
    #endregion

    #region Reward FSM
    /// <summary>
    /// Builds the level-complete screen, computes the level's total, stores it and advances the
    /// saved level. Example: level score 12000, 73 energy left, 60% accuracy and a completed side
    /// mission give 12000 + 730 + 600 + 5000 = 18330.
    /// </summary>
    private void OnRewardEnter(FSMObject self, float time)
    {
        GameObject.FindGameObjectWithTag("Interface").SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeIn));

        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;

        Screen.showCursor = true;
        Debug.Log("ON REWARD ENTER");
        offgameSoundsManager.SendMessage("PlayMusic");
        InitOffgame("reward");
        InitOffgameHelp();

        mcRewAnimFlare = m_NewGameUI.mcRewAnimFlare;
        stage.addChild(mcRewAnimFlare);
        var mcRewAnim = mcPopupOffgame.getChildByName<GameObject>("mcRewAnim");

        var mcRewData = mcRewAnim.getChildByName<GameObject>("mcRewData");
        MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);

        mcRewAnim.gotoAndPlay(1);
        mcRewAnimFlare.gotoAndPlay(1);
        mcRewAnim.addFrameScript("end", delegate (CEvent n)
        {
            mcRewAnim.gotoAndStop("end");
            mcRewAnim.addFrameScript("end", null);
        });

        mcRewAnimFlare.addFrameScript("end", delegate (CEvent n)
        {
            mcRewAnimFlare.gotoAndStop("end");
            mcRewAnimFlare.addFrameScript("end", null);
        });

        tfLevelLabel = mcRewAnim.getChildByName<GameObject>("mcLevelName").getChildByName<Text>("tfLevelLabel");
        tfCurrentScore = mcRewData.getChildByName<Text>("tfCurrentScore");
        tfCurrentScoreLabel = mcRewData.getChildByName<Text>("tfCurrentScoreLabel");
        tfEnergyLabel = mcRewData.getChildByName<Text>("tfEnergyLabel");
        tfEnergyValue = mcRewData.getChildByName<Text>("tfEnergyValue");
        tfEnergyScore = mcRewData.getChildByName<Text>("tfEnergyScore");

        tfAccuracyLabel = mcRewData.getChildByName<Text>("tfAccuracyLabel");
        tfAccuracyValue = mcRewData.getChildByName<Text>("tfAccuracyValue");
        tfAccuracyScore = mcRewData.getChildByName<Text>("tfAccuracyScore");

        tfTotalScoreLabel = mcRewAnim.getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScoreLabel");
        tfTotalScore = mcRewAnim.getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScore");

        // A completed side mission adds a flat 5000 points.
        var sidemissionscore = sideMissionCompleted ? 5000 : 0;
        mcRewData.getChildByName<GameObject>("mcSideMissionCheck").GetComponent<MissionCheck>().SetSideMissionCompleted(sideMissionCompleted);
        localizationUtils.AddTranslationText(mcRewData.getChildByName<Text>("tfSideMissionLabel"), sideMissionCompleted ? "{side_mission_completed}" : "{side_mission_failed}");
        mcRewData.getChildByName<Text>("tfSideMissionScore").text = sidemissionscore.ToString();
        
        
        // Read before NextLevel below, so saved level 0 gives the key {reward_level1_completed}.
        localizationUtils.AddTranslationText(tfLevelLabel, "{reward_level" + (playerData.GetCurrentLevel() + 1) + "_completed}");
        localizationUtils.AddTranslationText(tfCurrentScoreLabel, "{reward_current_score}");
        localizationUtils.AddTranslationText(tfEnergyLabel, "{reward_energy_left}");
        localizationUtils.AddTranslationText(tfAccuracyLabel, "{reward_accuracy}");
        localizationUtils.AddTranslationText(tfTotalScoreLabel, "{reward_total_score}");

        btContinue = mcPopupOffgame.getChildByName<Button>("btRewardContinue");
        localizationUtils.AddTranslationButton(btContinue, "{sp_continue}", OnBtContinueRelease);

        int levelScore = gameManager.Score;
        float timeLeft = gameManager.GameplayTime;

        // Truncated to a whole number. If no OnSyncFakeToHealth call arrived during the level,
        // this stays at 1 from OnIngameEnter, which gives an energy score of 10.
        int energyLeft = (int)interfaceHealthValue;
        int energyScore = energyLeft * 10;
        int accuracyScore = gameManager.Accuracy * 10;
        int totalScore = levelScore + energyScore + accuracyScore + sidemissionscore;

        tfCurrentScore.text = levelScore.ToString();
        tfAccuracyValue.text = gameManager.Accuracy.ToString() + "%";
        tfAccuracyScore.text = accuracyScore.ToString();
        tfEnergyValue.text = energyLeft.ToString() + "%";
        tfEnergyScore.text = energyScore.ToString();
        tfTotalScore.text = totalScore.ToString();

        // The new total replaces the stored one and may raise the best score. NextLevel returns
        // true after the last level, which sends Continue to FinalRewardPage.
        playerData.SetTotalScore(totalScore);
        lastReward = playerData.NextLevel();
        playerData.Save();
        gameManager.Score = playerData.GetTotalScore();
    }

    /// <summary>
    /// Space does the same as the Continue button.
    /// </summary>
    private void OnRewardExec(FSMObject self, float time)
    {
        if (Input.GetKeyDown(KeyCode.Space) && inputEnabled)
        {
            if (lastReward)
                State = FinalRewardPage;
            else
                gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
        }
    }

    /// <summary>
    /// Removes the offgame, help and flare clips. The help field is set to null so the sound
    /// toggles in OnBtnsClick skip the help buttons.
    /// </summary>
    private void OnRewardExit(FSMObject self, float time)
    {
        mcOffgame.visible(false);
        stage.removeChild(mcOffgame);
        stage.removeChild(mcOffgameHelp);
        stage.removeChild(mcRewAnimFlare);
        mcRewAnimFlare = null;
        mcOffgameHelp = null;
        Debug.Log("ON REWARD EXIT");
    }

    private void OnBtContinueRelease(CEvent evt)
    {
        if (!inputEnabled) return;

        ButtonCommonOperations();
        if (lastReward)
            State = FinalRewardPage;
        else
            gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
    }
    #endregion

    #region  Negative reward FSM
    /// <summary>
    /// Builds the lost-level screen showing the current score. That score is kept for the
    /// highscore, then gameManager.Score goes back to the saved total, so a retried level starts
    /// from the score held before it. Saved progress is not advanced.
    /// </summary>
    private void OnNegRewardEnter(FSMObject self, float time)
    {
        GameObject.FindGameObjectWithTag("Interface").SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeIn));

        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;
        Screen.showCursor = true;
        Debug.Log("ON NEGATIVE REWARD ENTER");
        offgameSoundsManager.SendMessage("PlayMusic");

        mcRewAnimFlare = m_NewGameUI.mcRewAnimFlare;
        stage.addChild(mcRewAnimFlare);

        MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);

        InitOffgame("negreward");
        InitOffgameHelp();
        var mcRewNegAnim = mcPopupOffgame.getChildByName<GameObject>("mcRewNegAnim");

        mcRewNegAnim.gotoAndPlay("start");
        mcRewNegAnim.addFrameScript("end", delegate (CEvent n)
        {
            mcRewNegAnim.gotoAndStop("end");
            mcRewNegAnim.addFrameScript("end", null);
        });

        tfLevelLabel = mcRewNegAnim.getChildByName<GameObject>("mcLevelName").getChildByName<Text>("tfLevelLabel");
        tfTryAgainLabel = mcRewNegAnim.getChildByName<Text>("tfTryAgainLabel");
        tfTotalScoreLabel = mcRewNegAnim.getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScoreLabel");
        tfTotalScore = mcRewNegAnim.getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScore");
        btTryAgain = mcPopupOffgame.getChildByName<Button>("btTryAgain");

        localizationUtils.AddTranslationButton(btTryAgain, "{try_again}", OnBtTryAgainRelease);
        localizationUtils.AddTranslationText(tfLevelLabel, "{ingame_race_lost}");
        localizationUtils.AddTranslationText(tfTotalScoreLabel, "{reward_total_score}");
        tfTotalScore.text = gameManager.Score.ToString();

        submittedScore = gameManager.Score;
        gameManager.Score = playerData.GetTotalScore();
        isFirstRewardUpdate = true;
    }
    /// <summary>
    /// On the first pass, it hides Try Again, shows Menu, submits the highscore and starts the
    /// countdown. Space retries only while Try Again is visible, the help overlay is hidden and
    /// input is enabled.
    /// </summary>
    private void OnNegRewardExec(FSMObject self, float time)
    {
        if (isFirstRewardUpdate)
        {
            btTryAgain.visible(false);
            btMenu.visible(true);
            GameObject.FindGameObjectWithTag("GameManagers").SendMessage("SaveHighscore", submittedScore);
            cheatTimer = TimeManager.Instance.MasterSource.TotalTime;
            isFirstRewardUpdate = false;
        }

        // A countdown runs only while cheatTimer is above 0. Example: started at 40.0, the button
        // appears on the first frame at 43.0 or later.
        if (cheatTimer > 0 && TimeManager.Instance.MasterSource.TotalTime - cheatTimer >= 3)
        {
            cheatTimer = -1;
            btTryAgain.visible(true);
        }

        if (Input.GetKeyDown(KeyCode.Space) && btTryAgain.visible() && !mcOffgameHelp.visible() && inputEnabled)
            gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
    }

    private void OnNegRewardExit(FSMObject self, float time)
    {
        mcOffgame.visible(false);
        stage.removeChild(mcOffgame);
        stage.removeChild(mcOffgameHelp);
        stage.removeChild(mcRewAnimFlare);
        mcRewAnimFlare = null;
        mcOffgameHelp = null;
        Debug.Log("ON REWARD EXIT");
        cheatTimer = -1;
    }

    private void OnBtTryAgainRelease(CEvent evt)
    {
        if (!inputEnabled) return;

        ButtonCommonOperations();
        gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
    }
    #endregion

    #region "Final Reward FSM"
    /// <summary>
    /// Shows the all-levels screen with the final score. It then resets and saves progress, so the
    /// next game starts at level 0. Here the countdown starts in the enter handler, not in the exec
    /// handler.
    /// </summary>
    private void OnFinalRewardEnter(FSMObject self, float time)
    {
        GameObject.FindGameObjectWithTag("Interface").SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeIn));

        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;
        Screen.showCursor = true;
        Debug.Log("ON FINAL REWARD ENTER");
        offgameSoundsManager.SendMessage("StopMusic");
        offgameSoundsManager.SendMessage("PlayEndGame");

        mcRewAnimFlare = m_NewGameUI.mcRewAnimFlare;
        stage.addChild(mcRewAnimFlare);

        MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);

        InitOffgame("finalreward");
        InitOffgameHelp();
        var mcRewFinalAnim = mcPopupOffgame.getChildByName<GameObject>("mcRewFinalAnim");

        mcRewFinalAnim.gotoAndPlay(1);
        mcRewFinalAnim.addFrameScript("end", delegate (CEvent n)
        {
            mcRewFinalAnim.gotoAndStop("end");
            mcRewFinalAnim.addFrameScript("end", null);
        });
        tfLevelLabel = mcRewFinalAnim.getChildByName<GameObject>("mcLevelName").getChildByName<Text>("tfLevelLabel");
        tfTotalScoreLabel = mcRewFinalAnim.getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScoreLabel");
        tfTotalScore = mcRewFinalAnim.getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScore");

        localizationUtils.AddTranslationText(tfLevelLabel, "{all_levels_completed}");
        localizationUtils.AddTranslationText(tfTotalScoreLabel, "{reward_total_score}");
        tfTotalScore.text = gameManager.Score.ToString();

        btPlayAgain = mcPopupOffgame.getChildByName<Button>("btPlayAgain");
        localizationUtils.AddTranslationButton(btPlayAgain, "{play_again}", OnBtPlayAgainRelease);

        playerData.Reset();
        playerData.Save();

        submittedScore = gameManager.Score;
        isFirstRewardUpdate = true;
        cheatTimer = TimeManager.Instance.MasterSource.TotalTime;
    }
    /// <summary>
    /// Same countdown as the negative reward screen, but Menu stays hidden and Space goes to the
    /// start page.
    /// </summary>
    private void OnFinalRewardExec(FSMObject self, float time)
    {
        if (isFirstRewardUpdate)
        {
            btPlayAgain.visible(false);
            btMenu.visible(false);
            GameObject.FindGameObjectWithTag("GameManagers").SendMessage("SaveHighscore", submittedScore);
            isFirstRewardUpdate = false;
        }

        if (cheatTimer > 0 && TimeManager.Instance.MasterSource.TotalTime - cheatTimer >= 3)
        {
            cheatTimer = -1;
            btPlayAgain.visible(true);
        }

        if (Input.GetKeyDown(KeyCode.Space) && btPlayAgain.visible() && !mcOffgameHelp.visible() && inputEnabled)
            GoToStartPage();
    }
    private void OnFinalRewardExit(FSMObject self, float time)
    {
        mcOffgame.visible(false);
        stage.removeChild(mcOffgame);
        stage.removeChild(mcOffgameHelp);
        stage.removeChild(mcRewAnimFlare);
        mcRewAnimFlare = null;
        mcOffgameHelp = null;
        offgameSoundsManager.SendMessage("StopJingleSource");
        cheatTimer = -1;
    }
    private void OnBtPlayAgainRelease(CEvent evt)
    {
        if (!inputEnabled) return;

        ButtonCommonOperations();
        GoToStartPage();
    }
    #endregion

    #region INGAME
    /// <summary>
    /// Finds the player and its components by tag, adds the HUD clips to the stage, binds nav and
    /// popup buttons, and resets every per-level flag. InitNavBarButtons and InitIngamePopup run
    /// before the tutorial popup, because ShowPopup uses mcPopupIngame and unbinds btHelp. On saved
    /// level 0 the tutorial popup is shown; otherwise the click-to-start prompt appears.
    /// </summary>
    private void OnIngameEnter(FSMObject self, float time)
    {
        Debug.Log("OnIngameEnter");

        MovieClipOverlayCameraBehaviour.overlayCameraName = "UICamera";
        stage = MovieClipOverlayCameraBehaviour.instance.stage;
        levelID = Array.IndexOf(LevelNames, Application.loadedLevelName);
        player = GameObject.FindGameObjectWithTag("Player");
        weaponManager = player.GetComponent<WeaponsManager>();
        playerTrackData = player.GetComponent<VehicleTrackData>();
        playerHealthManager = player.GetComponent<HealthManager>();
        soundsManager = GameObject.FindGameObjectWithTag("IngameSounds").GetComponent<ZG_SoundsManager>();

        mcIngame = m_NewGameUI.mcIngame;
        mcReachTeleport = m_NewGameUI.mcReachTeleport;
        mcCrosshair = m_NewGameUI.mcCrosshair;

        stage.addChild(mcCrosshair);
        InitNavBarButtons(mcIngame.getChildByName<GameObject>("mcNavBarIngame"));

        MovieClipOverlayCameraBehaviour.instance.gameObject.SetActive(false);

        mcCrosshair.GetComponent<CorssHair>().SetPostion(Input.mousePosition.x, Input.mousePosition.y);

        offgameSoundsManager.SendMessage("StopMusic");
        soundsManager.SendMessage("PlayIngameMusic");
        soundsManager.SendMessage("PlayAmbientSounds");

        flyiersList = new List<GameObject>();

        mcNorronorLogo = mcIngame.getChildByName<Button>("mcNorronorLogo");

        mcPopupTutorial = mcIngame.getChildByName<GameObject>("mcPopupTutorial");
        mcPopupTutorial.visible(false);
        btPlayTutorial = mcPopupTutorial.getChildByName<GameObject>("mcPopupTutorialIngame").getChildByName<Button>("btPlayTutorial");
        SetupButton(btPlayTutorial);

        tfScoreLabel = mcIngame.getChildByName<GameObject>("mcScore").getChildByName<Text>("tfScoreLabel");
        localizationUtils.AddTranslationText(tfScoreLabel, "{hud_score}");

        tfScore = mcIngame.getChildByName<GameObject>("mcScore").getChildByName<Text>("tfScore");
        tfScore.text = gameManager.Score.ToString();
        stage.addChild(mcIngame);
        stage.addChild(mcReachTeleport);

        localizationUtils.AddTranslationText(
            mcReachTeleport
                .getChildByName<GameObject>("mcText")
                .getChildByName<Text>("tfLabel"),
            "{flyer_reach_teleport}");

        mcReachTeleport.gotoAndStop(1);
        mcReachTeleport.visible(false);


        mcProgressBar = mcIngame.getChildByName<GameObject>("mcProgressBar");
        mcPlayerCheck = mcProgressBar.getChildByName<GameObject>("mcPlayerCheck");
        mcPlayerCheck.gotoAndStop(1);
        mcProgressBar.GetComponent<Slider>().value = 0;

        InitIngamePopup();

        btPlay = mcIngame.getChildByName<GameObject>("mcNavBarIngame").getChildByName<Button>("btPlay");
        btPause = mcIngame.getChildByName<GameObject>("mcNavBarIngame").getChildByName<Button>("btPause");
        btQuit = mcIngame.getChildByName<GameObject>("mcNavBarIngame").getChildByName<Button>("btQuit");

        mcReachTeleport.GetComponent<ReachTeleport>().currentFrame = 0;
        // Play and Quit stay inactive. Pausing goes through the pause button and the popups.
        btPlay.gameObject.SetActive(false);
        btQuit.gameObject.SetActive(false);

        var mcNavBarIngame = mcIngame.getChildByName<GameObject>("mcNavBarIngame");
        mcNavBarIngame.getChildByName<GameObject>("btSoundOn").SetActive(false);
        mcNavBarIngame.getChildByName<GameObject>("btSoundOff").SetActive(false);

        SetupButton(btPlay);
        SetupButton(btPause);
        SetupButton(btQuit);
        btQuitEnabled = true;
        btPlay.visible(false);

        gameManager.SendMessage("NewSession");

        if (playerData.GetCurrentLevel() == 0)
        {
            TutorialVisible = true;
            ShowPopup("tutorial");
        }


        btStartGame = mcIngame.getChildByName<Button>("btStartGame");
        btStartGame_bg = mcIngame.getChildByName<GameObject>("btStartGame_bg");
        // Key built from levelID: level index 0 gives {side_mission1}.
        localizationUtils.AddTranslationText(mcIngame.getChildByName<Text>("tfClicktoStartLabel"), "{side_mission" + (levelID + 1) + "}");

        localizationUtils.AddTranslationText(mcIngame.getChildByName<Text>("tfSideMissionTitle"), "{side_mission_title}");

        mcIngame.getChildByName<GameObject>("tfClicktoStartLabel").visible(false);
        localizationUtils.AddTranslationButton(btStartGame, "{click_to_start}", OnBtStartGameRelease, LocalizedButton.Alignment.center, true);

        SetTfClickToStartVisibility(playerData.GetCurrentLevel() != 0);

        Screen.showCursor = mcPopupTutorial.visible();
        mcCrosshair.visible(!Screen.showCursor);

        mcLightJet = mcIngame.getChildByName<GameObject>("mcLightJet");
        mcLightJet.visible(false);

        localizationUtils.AddTranslationText(mcIngame.getChildByName<GameObject>("mcScore").getChildByName<Text>("tfLevelLabel"), "{level" + ((playerData.GetCurrentLevel() + 1).ToString()) + "_name}");

        mcBarHero = mcIngame.getChildByName<GameObject>("mcBarHero");
        mcBarWeapon = mcIngame.getChildByName<GameObject>("mcBarWeapon");
        mcEnergyYellowBar = mcBarHero.getChildByName<GameObject>("mcEnergyYellowBar");
        mcEnergyRedBar = mcBarHero.getChildByName<GameObject>("mcEnergyRedBar");
        mcIcoWeapon = mcBarWeapon.getChildByName<GameObject>("mcIcoWeapon");
        mcAmmoBar = mcBarWeapon.getChildByName<GameObject>("mcAmmoBar");
        mcBombIcon = mcIngame.getChildByName<GameObject>("mcSpecialWeaponIco");

        //Init game state
        mcBombIcon.gotoAndStop(2);
        mcBarWeapon.gotoAndStop("Default");
        mcCrosshair.gotoAndStop("Default");
        mcIcoWeapon.gotoAndStop("Default");
        mcEnergyYellowBar.gotoAndStop(100);
        mcEnergyRedBar.gotoAndStop(1);
        mcAmmoBar.gotoAndStop(100);

        mcBarHero.GetComponent<Slider>().value = 1;
        progress = playerTrackData.TrackPosition;

        mousePos = Input.mousePosition;

        GameObject tempMC = mcIngame.getChildByName<GameObject>("mcNavBarIngame");
        SetCursorEvents(tempMC);
        SetCursorEvents(mcPopupTutorial);
        SetCursorEvents(mcPopupIngame);

        mcSideMission = mcIngame.getChildByName<GameObject>("mcSideMission");
        mcSideMission.getChildByName<GameObject>("mcCheck").gotoAndStop(1);
        mcSideMission.getChildByName<GameObject>("mcCheck").getChildByName<GameObject>("mcDone").gotoAndStop(1);
        localizationUtils.AddTranslationText(mcSideMission.getChildByName<Text>("tfSideMissionTitle"), "{side_mission_inprogress}");

        var mcCheck = mcSideMission.getChildByName<GameObject>("mcCheck");
        mcCheck.getChildByName<GameObject>("mcPointAnim").visible(true);
        mcCheck.getChildByName<GameObject>("mcDone").visible(false);
        mcCheck.getChildByName<GameObject>("mcFailed").visible(false);

        m_NewGameUI.OnIngameEnter();

        interfaceHealthValue = 1;
        // Level objects get a broadcast that the interface is ready, and a half-second fade-in is
        // requested.
        LevelRoot.Instance.BroadcastMessage("OnIngameStarted");
        GameObject.FindGameObjectWithTag("Interface").SendMessage("StartFade", new UIFader.FadeMessage(UIFader.FadeType.FadeIn, 0.5f));

        trackPerc = (int)(gameManager.GetPlayerTrackPerc() * 100);
        almostDoneMessageSent = false;
        reachTeleportMessageSent = false;
        halfProgressSent = false;
        levelFinished = false;
        hudAlpha = 1f;
        sideMissionAlpha = 1f;
        sideMissionFadeTimer = -1f;
        hudFading = false;
        SetHUDAlpha(hudAlpha);
        SetSideMissionAlpha(sideMissionAlpha);
        energyAchievementSent = false;
        sideMissionCompleted = false;
        // These closing lines leave the system cursor shown and the crosshair hidden, whatever the
        // earlier branches set.
        Screen.showCursor = true;
        mcCrosshair.visible(false);

    }
    /// <summary>
    /// Runs for each update while in game. Keypad 7, 8 and 9 jump to reward screens, P toggles the
    /// pause popup, the crosshair follows the mouse, and track progress drives one-shot messages
    /// and the end-of-level fades.
    /// </summary>
    private void OnIngameExec(FSMObject self, float time)
    {
        //cheats
        if (Input.GetKeyDown(KeyCode.Keypad7))
            GameObject.FindGameObjectWithTag("Interface").SendMessage("GoToRewardCheat", 1);

        if (Input.GetKeyDown(KeyCode.Keypad8))
            GameObject.FindGameObjectWithTag("Interface").SendMessage("GoToRewardCheat", 2);

        if (Input.GetKeyDown(KeyCode.Keypad9))
            GameObject.FindGameObjectWithTag("Interface").SendMessage("GoToRewardCheat", 3);


        if (Input.GetKeyDown(KeyCode.P))
        {
            // If the master clock is paused, P closes every popup but keeps a tutorial one;
            // otherwise P opens the paused popup.
            if (TimeManager.Instance.MasterSource.IsPaused)
            {
                RemoveAllPopupsExceptTutorial();
            }
            else
            {
                ShowPopup("paused");
            }
        }

        //Mouse and Cursor operations
        if (mousePos != Input.mousePosition)
        {
            mousePos = Input.mousePosition;
            mcCrosshair.GetComponent<CorssHair>().SetPostion(mousePos.x, mousePos.y);
        }

        // The percentage is truncated: 0.499 gives 49, so the half-way flyer waits for 0.50.
        if (trackPerc != (int)(gameManager.GetPlayerTrackPerc() * 100))
        {
            trackPerc = (int)(gameManager.GetPlayerTrackPerc() * 100);
            mcPlayerCheck.gotoAndStop(trackPerc);
            mcProgressBar.GetComponent<Slider>().value = gameManager.GetPlayerTrackPerc();

            // The teleport banner shows once per level, at 1 percent. Its end-frame script hides
            // it and clears itself.
            if (!reachTeleportMessageSent && trackPerc >= 1 && !mcReachTeleport.visible())
            {
                mcReachTeleport.visible(true);
                mcReachTeleport.gotoAndPlay(1);

                mcReachTeleport.addFrameScript("end", delegate (CEvent n)
                {
                    mcReachTeleport.visible(false);
                    mcReachTeleport.gotoAndStop("end");
                    mcReachTeleport.addFrameScript("end", null);
                    reachTeleportWasVisible = false;
                });

                reachTeleportWasVisible = true;
                reachTeleportMessageSent = true;

                mcReachTeleport.GetComponent<ReachTeleport>().currentFrame = 0;
            }

            if (!halfProgressSent && trackPerc >= 50)
            {
                halfProgressSent = true;
                CreateFlyier(new FlyiersOptions(FlyiersOptions.FlyierType.Text, "{flyer_half_way}", (int)(Screen.width * 0.5f), (int)(Screen.height * 0.55f)));
            }

            // At 95 percent the player's kinematics component gets OnReachedTeleport, once per
            // level.
            if (!almostDoneMessageSent && trackPerc >= 95)
            {
                almostDoneMessageSent = true;
                player.GetComponent<PlayerKinematics>().SendMessage("OnReachedTeleport");
            }
        }

        if (playerHealthManager.IsFakeBarMoving)
        {
        }

        float timeNow = TimeManager.Instance.MasterSource.TotalTime;
        float timeTick = TimeManager.Instance.MasterSource.DeltaTime;

        // hudAlpha drops by the frame's delta time, so the HUD fades over about one second of
        // master time. The last step can take it slightly below 0.
        if (hudFading && hudAlpha > 0)
        {
            hudAlpha -= timeTick;
            SetHUDAlpha(hudAlpha);
        }

        // The side-mission panel waits 1.5 seconds after its result, then fades twice as fast, in
        // about half a second. It fades only after the level is finished.
        if (levelFinished && sideMissionFadeTimer > 0 && timeNow - sideMissionFadeTimer >= 1.5f && sideMissionAlpha > 0)
        {
            sideMissionAlpha -= timeTick * 2;
            SetSideMissionAlpha(sideMissionAlpha);
        }
    }
    /// <summary>
    /// Hides and removes the flyiers and takes the HUD clips off the stage. It then tells level
    /// objects the game is over through OnExitGame and stops the in-game sounds.
    /// </summary>
    private void OnIngameExit(FSMObject self, float time)
    {
        if (flyiersList.Count > 0)
        {
            foreach (var flyier in flyiersList)
            {
                flyier.visible(false);
                stage.removeChild(flyier);
            }
        }

        flyiersList.Clear();
        stage.removeChild(mcIngame);
        stage.removeChild(mcCrosshair);
        stage.removeChild(mcReachTeleport);

        LevelRoot.Instance.BroadcastMessage("OnExitGame");
        soundsManager.SendMessage("StopAllSources");

        m_NewGameUI.OnIngameExit();
    }

    /// <summary>
    /// Requests an interstitial through the SDK singleton and records the result for the reward
    /// score. The check clip goes to frame 1 for done or 2 for failed, and the matching result clip
    /// plays once.
    /// </summary>
    public void ShowSideMissionResult(bool done)
    {
        CytarenSdk.Instance.ShowInterstitial();

        sideMissionCompleted = done;
        var mcSideMissionCheck = mcSideMission.getChildByName<GameObject>("mcCheck");

        mcSideMissionCheck.gotoAndStop(done ? 1 : 2);
        var mcMissionResult = mcSideMissionCheck.getChildByName<GameObject>(done ? "mcDone" : "mcFailed");
        
        localizationUtils.AddTranslationText(mcSideMission.getChildByName<Text>("tfSideMissionTitle"), done ? "{side_mission_completed}" : "{side_mission_failed}");

        mcSideMissionCheck.getChildByName<GameObject>("mcPointAnim").visible(false);
        mcSideMissionCheck.getChildByName<GameObject>("mcFailed").visible(!done);
        mcSideMissionCheck.getChildByName<GameObject>("mcDone").visible(done);

        mcMissionResult.gotoAndPlay("start");
        mcMissionResult.addFrameScript("end", delegate (CEvent n)
        {
            mcMissionResult.gotoAndStop("end");
            mcMissionResult.addFrameScript("end", null);
        });
    }


    /// <summary>
    /// Points btSoundOff, btSoundOn and btHelp at the children of the given container and binds
    /// them, so the container passed last owns these fields. Only the sound button that matches
    /// SoundsActive is shown, and btHelp is deactivated.
    /// </summary>
    public void InitNavBarButtons(GameObject mc)
    {
        btSoundOff = mc.getChildByName<Button>("btSoundOff");
        btSoundOn = mc.getChildByName<Button>("btSoundOn");
        btHelp = mc.getChildByName<Button>("btHelp");

        SetupButton(btHelp);
        btHelpEnabled = true;
        SetupButton(btSoundOff);
        SetupButton(btSoundOn);

        btSoundOn.visible(SoundsManager.Instance.SoundsActive);
        btSoundOff.visible(!SoundsManager.Instance.SoundsActive);
        btHelp.gameObject.SetActive(false);
    }
    /// <summary>
    /// Hides the help button and both sound toggles of whichever nav set is currently bound.
    /// </summary>
    public void HideNavBarButtons(GameObject mc)
    {
        Button btPause = btSoundOff;
        bool b = false;
        btHelp.visible(b);
        btSoundOn.visible(b);
        btPause.visible(b);
    }


    /// <summary>
    /// Shows or hides the click-to-start prompt with its side-mission title and background. While
    /// the prompt is up, the interface counts as paused and the system cursor replaces the
    /// crosshair.
    /// </summary>
    protected void SetTfClickToStartVisibility(bool v)
    {
        mcIngame.getChildByName<GameObject>("tfSideMissionTitle").visible(v);
        mcIngame.getChildByName<GameObject>("tfClicktoStartLabel").visible(v);
        btStartGame_bg.visible(v);
        btStartGame.visible(v);
        interfaceIsPaused = v;

        Screen.showCursor = v;
        mcCrosshair.visible(!Screen.showCursor);
    }

    /// <summary>
    /// Yes and No are looked up first and bound after the move to frame 1. The play button is
    /// looked up after the move to frame 2. The popup ends hidden.
    /// </summary>
    public void InitIngamePopup()
    {
        mcPopupIngame = mcIngame.getChildByName<GameObject>("mcPopupIngame");
        btYes = mcPopupIngame.getChildByName<Button>("btYes");
        btNo = mcPopupIngame.getChildByName<Button>("btNo");
        var btMenu = mcPopupIngame.getChildByName<Button>("btMenu_new");
        SetupButton(btMenu);

        mcPopupIngame.gotoAndStop(1);
        SetupButton(btYes);
        SetupButton(btNo);
        mcPopupIngame.gotoAndStop(2);

        btPlayPopup = mcPopupIngame.getChildByName<Button>("btPlayPopup");
        SetupButton(btPlayPopup);

        mcPopupIngame.visible(false);
    }

    /// <summary>
    /// When firstTime is set, pushes the name; for non-tutorial popups it also pauses the master
    /// clock and hides the crosshair. The name tutorial shows mcPopupTutorial, and other tutorial
    /// names hide both popups. Any other name moves mcPopupIngame to the frame of that name and
    /// shows it. The switch then sets texts and which parts are visible.
    /// </summary>
    protected void ShowPopup(string name, bool firstTime)
    {
        if (firstTime)
        {
            popups.AddLast(name);

            if (!IsAPopupTutorial(name))
            {
                TimeManager.Instance.MasterSource.Pause();
                StopAnimatedMovieclips();
            }

        }

        if (IsAPopupTutorial(name))
        {
            if ("tutorial" == name)
            {
                mcPopupIngame.gotoAndStop("help");
                mcPopupIngame.visible(false);
                mcPopupTutorial.visible(true);
            }
            else
            {
                mcPopupIngame.gotoAndStop("help");
                mcPopupIngame.visible(false);
                mcPopupTutorial.visible(false);
            }
        }
        else
        {
            mcCrosshair.visible(false);
            Screen.showCursor = true;
            mcPopupIngame.gotoAndStop(name);
            mcPopupIngame.visible(true);
            mcPopupTutorial.visible(false);
        }

        switch (name)
        {
            case "paused":
                btPlayPopup.visible(true);
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfPopup"), "{ingame_paused}");
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfSideMissionTitle"), "{side_mission_title}");
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfSideMissionText"), "{side_mission" + (levelID + 1) + "}");
                btYes.visible(false);
                btNo.visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfPopup").visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfSideMissionTitle").visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfSideMissionText").visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfHelp1").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfHelp2").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfHelp4").visible(false);

                mcPopupIngame.getChildByName<GameObject>("mcSpaceBar").visible(false);
                mcPopupIngame.getChildByName<GameObject>("btMenu_new").visible(true);
                break;

            case "quit":
                btPlayPopup.visible(false);
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfPopup"), "{ingame_quit}");
                btYes.visible(true);
                btNo.visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfPopup").visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfSideMissionTitle").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfSideMissionText").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfHelp1").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfHelp2").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfHelp4").visible(false);
                mcPopupIngame.getChildByName<GameObject>("mcSpaceBar").visible(false);

                break;
            case "help":
            case "first_tutorial":
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfHelp1"), "{help1}");
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfHelp2"), "{help2}");
                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<Text>("tfHelp4"), "{help4}");

                localizationUtils.AddTranslationText(mcPopupIngame.getChildByName<GameObject>("mcSpaceBar").getChildByName<Text>("tfLabel"), "{spacebar}");

                btPlayPopup.visible(true);
                btYes.visible(false);
                btNo.visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfPopup").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfSideMissionTitle").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfSideMissionText").visible(false);
                mcPopupIngame.getChildByName<GameObject>("tfHelp1").visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfHelp2").visible(true);
                mcPopupIngame.getChildByName<GameObject>("tfHelp4").visible(true);
                mcPopupIngame.getChildByName<GameObject>("mcSpaceBar").visible(true);
                mcPopupIngame.getChildByName<GameObject>("btMenu_new").visible(false);


                break;
            case "tutorial":

                localizationUtils.AddTranslationText(mcPopupTutorial.getChildByName<GameObject>("mcPopupTutorialIngame").getChildByName<Text>("tfHelp1"), "{help1}");
                localizationUtils.AddTranslationText(mcPopupTutorial.getChildByName<GameObject>("mcPopupTutorialIngame").getChildByName<Text>("tfHelp2"), "{help2}");
                localizationUtils.AddTranslationText(mcPopupTutorial.getChildByName<GameObject>("mcPopupTutorialIngame").getChildByName<Text>("tfHelp4"), "{help4}");

                localizationUtils.AddTranslationText(mcPopupTutorial.getChildByName<GameObject>("mcPopupTutorialIngame").getChildByName<GameObject>("mcSpaceBar").getChildByName<Text>("tfLabel"), "{spacebar}");
                break;
            default: break;
        }

        // Tutorial popups unbind the help button until RemovePopup rebinds it.
        if (IsAPopupTutorial(name))
        {
            EnableBtnHelp(false);
        }

    }
    /// <summary>
    /// A name already on the stack is moved to the top and redrawn without pausing again. A new
    /// name is pushed and pauses the clock. In both cases the interface then counts as paused.
    /// </summary>
    public void ShowPopup(string name)
    {
        LinkedListNode<string> node = popups.Find(name);
        if (node != null)
        {
            popups.Remove(node);
            popups.AddLast(node);
            ShowPopup(name, false);
        }
        else
        {
            ShowPopup(name, true);
        }
        mcCrosshair.visible(false);
        interfaceIsPaused = true;
    }
    /// <summary>
    /// Pops the top popup and returns its name. On an empty stack it restores the crosshair and
    /// returns null. Non-tutorial popups resume the master clock. If popups remain, the new top is
    /// redrawn; if not, the pause flag follows the start button and the player gets
    /// ReturnFromPause.
    /// </summary>
    public string RemovePopup()
    {
        if (popups.Count == 0)
        {
            Screen.showCursor = false;
            mcCrosshair.visible(true);
            return null;
        }

        string name = popups.Last.Value;
        popups.RemoveLast();
        mcPopupIngame.visible(false);

        switch (name)
        {
            case "paused":
                btPlayPopup.visible(false);
                break;
            case "tutorial":
                interfaceIsPaused = false;
                mcPopupTutorial.visible(false);
                break;
            case "popup_tutorial":
                interfaceIsPaused = false;
                mcPopupTutorial.visible(false);
                break;
        }

        if (!IsAPopupTutorial(name))
        {
            TimeManager.Instance.MasterSource.Resume();
            PlayAnimatedMovieClips();
        }

        if (IsAPopupTutorial(name))
        {
            EnableBtnHelp(true);
            Screen.showCursor = true;
            mcCrosshair.visible(false);
        }
     


        if (popups.Count > 0)
        {
            ShowPopup(popups.Last.Value, false);
        }
        else
        {
            interfaceIsPaused = btStartGame.visible();

            player.SendMessage("ReturnFromPause");
        }

        return name;
    }

    protected bool IsAPopupTutorial(string name)
    {
        // Substring test, so tutorial, first_tutorial and popup_tutorial all match.
        return name.IndexOf("tutorial") > -1;
    }

    protected bool IsAQuitPopup(string name)
    {
        return name.IndexOf("quit") > -1;
    }

    /// <summary>
    /// Pops until RemovePopup returns null, keeping the last tutorial name popped, which is the one
    /// nearest the bottom, and shows it again. Example: with a stack of tutorial then paused,
    /// paused is popped and resumes time, tutorial is popped, and tutorial is pushed back.
    /// </summary>
    void RemoveAllPopupsExceptTutorial()
    {
        string firstPopup = null;

        for (var name = RemovePopup(); name != null; name = RemovePopup())
        {
            if (IsAPopupTutorial(name))
            {
                firstPopup = name;
            }
        }

        if (firstPopup != null)
        {
            ShowPopup(firstPopup);
        }
    }

    void StopAnimatedMovieclips()
    {
        if (mcCrosshair != null)
            mcCrosshair.visible(false);
    }

    void PlayAnimatedMovieClips()
    {
        if (mcCrosshair != null)
            mcCrosshair.visible(true);
    }


    public void CreateFlyier(FlyiersOptions flyierOptions)
    {
    }

    public void StopFlyier(CEvent evt)
    {
    }

    /// <summary>
    /// Stops each flyier clip; UnpauseFlyiers plays them again.
    /// </summary>
    void PauseFlyiers()
    {
        if (flyiersList.Count > 0)
        {
            foreach (var flyier in flyiersList)
            {
                flyier.stop();
            }
        }
    }

    void UnpauseFlyiers()
    {
        if (flyiersList.Count > 0)
        {
            foreach (var flyier in flyiersList)
            {
                flyier.play();
            }
        }
    }

    private void SetCursorEvents(GameObject mc)
    {
    } 


    public void SetIngameInterfaceVisibility(bool visible = true)
    {
        tfScoreLabel.visible(visible);
        tfScore.visible(visible);
    }

    public void SetHUDVisibility(bool v = true)
    {
        mcSideMission.visible(v);
        mcBarHero.visible(v);
        mcBarWeapon.visible(v);
        mcNorronorLogo.visible(v);
        mcIngame.getChildByName<GameObject>("mcScore").visible(v);
        mcIngame.getChildByName<GameObject>("mcProgressBar").visible(v);
        mcIngame.getChildByName<GameObject>("mcSpecialWeaponIco").visible(v);
        mcIngame.getChildByName<GameObject>("mcNavBarIngame").visible(v);
    }

    /// <summary>
    /// Fades the same set as SetHUDVisibility except the side-mission panel, which fades on its own
    /// through SetSideMissionAlpha.
    /// </summary>
    public void SetHUDAlpha(float a)
    {
        mcBarHero.alpha(a);
        mcBarWeapon.alpha(a);
        mcNorronorLogo.alpha(a);
        mcIngame.getChildByName<GameObject>("mcScore").alpha(a);
        mcIngame.getChildByName<GameObject>("mcProgressBar").alpha(a);
        mcIngame.getChildByName<GameObject>("mcSpecialWeaponIco").alpha(a);
        mcIngame.getChildByName<GameObject>("mcNavBarIngame").alpha(a);
    }
    public void SetSideMissionAlpha(float a)
    {
        mcSideMission.alpha(a);
    }

    private void StartHudFade()
    {
        hudFading = true;
    }

    /// <summary>
    /// Binds or unbinds the help button only when the wanted state differs from btHelpEnabled, then
    /// records the new state.
    /// </summary>
    void EnableBtnHelp(bool _enable)
    {
        if (btHelpEnabled != _enable)
        {
            if (_enable)
                SetupButton(btHelp);
            else
                DisableButton(btHelp);
            btHelpEnabled = _enable;
        }
    }

    void EnableBtnQuit(bool _enable)
    {
        if (btQuitEnabled != _enable)
        {
            if (_enable)
                SetupButton(btQuit);
            else
                DisableButton(btQuit);

            btQuitEnabled = _enable;
        }
    }

    void HideShowIngame(bool _visible)
    {
        mcIngame.getChildByName<GameObject>("mcScore").visible(_visible);
    }

    /// <summary>
    /// Takes health as a fraction. Below 0.5 it sends the low-health achievement once per level.
    /// Below 0.3 it shows the low-energy flyer once, and this is re-armed when health rises back to
    /// 0.3 or more. The bar frame is the clamped fraction times 100, truncated: 0.457 gives frame
    /// 45.
    /// </summary>
    void OnHealthChanged(float health)
    {
        if (health < 0.5f && !energyAchievementSent)
        {
            energyAchievementSent = true;
            gameManager.Achievements.SendMessage("OnPlayerHealthLow");
        }

        if (health < 0.3f)
        {
            if (!energyLowSent)
            {
                CreateFlyier(new FlyiersOptions(FlyiersOptions.FlyierType.MalusEnergy, "{flyer_low}", (int)(Screen.width * 0.5f), (int)(Screen.height * 0.25f)));
                energyLowSent = true;
            }
        }
        else
        {
            energyLowSent = false;
        }

        mcEnergyYellowBar.gotoAndStop((int)(Mathf.Clamp01(health) * 100));
        mcBarHero.GetComponent<Slider>().value = Mathf.Clamp01(health);
        interfaceHealthBarScale = health;
    }

    void OnMaxHealth()
    {
        mcEnergyYellowBar.gotoAndStop(100);
        mcBarHero.GetComponent<Slider>().value = 1;
    }

    void OnEmptyHealth()
    {
        mcEnergyYellowBar.gotoAndStop(1);
        mcBarHero.GetComponent<Slider>().value = 0;
    }

    void OnSyncFakeToHealth()
    {
        interfaceHealthValue = playerHealthManager.HealthValue;
    }

    /// <summary>
    /// Default uses the weapon bar frame of that name. Bomb uses the Other frame, looks up the ammo
    /// bar again and fills it. For every type, the crosshair and weapon icon go to the frame named
    /// after the enum value.
    /// </summary>
    void OnWeaponChanged(WeaponsManager.WeaponType t)
    {
        switch (t)
        {
            case WeaponsManager.WeaponType.Default:
                mcBarWeapon.gotoAndStop(t.ToString());
                break;
            case WeaponsManager.WeaponType.Bomb:
                mcBarWeapon.gotoAndStop("Other");
                mcAmmoBar = mcBarWeapon.getChildByName<GameObject>("mcAmmoBar");
                mcAmmoBar.gotoAndStop(100);
                CreateFlyier(new FlyiersOptions(FlyiersOptions.FlyierType.Score, "{help4}", (int)(Screen.width * 0.5f), (int)(Screen.height * 0.25f)));
                break;
            default:
                break;
        }
        mcCrosshair.gotoAndStop(t.ToString());
        mcIcoWeapon.gotoAndStop(t.ToString());
    }

    void UpdateWeaponInterface()
    {
    }

    void CrosshairOnEnemy(bool isOnEnemy)
    {
    }

    /// <summary>
    /// Broadcasts OnInterfacePlayPressed, with the current master time, to the level objects.
    /// </summary>
    private void OnBtStartGameRelease(CEvent evt)
    {
        ButtonCommonOperations();

        LevelRoot.Instance.BroadcastMessage("OnInterfacePlayPressed", TimeManager.Instance.MasterSource.TotalTime);
    }

    /// <summary>
    /// Closes the top popup. If that popup was a tutorial, the click-to-start prompt follows.
    /// </summary>
    void BtPlayTutorialPressed()
    {
        TutorialVisible = false;
        string poppedFrom = RemovePopup();

        if (IsAPopupTutorial(poppedFrom))
        {
            SetTfClickToStartVisibility(true);
        }

    }

    /// <summary>
    /// Click router for buttons bound by SetupButton, keyed on GameObject name. It resets the clip
    /// to up and records the click time first.
    /// </summary>
    void OnBtnsClick(CEvent evt)
    {
        GameObject mc = evt.currentTarget as GameObject;
        mc.gotoAndStop("up");

        lastClickPressTime = TimeManager.Instance.MasterSource.TotalTime;

        switch (mc.name)
        {
            // The sound-off button is shown while sound is off, so pressing it turns sound and
            // music on and swaps the buttons. The help layout's pair is kept in step when that
            // layout exists.
            case "btSoundOff":
                btSoundOff.visible(false);
                btSoundOn.visible(true);
                SoundsManager.Instance.SoundsActive = true;
                SoundsManager.Instance.MusicActive = true;

                // offgame
                if (mcOffgameHelp != null)
                {
                    btHelpSoundOff.visible(false);
                    btHelpSoundOn.visible(true);
                }
                break;
            case "btSoundOn":
                btSoundOff.visible(true);
                btSoundOn.visible(false);
                SoundsManager.Instance.SoundsActive = false;
                SoundsManager.Instance.MusicActive = false;

                //offgame
                if (mcOffgameHelp != null)
                {
                    btHelpSoundOff.visible(true);
                    btHelpSoundOn.visible(false);
                }
                break;
            // Help opens the offgame help layout on the start page, the help popup in game, and
            // the help overlay in the reward states.
            case "btHelp":

                offgameSoundsManager.SendMessage("PlayClick");
                if (State == StartPage)
                {
                    localizationUtils.AddTranslationText(mcPopupOffgame.getChildByName<GameObject>("mcSpaceBar").getChildByName<Text>("tfLabel"), "{spacebar}");
                    mcOffgame.visible(true);
                    InitNavBarButtons(mcOffgame);
                    EnableBtnHelp(false);
                    if (btHelp != null)
                        btHelp.visible(false);
                }
                else if (State == IngamePage)
                {
                    mcPopupIngame.gotoAndStop("help");
                    ShowPopup("help");
                }
                else
                {
                    ShowOffgameHelp();
                }


                break;

            // On the start page this is the erase-data confirmation: reset progress and start the
            // first level. Elsewhere it empties the popup stack, resuming time for each paused
            // popup, and returns to the start page.
            case "btMenu_new":
            case "btYes":
                if (State == StartPage)
                {

                    mcSPPopup.visible(false);

                    playerData.Reset();
                    playerData.Save();
                    gameManager.Score = 0;
                    if (Application.loadedLevelName == LevelNames[0])
                    {
                        State = IngamePage;
                        gameManager.SendMessage("NewSession");
                    }
                    else
                        gameObject.SendMessage("StartLevel", new StartLevelMessage(playerData.GetCurrentLevel(), false));
                }
                else
                {
                    while (RemovePopup() != null) { }
                    GoToStartPage();
                }

                break;

            // No hides the erase-data popup on the start page, and closes only the top popup in
            // game.
            case "btNo":
                if (State == StartPage)
                {
                    mcSPPopup.visible(false);
                }
                else
                {
                    RemovePopup();
                }
                break;
            case "btPlayPopup":
            case "btPlayTutorial":
                BtPlayTutorialPressed();
                break;

             
            case "btPlay":
                RemoveAllPopupsExceptTutorial();
                break;
            case "btPause":
                ShowPopup("paused");
                break;
            case "btQuit":
                ShowPopup("quit");
                break;
            case "btMenu":
                GoToStartPage();
                break;
        }
    }

    private void OnBtnsEnter(CEvent evt)
    {
    }

    private void OnBtnsDown(CEvent evt)
    {
    }

    private void OnBtnsLeave(CEvent evt)
    {
    }

    #region CUSTOM BUTTONS METHOD

    /// <summary>
    /// Pointer over a UI element: in game, the crosshair gives way to the system cursor.
    /// </summary>
    private void OnElementEnter(CEvent evt)
    {
        cursorOnElement = true;
        if (State == IngamePage && mcCrosshair != null)
        {
            mcCrosshair.visible(false);
            Screen.showCursor = true;
        }
    }

    /// <summary>
    /// Restores the crosshair unless the click-to-start prompt is up, because that prompt needs the
    /// system cursor.
    /// </summary>
    private void OnElementLeave(CEvent evt)
    {
        cursorOnElement = false;
        if (State == IngamePage && mcCrosshair != null)
        {
            mcCrosshair.visible(true);
            Screen.showCursor = false;
            if (btStartGame.visible())
            {
                mcCrosshair.visible(false);
                Screen.showCursor = true;
            }
        }
    }
    #endregion


    /// <summary>
    /// Plays the failed sound, starts the side-mission fade timer that OnIngameExec reads, and
    /// shows the failed result.
    /// </summary>
    private void OnAchievementFailed()
    {
        soundsManager.SendMessage("PlaySideMissionFailed");
        sideMissionFadeTimer = TimeManager.Instance.MasterSource.TotalTime;
        ShowSideMissionResult(false);
    }

    private void AchievementCompleted(ZG_Achievements.AchievementType type)
    {
        Debug.Log("### INTERFACE OnAchievementCompleted");
        soundsManager.SendMessage("PlaySideMissionCompleted");
        sideMissionFadeTimer = TimeManager.Instance.MasterSource.TotalTime;
        ShowSideMissionResult(true);

    }


    /// <summary>
    /// Each of these per-level handlers runs the failed path; its done argument does not change
    /// that.
    /// </summary>
    void OnAchievementAllDrones(bool done)
    {

        Debug.Log("INTERFACES Achievement Level 1 Failed");
        OnAchievementFailed();

    }

    void OnAchievementAllTurrets(bool done)
    {
        Debug.Log("INTERFACES Achievement Level 2 Failed");
        OnAchievementFailed();

    }

    void OnAchievementAllBonuses(bool done)
    {
        Debug.Log("INTERFACES Achievement Level 3 Failed");
        OnAchievementFailed();
    }

    void OnAchievementNoFire(bool done)
    {
        Debug.Log("INTERFACES Achievement Level 4 Failed");
        OnAchievementFailed();
    }

    void OnAchievementAllKamikaze(bool done)
    {
        Debug.Log("INTERFACES Achievement Level 5 Failed");
        OnAchievementFailed();
    }

    void OnAchievementNoEnergyPack(bool done)
    {
        Debug.Log("INTERFACES Achievement Level 6 Failed");
        OnAchievementFailed();
    }

    void OnAchievementNoCollision(bool done)
    {
        Debug.Log("INTERFACES Achievement Level 7 Failed");
        OnAchievementFailed();
    }
    #endregion


    #region HELP
    /// <summary>
    /// Builds the help overlay used by the reward states: help frame, sound buttons matched to
    /// SoundsActive, localized texts and a Back button. It is added to the stage hidden. The reward
    /// exit handlers remove it and clear the field.
    /// </summary>
    void InitOffgameHelp()
    {
        mcOffgameHelp = m_NewGameUI.mcOffgameHelp;
        mcPopupOffgameHelp = mcOffgameHelp.getChildByName<GameObject>("mcPopupOffgame");

        mcPopupOffgameHelp.gotoAndStop("help");

        btHelpSoundOff = mcOffgameHelp.getChildByName<Button>("btSoundOff");
        btHelpSoundOn = mcOffgameHelp.getChildByName<Button>("btSoundOn");
        btHelpMenu = mcOffgameHelp.getChildByName<Button>("btMenu");
        btHelpHelp = mcOffgameHelp.getChildByName<Button>("btHelp");

        btHelpMenu.visible(false);

        SetupButton(btHelpMenu);
        SetupButton(btHelpSoundOff);
        SetupButton(btHelpSoundOn);

        btHelpSoundOn.visible(SoundsManager.Instance.SoundsActive);
        btHelpSoundOff.visible(!SoundsManager.Instance.SoundsActive);

        localizationUtils.AddTranslationText(mcPopupOffgameHelp.getChildByName<Text>("tfHelp1"), "{help1}");
        localizationUtils.AddTranslationText(mcPopupOffgameHelp.getChildByName<Text>("tfHelp2"), "{help2}");
        localizationUtils.AddTranslationText(mcPopupOffgameHelp.getChildByName<Text>("tfHelp4"), "{help4}");
        localizationUtils.AddTranslationText(mcPopupOffgameHelp.getChildByName<GameObject>("mcSpaceBar").getChildByName<Text>("tfLabel"), "{spacebar}");

        btHelpBack = mcPopupOffgameHelp.getChildByName<Button>("btBack");
        localizationUtils.AddTranslationButton(btHelpBack, "{back}", OnOffgameHelpBtBackRelease, LocalizedButton.Alignment.left, false);
        btHelpHelp.visible(false);

        stage.addChild(mcOffgameHelp);
        mcOffgameHelp.visible(false);
    }


    void ShowOffgameHelp()
    {
        mcOffgameHelp.visible(true);
    }

    void HideOffgameHelp()
    {
        mcOffgameHelp.visible(false);
    }

    #region button calls
    private void OnOffgameHelpBtBackRelease(CEvent evt)
    {
        if (!inputEnabled) return;

        ButtonCommonOperations();
        HideOffgameHelp();
        if (btHelp != null)
            btHelp.visible(true);
    }
    #endregion
    #endregion
    #endregion

    #region PUBLIC BEHAVIOUR METHODS
    /// <summary>
    /// Reveals the menu button and the current screen's retry or play-again button before the
    /// countdown ends. It does nothing on the start page.
    /// </summary>
    public void ShowContinueButtons()
    {
        if (State == StartPage) return;

        btMenu.visible(true);

        if (State == FinalRewardPage)
        {
            btPlayAgain.visible(true);
        }
        else if (State == NegRewardPage)
        {
            btTryAgain.visible(true);
        }
    }

    public void LockInput()
    {
        Debug.Log("####### - LOCKING INPUT");
        inputEnabled = false;
    }

    public void UnlockInput()
    {
        inputEnabled = true;
    }
    #endregion


    #region objects/messages
    /// <summary>
    /// levelIndex indexes LevelNames. goToStartPage makes LoadLevel go to the start page after
    /// loading instead of entering the game. The constructor sets both fields.
    /// </summary>
    public class StartLevelMessage
    {
        public int levelIndex;
        public bool goToStartPage = true;
        public StartLevelMessage(int _levelIndex, bool _goToStartPage)
        {
            levelIndex = _levelIndex;
            goToStartPage = _goToStartPage;
        }
    }

    /// <summary>
    /// Holds the saved level index, the running total and the best score. The constructor loads
    /// them from PlayerPrefs.
    /// </summary>
    public class PlayerPersistentData
    {
        int currentLevel;
        int totalScore;
        int bestScore;

        public PlayerPersistentData()
        {
            Load();
        }

        public int GetTotalScore() { return totalScore; }
        /// <summary>
        /// Replaces the total and raises bestScore when beaten. Reset does not lower bestScore.
        /// </summary>
        public void SetTotalScore(int newTotalScore)
        {
            totalScore = newTotalScore;
            if (bestScore < totalScore)
            {
                bestScore = totalScore;
            }
        }

        public int GetCurrentLevel() { return currentLevel; }
        /// <summary>
        /// Moves on one level and reports whether the level count has been reached. For example, 6
        /// becomes 7, which equals LevelsCount, so it returns true after the seventh level and the
        /// level goes back to 0, so no saved level is past the last one. The reward screen then
        /// routes to FinalRewardPage, whose enter handler resets the progress.
        /// </summary>
        public bool NextLevel()
        {
            currentLevel = (currentLevel + 1) % LevelsCount;
            return currentLevel == 0;
        }

        public void Reset() { currentLevel = 0; totalScore = 0; }

        public void Load()
        {
            // Each key falls back to the field's current value, which is 0 in a new object, so a
            // first run loads zeros.
            currentLevel = PlayerPrefs.GetInt("cl", currentLevel);
            totalScore = PlayerPrefs.GetInt("ts", totalScore);
            Debug.Log("LOAD TOTAL SCORE" + totalScore);
            bestScore = PlayerPrefs.GetInt("bs", bestScore);
        }

        /// <summary>
        /// Writes all three keys and flushes PlayerPrefs to storage.
        /// </summary>
        public void Save()
        {
            PlayerPrefs.SetInt("cl", currentLevel);
            PlayerPrefs.SetInt("ts", totalScore);
            Debug.Log("SAVE TOTAL SCORE" + totalScore);
            PlayerPrefs.SetInt("bs", bestScore);
            PlayerPrefs.Save();
        }
    } 

    /// <summary>
    /// Type, localization key and screen position for a flyier. Callers pass pixel positions, such
    /// as half the screen width.
    /// </summary>
    public class FlyiersOptions
    {
        public enum FlyierType { GoodEnd, BadEnd, Bonus, Blast, Malus, MalusEnergy, Text, Score, ScoreFast };
        public FlyierType type;
        public int x;
        public int y;
        public string flyierText;
        public FlyiersOptions(FlyierType _type, string _text, int _x, int _y)
        {
            type = _type;
            flyierText = _text;
            x = _x;
            y = _y;
        }
    }

    #endregion
}

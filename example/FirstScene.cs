/*
 * Builds the first scene's object tree in code: a tagged GameManagers object with its manager
 * components, an Interface child holding the off-game sounds, the interface and a fader, a UI
 * camera, and a 1280×720 canvas whose pages are filled in by one helper each. Build makes the
 * managers, then calls BuildCanvas, which returns the NewGameUI; Build hands it to ZG_Interface
 * and points the fader at the canvas's overlay. Several stored fields are filled by transform.Find
 * on names made a few lines earlier, so renaming an element here must be matched at its lookup.
 */
using pumpkin.swf;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the game's first scene holds and keeps: the managers' root (GameManagers with the
/// Interface under it, and the UI camera) and the UI canvas with every element the interface
/// looks up by name.
/// </summary>
public static class FirstScene
{
    public static void Build()
    {
        // The managers come first: NewGameUI's Awake applies the sound setting to SoundsManager.
        GameObject root = Make.Obj("Managers");
        // The third argument is the tag. Host.Show finds this object through the "GameManagers"
        // tag to read the score, so the tag has to stay.
        GameObject managers = Make.Obj("GameManagers", root, "GameManagers");
        managers.AddComponent<ZG_GameManager>();
        managers.AddComponent<ZG_Achievements>();
        managers.AddComponent<LocalizationUtils>();
        managers.AddComponent<NorronorAPIManager>();
        managers.AddComponent<TimeManager>();
        managers.AddComponent<SoundsManager>();

        // The Interface object is a child of GameManagers and carries its own "Interface" tag.
        GameObject interfaceGO = Make.Obj("Interface", managers, "Interface");
        // The sounds first: the interface's Start asks them to play the menu music.
        ZG_OffgameSoundsManager offgameSounds = interfaceGO.AddComponent<ZG_OffgameSoundsManager>();
        ZG_Interface zgInterface = interfaceGO.AddComponent<ZG_Interface>();
        // Each clip is silent mono at 44100 Hz. Make.Clip turns seconds into samples, so 0.2 s
        // gives 8820 samples and 60 s gives 2646000.
        offgameSounds.click = Make.Clip("click", 0.2f);
        offgameSounds.music = Make.Clip("music", 60f);
        offgameSounds.interfaceMusic = Make.Clip("interfaceMusic", 60f);
        offgameSounds.endGame = Make.Clip("endGame", 4f);
        // The fader's overlay is left unset here. It can only be assigned once the canvas exists,
        // which happens at the end of Build.
        UIFader fader = interfaceGO.AddComponent<UIFader>();

        // The UI camera sits under the Managers root, beside GameManagers rather than under it,
        // and gets no tag.
        GameObject uiCamera = Make.Obj("UICamera", root);
        uiCamera.AddComponent<Camera>();
        uiCamera.AddComponent<MovieClipOverlayCameraBehaviour>();

        // The canvas is built after the interface components because its NewGameUI is handed
        // straight to ZG_Interface.
        NewGameUI ui = BuildCanvas();
        zgInterface.m_NewGameUI = ui;
        // Transform.Find searches only direct children, and BuildCanvas makes mcFadeOverlay
        // directly under the canvas. If the name were missing, Find would return null and
        // GetComponent would throw.
        fader.overlay = ui.transform.Find("mcFadeOverlay").GetComponent<CanvasGroup>();
    }

    static NewGameUI BuildCanvas()
    {
        // A null parent makes the canvas a scene root. Host.Show looks it up by the name "Canvas".
        GameObject canvas = Make.Ui("Canvas", null);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        // NewGameUI lives on the canvas root, so ui.transform here is the canvas's transform.
        NewGameUI ui = canvas.AddComponent<NewGameUI>();

        // The pages start hidden: the interface shows each one as its screen is entered.
        ui.mcStartpageAnim = Make.Ui("mcStartpageAnim", canvas, false);
        // StartPage builds its own inactive page, menu buttons and nav bar.
        ui.mcStartpage = StartPage(canvas);
        // The confirmation popup holds a text and Yes/No buttons. None of them are stored in
        // NewGameUI fields.
        ui.mcSPPopup = Make.Ui("mcSPPopup", canvas, false);
        Make.Text(ui.mcSPPopup, "tfPopup");
        Make.Button(ui.mcSPPopup, "btYes", "Yes");
        Make.Button(ui.mcSPPopup, "btNo", "No");
        ui.mcRewAnimFlare = Make.Ui("mcRewAnimFlare", canvas, false);
        ui.mcIngame = Ingame(canvas);
        // Transform.Find also finds children of the inactive mcIngame. The arrows are direct
        // children of it, so these lookups succeed.
        ui.leftArrow = ui.mcIngame.transform.Find("leftArrow").GetComponent<Button>();
        ui.rightArrow = ui.mcIngame.transform.Find("rightArrow").GetComponent<Button>();
        ui.mcReachTeleport = ReachTeleport(canvas);
        ui.mcCrosshair = Crosshair(canvas);
        // Offgame and OffgameHelp each make a child named mcPopupOffgame. These are distinct
        // objects under different parents.
        ui.mcOffgame = Offgame(canvas);
        ui.mcOffgameHelp = OffgameHelp(canvas);
        // The overlay starts clear, over the start page.
        Make.Group("mcFadeOverlay", canvas).GetComponent<CanvasGroup>().alpha = 0;
        return ui;
    }

    /// <summary>
    /// The page is made inactive while its children are active. They stay hidden until the page
    /// itself is switched on.
    /// </summary>
    static GameObject StartPage(GameObject canvas)
    {
        GameObject page = Make.Ui("mcStartpage", canvas, false);
        GameObject menu = Make.Ui("mcMenuButtons", page);
        // The three menu buttons get the default empty label, so Host.Show prints them with "".
        Make.Button(menu, "btPlaySP");
        Make.Button(menu, "btContinueSP");
        Make.Button(menu, "btMoreGames");
        GameObject elements = Make.Ui("mcSPUIelements", page);
        Make.Button(elements, "btHighscore", "Highscore");
        Make.Button(elements, "mcNorronor");
        // The nav bar buttons go directly under mcSPUIelements, beside the highscore button.
        NavBar(elements);
        return page;
    }

    /// <summary>The sound and help buttons every nav bar holds.</summary>
    static void NavBar(GameObject parent)
    {
        // Both sound buttons are made and active. Nothing here picks which one shows.
        Make.Button(parent, "btSoundOff", "Sound off");
        Make.Button(parent, "btSoundOn", "Sound on");
        Make.Button(parent, "btHelp", "Help");
    }

    static GameObject Offgame(GameObject canvas)
    {
        GameObject offgame = Make.Ui("mcOffgame", canvas, false);
        GameObject popup = Make.Ui("mcPopupOffgame", offgame);
        // PlayerScript sits on the popup but is given its parent page through mcOffgame.
        PlayerScript mc = popup.AddComponent<PlayerScript>();
        mc.mcOffgame = offgame;
        mc.mcLoading = Make.Ui("mcLoading", popup);
        mc.tfLoadingLabel = Make.Text(popup, "tfLoadingLabel");
        mc.tfLoading = Make.Text(popup, "tfLoading");
        // HelpTexts must run before the four Find calls below, because it creates tfHelp1,
        // tfHelp2, tfHelp4 and mcSpaceBar directly under the popup.
        Make.HelpTexts(popup);
        mc.tfHelp1 = popup.transform.Find("tfHelp1").GetComponent<Text>();
        mc.tfHelp2 = popup.transform.Find("tfHelp2").GetComponent<Text>();
        mc.tfHelp4 = popup.transform.Find("tfHelp4").GetComponent<Text>();
        mc.mcSpaceBar = popup.transform.Find("mcSpaceBar").gameObject;
        // btBack is stored as a Button, while the reward buttons further down are stored by their
        // GameObject.
        mc.btBack = Make.Button(popup, "btBack");
        // The help arrows are plain UI elements without a Button component. Host's "click"
        // command, which looks for a Button by name, cannot reach them.
        Make.Ui("btHelpLeft", popup);
        Make.Ui("btHelpRight", popup);

        mc.mcRewAnim = Make.Ui("mcRewAnim", popup);
        GameObject data = Make.Ui("mcRewData", mc.mcRewAnim);
        // The ten reward texts are created empty under mcRewData and are not stored; they are
        // reachable only by name.
        foreach (string name in new[] { "tfCurrentScoreLabel", "tfCurrentScore", "tfEnergyLabel", "tfEnergyValue", "tfEnergyScore",
                                        "tfAccuracyLabel", "tfAccuracyValue", "tfAccuracyScore", "tfSideMissionLabel", "tfSideMissionScore" })
        {
            Make.Text(data, name);
        }
        // Both done_ok and done_failed start active. MissionCheck is handed both of them.
        GameObject check = Make.Ui("mcSideMissionCheck", data);
        MissionCheck missionCheck = check.AddComponent<MissionCheck>();
        missionCheck.done_ok = Make.Ui("done_ok", check);
        missionCheck.done_failed = Make.Ui("done_failed", check);
        // All three reward screens call RewardTitles, so each holds its own mcLevelName and
        // mcTotalScore.
        RewardTitles(mc.mcRewAnim);
        mc.btRewardContinue = Make.Button(popup, "btRewardContinue").gameObject;

        mc.mcRewNegAnim = Make.Ui("mcRewNegAnim", popup);
        RewardTitles(mc.mcRewNegAnim);
        Make.Text(mc.mcRewNegAnim, "tfTryAgainLabel");
        mc.btTryAgain = Make.Button(popup, "btTryAgain").gameObject;

        mc.mcRewFinalAnim = Make.Ui("mcRewFinalAnim", popup);
        RewardTitles(mc.mcRewFinalAnim);
        mc.btPlayAgain = Make.Button(popup, "btPlayAgain").gameObject;

        // The nav bar and menu button sit directly under mcOffgame, beside the popup. They show
        // whenever the page does, whichever reward screen is up.
        NavBar(offgame);
        Make.Button(offgame, "btMenu", "Menu");
        Make.Button(offgame, "mcNorronorLogo");
        return offgame;
    }

    /// <summary>The level name and total score every reward screen holds.</summary>
    static void RewardTitles(GameObject anim)
    {
        // The level label is nested one level down, inside mcLevelName.
        Make.Text(Make.Ui("mcLevelName", anim), "tfLevelLabel");
        GameObject total = Make.Ui("mcTotalScore", anim);
        Make.Text(total, "tfTotalScoreLabel");
        Make.Text(total, "tfTotalScore");
    }

    /// <summary>
    /// The help page reuses the child name mcPopupOffgame but holds only help texts and a back
    /// button. It has no PlayerScript, loading or reward parts.
    /// </summary>
    static GameObject OffgameHelp(GameObject canvas)
    {
        GameObject help = Make.Ui("mcOffgameHelp", canvas, false);
        GameObject popup = Make.Ui("mcPopupOffgame", help);
        Make.HelpTexts(popup);
        Make.Button(popup, "btBack");
        NavBar(help);
        Make.Button(help, "btMenu", "Menu");
        return help;
    }

    static GameObject Ingame(GameObject canvas)
    {
        GameObject ingame = Make.Ui("mcIngame", canvas, false);

        // Make.Group adds a CanvasGroup, which lets the nav bar's alpha be faded. Host.Show prints
        // that alpha whenever it is below 1.
        GameObject navBar = Make.Group("mcNavBarIngame", ingame);
        NavBar(navBar);
        Make.Button(navBar, "btPlay", "Play");
        Make.Button(navBar, "btPause", "Pause");
        Make.Button(navBar, "btQuit", "Quit");
        // The logo button gets its own CanvasGroup, so it can fade apart from the nav bar.
        Make.Button(ingame, "mcNorronorLogo").gameObject.AddComponent<CanvasGroup>();

        GameObject score = Make.Group("mcScore", ingame);
        Make.Text(score, "tfScoreLabel");
        Make.Text(score, "tfScore");
        Make.Text(score, "tfLevelLabel");

        // Make.Slider puts each bar in a CanvasGroup. Host.Show prints its value with two
        // decimals.
        Slider progress = Make.Slider(ingame, "mcProgressBar");
        Make.Ui("mcPlayerCheck", progress.gameObject);

        Slider hero = Make.Slider(ingame, "mcBarHero");
        Make.Ui("mcEnergyYellowBar", hero.gameObject);
        Make.Ui("mcEnergyRedBar", hero.gameObject);
        GameObject weapon = Make.Group("mcBarWeapon", ingame);
        Make.Ui("mcIcoWeapon", weapon);
        Make.Ui("mcAmmoBar", weapon);
        Make.Group("mcSpecialWeaponIco", ingame);

        GameObject sideMission = Make.Group("mcSideMission", ingame);
        Make.Text(sideMission, "tfSideMissionTitle");
        GameObject check = Make.Ui("mcCheck", sideMission);
        GameObject pointAnim = Make.Ui("mcPointAnim", check);
        // RoateAroundZ is given the RectTransform that Make.Ui added to the same object.
        RoateAroundZ rotate = pointAnim.AddComponent<RoateAroundZ>();
        rotate.rect_transfrom = pointAnim.GetComponent<RectTransform>();
        Make.Ui("mcDone", check);
        Make.Ui("mcFailed", check);

        // The tutorial and in-game popups are active children of mcIngame, so both show once the
        // page is switched on.
        GameObject tutorial = Make.Ui("mcPopupTutorial", ingame);
        GameObject tutorialPopup = Make.Ui("mcPopupTutorialIngame", tutorial);
        Make.Button(tutorialPopup, "btPlayTutorial", "Play");
        Make.HelpTexts(tutorialPopup);

        GameObject popup = Make.Ui("mcPopupIngame", ingame);
        Make.Button(popup, "btYes", "Yes");
        Make.Button(popup, "btNo", "No");
        Make.Button(popup, "btMenu_new", "Menu");
        Make.Button(popup, "btPlayPopup", "Play");
        Make.Text(popup, "tfPopup");
        // tfSideMissionTitle exists three times within mcIngame: under mcSideMission, under this
        // popup and directly under mcIngame. A name lookup has to start from the right parent.
        Make.Text(popup, "tfSideMissionTitle");
        Make.Text(popup, "tfSideMissionText");
        Make.HelpTexts(popup);

        Make.Ui("btStartGame_bg", ingame);
        Make.Button(ingame, "btStartGame");
        Make.Text(ingame, "tfSideMissionTitle");
        Make.Text(ingame, "tfClicktoStartLabel");
        Make.Ui("mcLightJet", ingame);
        // The arrows must stay direct children of mcIngame, or the Find calls in BuildCanvas
        // return null.
        Make.Button(ingame, "leftArrow", "<");
        Make.Button(ingame, "rightArrow", ">");
        return ingame;
    }

    static GameObject ReachTeleport(GameObject canvas)
    {
        // The banner starts inactive, with its ReachTeleport component on the banner object
        // itself.
        GameObject banner = Make.Ui("mcReachTeleport", canvas, false);
        banner.AddComponent<ReachTeleport>();
        Make.Text(Make.Ui("mcText", banner), "tfLabel");
        return banner;
    }

    static GameObject Crosshair(GameObject canvas)
    {
        GameObject crosshair = Make.Ui("mcCrosshair", canvas, false);
        // The crosshair component gets the RectTransform added by Make.Ui and a target icon child.
        CorssHair c = crosshair.AddComponent<CorssHair>();
        c.rect_transfrom = crosshair.GetComponent<RectTransform>();
        c.target_icon = Make.Ui("mcTargetIcon", crosshair);
        return crosshair;
    }
}

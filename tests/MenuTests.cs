/*
 * Checks menus, screens, saved progress and on-screen input by launching the game with preset
 * PlayerPrefs, clicking or pressing through the interface, and checking interface state, the
 * loaded scene and what was saved. Tests use the keys "cl", "ts", "bs" and "sound_setting"; from
 * how "cl" is used, the level loaded on continue is "cl" + 1 (cl 2 loads level_3). The small
 * properties at the top find the ingame canvas parts by child name each time they are read.
 * Several tests move from gameplay to the reward screens, either by playing to the end or by using
 * the keypad keys that jump straight to a screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Menus, screens, progress and on-screen input.</summary>
public class MenuTests : GameTest
{
    /// <summary>
    /// These properties search again on each access, so they always read the current canvas.
    /// </summary>
    static NewGameUI Canvas => NewGameUI.Instance;
    static GameObject Ingame => Canvas.mcIngame;
    static GameObject Popup => Ingame.getChildByName<GameObject>("mcPopupIngame");
    /// <summary>
    /// Finds the Text component of the child with the given name under parent.
    /// </summary>
    static Text Label(GameObject parent, string name) => parent.getChildByName<Text>(name);

    [Theory]
    [InlineData(0, false)]
    [InlineData(1, true)]
    public void StartPageAtLaunch(int savedLevel, bool continueShown)
    {
        // A saved level of 0 means there is no progress, so Continue stays hidden; 1 shows it.
        PlayerPrefs.SetInt("cl", savedLevel);
        Launch();

        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        AudioSource music = Get<AudioSource>(OffgameSounds, "musicSource");
        Assert.True(music.isPlaying);
        Assert.Same(OffgameSounds.interfaceMusic, music.clip);
        Assert.True(Shown("btPlaySP"));
        Assert.Equal(continueShown, Shown("btContinueSP"));
        Assert.False(Canvas.mcSPPopup.activeSelf);
        Assert.False(Canvas.mcOffgame.activeSelf);
        AssertNoErrors();
    }

    [Fact]
    public void PlayWithNoProgress()
    {
        // A saved total score with no saved level is expected to be wiped when play begins.
        PlayerPrefs.SetInt("ts", 500);
        Launch();
        Do("click btPlaySP");
        Text loading = Find("tfLoading").GetComponent<Text>();
        // The loading label is read as a number after the trailing percent sign and spaces are
        // removed, then sampled once per frame for up to 10 frames until the level is in play.
        var counts = new List<int> { int.Parse(loading.text.TrimEnd('%', ' ')) };
        for (int i = 0; i < 10 && Ui.State != ZG_Interface.IngamePage; i++)
        {
            Frame();
            counts.Add(int.Parse(loading.text.TrimEnd('%', ' ')));
        }

        // The first reading must be below 100 and the last exactly 100, so the counter is seen
        // climbing.
        Assert.True(counts[0] < 100);
        Assert.Equal(100, counts[counts.Count - 1]);
        Assert.Equal(0, PlayerPrefs.GetInt("cl", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("ts", -1));
        Assert.Equal("level_1", Application.loadedLevelName);
        Assert.Equal(ZG_Interface.IngamePage, Ui.State);
        GameObject score = Ingame.getChildByName<GameObject>("mcScore");
        Assert.Equal("0", Label(score, "tfScore").text);
        Assert.Equal(Localizations.Instance.GetText("{level1_name}"), Label(score, "tfLevelLabel").text);
        // The level name must be the localized text, not the raw {level1_name} key.
        Assert.NotEqual("{level1_name}", Label(score, "tfLevelLabel").text);
        Assert.Equal(0f, Ingame.getChildByName<GameObject>("mcProgressBar").GetComponent<Slider>().value);
        Assert.True(Shown("mcPopupTutorial"));
        // Within 0.6 seconds the fade overlay should be fully transparent.
        Wait(0.6f);
        Assert.Equal(0f, Find("mcFadeOverlay").GetComponent<CanvasGroup>().alpha);
        AssertNoErrors();
    }

    [Theory]
    [InlineData("btYes", "level_1", 0)]
    [InlineData("btContinueSP", "level_3", 2)]
    public void PlayWithProgress(string choice, string level, int savedLevel)
    {
        // With saved progress, btPlaySP opens a popup asking whether to start over instead of
        // loading right away; btNo closes it.
        PlayerPrefs.SetInt("cl", 2);
        PlayerPrefs.SetInt("ts", 700);
        Launch();
        Do("click btPlaySP");
        Assert.True(Canvas.mcSPPopup.activeSelf);
        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        Do("click btNo");
        Assert.False(Canvas.mcSPPopup.activeSelf);

        // The btNo click closed the popup, so the btYes case reopens it first; btContinueSP is on
        // the start page itself.
        if (choice == "btYes")
            Do("click btPlaySP");
        Do("click " + choice);
        Wait(0.2f);

        Assert.Equal(level, Application.loadedLevelName);
        Assert.Equal(ZG_Interface.IngamePage, Ui.State);
        Assert.Equal(savedLevel, PlayerPrefs.GetInt("cl", -1));
        // Starting over (btYes) loads level_1 and clears the level and score to 0; continuing
        // loads level_3 and keeps the score of 700.
        Assert.Equal(savedLevel == 0 ? 0 : 700, Gm.Score);
        AssertNoErrors();
    }

    [Fact]
    public void HelpOnStartPage()
    {
        Launch();
        GameObject navBar = Canvas.mcStartpage.getChildByName<GameObject>("mcSPUIelements");
        // Help opens the offgame panel with the first help page already localized; Back closes it
        // and leaves the start page state unchanged.
        Click(navBar, "btHelp");

        Assert.True(Canvas.mcOffgame.activeSelf);
        GameObject help = Canvas.mcOffgame.getChildByName<GameObject>("mcPopupOffgame");
        Assert.True(help.getChildByName<GameObject>("tfHelp1").activeSelf);
        Assert.Equal(Localizations.Instance.GetText("{help1}"), Label(help, "tfHelp1").text);
        Assert.NotEqual("{help1}", Label(help, "tfHelp1").text);

        Do("click btBack");
        Assert.False(Canvas.mcOffgame.activeSelf);
        Assert.True(navBar.getChildByName<GameObject>("btHelp").activeSelf);
        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        AssertNoErrors();
    }

    [Fact]
    public void SoundButtonsAndSavedSetting()
    {
        // A saved sound_setting of 1 starts the game with sounds and music off and shows the
        // btSoundOff button.
        PlayerPrefs.SetInt("sound_setting", 1);
        Launch();
        AudioSource music = Get<AudioSource>(OffgameSounds, "musicSource");
        Assert.False(SoundsManager.Instance.SoundsActive);
        Assert.False(SoundsManager.Instance.MusicActive);
        Assert.False(music.isPlaying);
        Assert.True(Shown("btSoundOff"));
        Assert.False(Shown("btSoundOn"));

        // Clicking the shown button switches sounds and music on together and swaps which of the
        // two buttons is visible.
        Do("click btSoundOff");
        Assert.True(SoundsManager.Instance.SoundsActive);
        Assert.True(SoundsManager.Instance.MusicActive);
        Assert.True(music.isPlaying);
        Assert.True(Shown("btSoundOn"));
        Assert.False(Shown("btSoundOff"));

        Do("click btSoundOn");
        Assert.False(SoundsManager.Instance.SoundsActive);
        Assert.False(music.isPlaying);
        // With sound off, PlayClick must leave its source silent.
        OffgameSounds.SendMessage("PlayClick");
        Assert.False(Get<AudioSource>(OffgameSounds, "logSource").isPlaying);

        // OnBtnSound switches sound back on and saves sound_setting as 0.
        Canvas.OnBtnSound();
        Assert.Equal(0, PlayerPrefs.GetInt("sound_setting", -1));
        Assert.True(SoundsManager.Instance.SoundsActive);
        Assert.True(SoundsManager.Instance.MusicActive);
        AssertNoErrors();
    }

    [Fact]
    public void IngameStart()
    {
        ToLevel1();
        // The start button stays hidden until the tutorial popup is closed.
        Assert.False(Shown("btStartGame"));
        Do("click btPlayTutorial");
        Assert.False(Shown("mcPopupTutorial"));
        Assert.True(Shown("btStartGame"));

        Do("click btStartGame");
        Frame();
        var animations = Player.GetComponent<PlayerAnimations>();
        // One frame after starting, the player is in LoopStartToIdle with space particles playing,
        // and after 2 seconds it is moving forward.
        Assert.Equal(PlayerAnimations.AnimState.LoopStartToIdle, animations.FSMState);
        Assert.True(Object.FindObjectOfType<SpaceParticles>().GetComponent<ParticleSystem>().isPlaying);
        Wait(2);
        Assert.True(Player.GetComponent<PlayerKinematics>().LinearVelocity > 0);
        AssertNoErrors();
    }

    [Fact]
    public void IngamePopups()
    {
        StartGameplay();
        GameObject navBar = Ingame.getChildByName<GameObject>("mcNavBarIngame");

        // Each way in and out of pause is checked: btPause with btPlayPopup, the P key, the
        // nav-bar Play button, Quit answered No, and Help closed with Play.
        Do("click btPause");
        Assert.True(Master.IsPaused);
        Assert.True(Popup.activeSelf);
        Assert.True(Popup.getChildByName<GameObject>("btPlayPopup").activeSelf);
        Do("click btPlayPopup");
        Assert.False(Master.IsPaused);
        Assert.False(Popup.activeSelf);

        Do("key P");
        Assert.True(Master.IsPaused);
        Do("key P");
        Assert.False(Master.IsPaused);

        Do("click btPause");
        Click(navBar, "btPlay");
        Assert.False(Master.IsPaused);

        Click(navBar, "btQuit");
        Assert.True(Master.IsPaused);
        Assert.True(Popup.getChildByName<GameObject>("btYes").activeSelf);
        Do("click btNo");
        Assert.False(Master.IsPaused);
        Assert.False(Popup.activeSelf);

        Click(navBar, "btHelp");
        Assert.True(Master.IsPaused);
        Assert.True(Popup.getChildByName<GameObject>("tfHelp1").activeSelf);
        Do("click btPlayPopup");
        Assert.False(Master.IsPaused);

        // Quit answered Yes unloads the level to empty_scene, returns to the start page and must
        // also leave the game unpaused.
        Click(navBar, "btQuit");
        Do("click btYes");
        Wait(0.2f);
        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        Assert.Equal("empty_scene", Application.loadedLevelName);
        Assert.False(Master.IsPaused);
        Assert.True(Shown("btPlaySP"));
        AssertNoErrors();
    }

    [Fact]
    public void HudFollowsTheTrack()
    {
        StartGameplay();
        var slider = Ingame.getChildByName<GameObject>("mcProgressBar").GetComponent<Slider>();
        bool bannerSeen = false;
        // Each frame before half the track is covered, the predicate also checks that the teleport
        // banner is never shown while progress is below about 1%, and notes whether it has been
        // shown at all.
        Assert.True(Until(() =>
        {
            bannerSeen |= Canvas.mcReachTeleport.activeSelf;
            Assert.False(Gm.GetPlayerTrackPerc() < 0.0099f && Canvas.mcReachTeleport.activeSelf);
            return Gm.GetPlayerTrackPerc() >= 0.5f;
        }, 60));
        Assert.True(bannerSeen);
        // The progress slider may lag the player's track progress by up to 0.011, but must never
        // get ahead of it.
        Assert.InRange(slider.value, Gm.GetPlayerTrackPerc() - 0.011f, Gm.GetPlayerTrackPerc());
        Assert.False(Player.GetComponent<PlayerAnimations>().IsFinished);

        // At 95% of the track the player is expected to be finished one frame later, with a
        // Finished game-over type and the hero bar faded to at most 0.6 alpha within half a
        // second.
        Assert.True(Until(() => Gm.GetPlayerTrackPerc() >= 0.95f, 60));
        Frame();
        Assert.True(Player.GetComponent<PlayerAnimations>().IsFinished);
        Assert.Equal(ZG_GameManager.GameOverTypes.Finished, Gm.GameOverType);
        Wait(0.5f);
        Assert.InRange(Ingame.getChildByName<GameObject>("mcBarHero").alpha(), 0f, 0.6f);
        AssertNoErrors();
    }

    [Fact]
    public void HudMessages()
    {
        StartGameplay();
        // Killing a big enemy through EnemyKilled must update the score label to match Gm.Score.
        Gm.SendMessage("EnemyKilled", new Enemy.EnemyDatas(EnemyManager.EnemyClasses.big, Vector3.zero));
        Assert.Equal(Gm.Score.ToString(), Label(Ingame.getChildByName<GameObject>("mcScore"), "tfScore").text);
        var hero = Ingame.getChildByName<GameObject>("mcBarHero").GetComponent<Slider>();
        // A health of 0.4 shows on the hero slider and is expected to set the low-health
        // achievement flag.
        LevelRoot.Instance.BroadcastMessage("OnHealthChanged", 0.4f);
        Assert.Equal(0.4f, hero.value, 3);
        Assert.True(Gm.Achievements.PlayerHealthLow);
        LevelRoot.Instance.BroadcastMessage("OnEmptyHealth");
        Assert.Equal(0f, hero.value);
        LevelRoot.Instance.BroadcastMessage("OnMaxHealth");
        Assert.Equal(1f, hero.value);

        // Switching to Bomb shows the ammo bar; collecting a bomb sets the private banner timer to
        // 20 and dropping one sets it to 1.
        LevelRoot.Instance.BroadcastMessage("OnWeaponChanged", WeaponsManager.WeaponType.Bomb);
        Assert.True(Get<GameObject>(Ui, "mcAmmoBar").activeSelf);
        LevelRoot.Instance.BroadcastMessage("OnBombCollected");
        Assert.Equal(20f, Get<float>(Ui, "mcBombFlyierTimer"));
        LevelRoot.Instance.BroadcastMessage("OnBombDropped");
        Assert.Equal(1f, Get<float>(Ui, "mcBombFlyierTimer"));

        GameObject check = Ingame.getChildByName<GameObject>("mcSideMission").getChildByName<GameObject>("mcCheck");
        AudioSource mission = Get<AudioSource>(IngameSounds, "missionSource");
        // A failed no-fire mission shows mcFailed and plays the failed sound; completing an
        // achievement afterwards swaps in mcDone and the completed sound.
        LevelRoot.Instance.BroadcastMessage("OnAchievementNoFire", false);
        Assert.True(check.getChildByName<GameObject>("mcFailed").activeSelf);
        Assert.False(check.getChildByName<GameObject>("mcDone").activeSelf);
        Assert.Same(IngameSounds.sideMissionFailed, mission.clip);
        Assert.True(mission.isPlaying);

        Ui.SendMessage("AchievementCompleted", default(ZG_Achievements.AchievementType));
        Assert.True(check.getChildByName<GameObject>("mcDone").activeSelf);
        Assert.False(check.getChildByName<GameObject>("mcFailed").activeSelf);
        Assert.Same(IngameSounds.sideMissionCompleted, mission.clip);
        // After pausing and resuming, the point animation's rotator must be enabled again.
        Ui.SendMessage("OnPause");
        Ui.SendMessage("OnResume");
        Assert.True(check.getChildByName<GameObject>("mcPointAnim").GetComponent<RoateAroundZ>().enabled);
        AssertNoErrors();
    }

    /// <summary>Runs frames until the interface leaves the level for a reward screen.</summary>
    static void PlayToTheEnd()
    {
        // Allows up to 120 seconds of play for the run to reach the reward page.
        Assert.True(Until(() => Ui.State == ZG_Interface.RewardPage, 120));
    }

    [Fact]
    public void LevelEndRewardAndNextLevel()
    {
        StartGameplay();
        PlayToTheEnd();

        Assert.Equal("empty_scene", Application.loadedLevelName);
        GameObject data = Find("mcRewData");
        // Reads a reward label under mcRewData as an integer.
        int Value(string name) => int.Parse(Label(data, name).text);
        int total = int.Parse(Find("mcRewAnim").getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScore").text);
        // The total shown must equal the sum of the current, energy, accuracy and side-mission
        // scores; full energy is worth 1000.
        Assert.Equal(Value("tfCurrentScore") + Value("tfEnergyScore") + Value("tfAccuracyScore") + Value("tfSideMissionScore"), total);
        Assert.Equal("100%", Label(data, "tfEnergyValue").text);
        Assert.Equal(1000, Value("tfEnergyScore"));
        // The total is saved as the new total score, the saved level becomes 1, and Gm.Score takes
        // the same total.
        Assert.Equal(total, PlayerPrefs.GetInt("ts", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("cl", -1));
        Assert.Equal(total, Gm.Score);
        Assert.True(Find("done_failed").activeSelf);
        Assert.False(Find("done_ok").activeSelf);

        // Space on the reward page loads level_2 with the hero bar fully visible again.
        Do("key Space");
        Wait(0.2f);
        Assert.Equal("level_2", Application.loadedLevelName);
        Assert.Equal(ZG_Interface.IngamePage, Ui.State);
        Assert.Equal(1f, Ingame.getChildByName<GameObject>("mcBarHero").alpha());
        AssertNoErrors();
    }

    [Fact]
    public void PauseDuringTheEndJingleHoldsTheReward()
    {
        StartGameplay();
        Assert.True(Until(() => Gm.GameState == ZG_GameManager.GameStates.gameOver, 120));
        // Pausing once the game is over holds the game on the ingame page with the resume button
        // shown, even after 6 seconds.
        Do("key P");
        Wait(6f);
        Assert.Equal(ZG_Interface.IngamePage, Ui.State);
        Assert.True(Shown("btPlayPopup"));

        // Unpausing lets the reward page come up; the next level must then load unpaused and
        // waiting at btStartGame.
        Do("key P");
        PlayToTheEnd();
        Do("key Space");
        Wait(0.2f);
        Assert.Equal("level_2", Application.loadedLevelName);
        Assert.False(Master.IsPaused);
        Assert.True(Shown("btStartGame"));
        AssertNoErrors();
    }

    [Fact]
    public void LastLevelLeadsToFinalReward()
    {
        // A saved level of 6 continues into level_7, and finishing it leads through
        // btRewardContinue to the final reward page, which clears both saved values.
        PlayerPrefs.SetInt("cl", 6);
        PlayerPrefs.SetInt("ts", 5000);
        Launch();
        Do("click btContinueSP");
        Wait(0.2f);
        Assert.Equal("level_7", Application.loadedLevelName);
        Do("click btStartGame");
        PlayToTheEnd();

        Do("click btRewardContinue");
        Assert.Equal(ZG_Interface.FinalRewardPage, Ui.State);
        Assert.Equal(0, PlayerPrefs.GetInt("cl", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("ts", -1));
        Frame();
        // For about 3 seconds btPlayAgain stays hidden and Space does nothing; after that, Space
        // returns to the start page with no Continue button.
        Assert.False(Shown("btPlayAgain"));
        Do("key Space");
        Assert.Equal(ZG_Interface.FinalRewardPage, Ui.State);

        Wait(3.1f);
        Assert.True(Shown("btPlayAgain"));
        Do("key Space");
        Wait(0.2f);
        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        Assert.False(Shown("btContinueSP"));
        AssertNoErrors();
    }

    [Fact]
    public void MenuFromTheLastRewardLeavesNoLevelToContinue()
    {
        PlayerPrefs.SetInt("cl", 6);
        Launch();
        Do("click btContinueSP");
        Wait(0.2f);
        Do("click btStartGame");
        // Keypad7 jumps straight to the reward page; going to the menu from there after level_7
        // must leave the saved level at 0.
        Do("key Keypad7");
        Click(Canvas.mcOffgame, "btMenu");
        Wait(0.2f);
        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        Assert.Equal(0, PlayerPrefs.GetInt("cl", -1));
        Assert.False(Shown("btContinueSP"));
        AssertNoErrors();
    }

    [Fact]
    public void GameOverAndTryAgain()
    {
        PlayerPrefs.SetInt("cl", 1);
        PlayerPrefs.SetInt("ts", 800);
        Launch();
        Do("click btContinueSP");
        Wait(0.2f);
        Do("click btStartGame");
        // Reuses the gameplay spawner; killing the enemy raises the run score above the 800 loaded
        // from the save.
        Enemy enemy = GameplayTests.Spawn(EnemyManager.EnemyClasses.small);
        enemy.SendMessage("OnNotifyHit", 100f);
        int runScore = Gm.Score;
        Assert.True(runScore > 800);

        LevelRoot.Instance.BroadcastMessage("OnDead");
        // Until is called here without a time limit.
        Assert.True(Until(() => Ui.State == ZG_Interface.NegRewardPage));
        // The game-over screen shows the run's score, but Gm.Score and the saved total go back to
        // 800, the value from before the run.
        Assert.Equal(runScore.ToString(), Find("mcRewNegAnim").getChildByName<GameObject>("mcTotalScore").getChildByName<Text>("tfTotalScore").text);
        Assert.Equal(800, Gm.Score);
        Assert.Equal(800, PlayerPrefs.GetInt("ts", -1));

        // Try Again reloads the same level, level_2, because the saved level is still 1.
        Do("click btTryAgain");
        Wait(0.2f);
        Assert.Equal("level_2", Application.loadedLevelName);
        Assert.Equal(ZG_Interface.IngamePage, Ui.State);
        AssertNoErrors();
    }

    /// <summary>
    /// Each keypad key is expected to move the interface to the given state number; the other tests
    /// show that 2 is the reward page.
    /// </summary>
    [Theory]
    [InlineData("Keypad7", 2)]
    [InlineData("Keypad8", 3)]
    [InlineData("Keypad9", 4)]
    public void CheatKeysOpenScreens(string key, int state)
    {
        StartGameplay();
        Do("key " + key);
        Assert.Equal(state, Ui.State);
        AssertNoErrors();
    }

    [Fact]
    public void OffgameHelpAndMenu()
    {
        StartGameplay();
        Do("key Keypad7");
        Assert.Equal(ZG_Interface.RewardPage, Ui.State);

        // Help on the offgame panel opens the offgame help panel, and Back closes it.
        Click(Canvas.mcOffgame, "btHelp");
        Assert.True(Canvas.mcOffgameHelp.activeSelf);
        Do("click btBack");
        Assert.False(Canvas.mcOffgameHelp.activeSelf);

        Click(Canvas.mcOffgame, "btMenu");
        Wait(0.2f);
        Assert.Equal(ZG_Interface.StartPage, Ui.State);
        Assert.Equal("empty_scene", Application.loadedLevelName);
        AssertNoErrors();
    }

    [Fact]
    public void ProgressKeptBetweenRuns()
    {
        // This test uses the persistent data object without launching, checking what a fresh
        // instance reads from a copy of the saved file.
        var first = new ZG_Interface.PlayerPersistentData();
        // 900 is set before Reset and 300 after it; the next run should read 300 as the total
        // while the 900 survives as "bs".
        first.SetTotalScore(900);
        first.Reset();
        first.SetTotalScore(300);
        Assert.False(first.NextLevel());
        first.Save();

        // The next run reads the saved file afresh.
        string saved = PlayerPrefs.FilePath + ".next";
        // The copy is made after Save, and pointing PlayerPrefs at the copy makes the new instance
        // load from disk instead of reusing values in memory.
        System.IO.File.Copy(PlayerPrefs.FilePath, saved, true);
        PlayerPrefs.FilePath = saved;
        var next = new ZG_Interface.PlayerPersistentData();
        Assert.Equal(1, next.GetCurrentLevel());
        Assert.Equal(300, next.GetTotalScore());
        next.Save();
        Assert.Equal(900, PlayerPrefs.GetInt("bs", -1));
    }

    [Fact]
    public void OnScreenLeftRight()
    {
        ToLevel1();
        Do("click btPlayTutorial");
        var kinematics = Player.GetComponent<PlayerKinematics>();
        // Reads the private lane index from the kinematics component, with 0 as the middle lane.
        int Lane() => Get<int>(kinematics, "lane");
        // Before btStartGame, the left arrow must not change lanes.
        Do("click leftArrow");
        Assert.Equal(0, Lane());

        Do("click btStartGame");
        Do("click leftArrow");
        Assert.Equal(-1, Lane());
        Assert.True(kinematics.TurnLeft);
        Assert.Equal(PlayerAnimations.AnimState.Turn, Player.GetComponent<PlayerAnimations>().FSMState);

        // A press and release of the on-screen right button moves one lane, and the same for left.
        Do("press btRight");
        Do("release btRight");
        Assert.Equal(0, Lane());
        Assert.False(kinematics.TurnLeft);
        Do("press btLeft");
        Do("release btLeft");
        Assert.Equal(-1, Lane());

        // Two right swipes in a row move only one lane; after a 0.5-second wait, another swipe
        // moves again.
        Do("swipe right");
        Do("swipe right");
        Assert.Equal(0, Lane());
        Wait(0.5f);
        Do("swipe right");
        Assert.Equal(1, Lane());

        // Input given while paused, including a press on btLeft released after unpausing, must not
        // move the player out of lane 1.
        Do("key P");
        Do("press btLeft");
        Do("click leftArrow");
        Do("key P");
        Do("release btLeft");
        Frame();
        Assert.Equal(1, Lane());
        AssertNoErrors();
    }
}

/*
 * Xunit tests that drive the running game through the GameTest base helpers and check the rules
 * the screens and gameplay depend on. They cover the popup stack and pause, level advance, routing
 * after each game-over type, the enemy pool, enemy braking and arrival, enemy fire while the
 * player is dead, state machine re-entry, child lookup and button actions, the crosshair bounds
 * and the damage flash timing. Each test sets up its own state, and most of the scene-driven ones
 * finish with AssertNoErrors.
 */
using System.Collections.Generic;
using System.Linq;
using DALTETEC.Core.FSM;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the screens and gameplay rest on.</summary>
public class RulesTests : GameTest
{
    [Fact]
    public void PopupStackPausesOnceAndKeepsTheTutorial()
    {
        ToLevel1();
        // The private popups list is read by name once, so the later asserts on this same
        // reference see every push and pop.
        var popups = Get<LinkedList<string>>(Ui, "popups");
        GameObject popup = NewGameUI.Instance.mcIngame.getChildByName<GameObject>("mcPopupIngame");
        Assert.Equal(new[] { "tutorial" }, popups);
        Assert.False(Master.IsPaused);

        // Pausing comes from the P key, not from a popup. Popups then stack in push order, with
        // the last one on top.
        Do("key P");
        Assert.True(Master.IsPaused);
        Ui.ShowPopup("quit");
        Ui.ShowPopup("paused");
        Assert.Equal(new[] { "tutorial", "quit", "paused" }, popups);

        // RemovePopup pops only the top name. The quit popup beneath it, with its btYes button,
        // stays visible.
        Assert.Equal("paused", Ui.RemovePopup());
        Assert.True(popup.activeSelf);
        Assert.True(popup.getChildByName<GameObject>("btYes").activeSelf);
        Assert.Equal(new[] { "tutorial", "quit" }, popups);

        // Play unwinds the stack down to the tutorial and unpauses, so the tutorial survives while
        // the quit popup closes.
        Click(NewGameUI.Instance.mcIngame.getChildByName<GameObject>("mcNavBarIngame"), "btPlay");
        Assert.Equal(new[] { "tutorial" }, popups);
        Assert.False(Master.IsPaused);
        Assert.False(popup.activeSelf);
        Assert.True(Shown("mcPopupTutorial"));

        // Closing the last popup leaves the game unpaused. Popping an empty stack returns null,
        // and the game returns to hidden cursor and visible crosshair.
        Assert.Equal("tutorial", Ui.RemovePopup());
        Assert.False(Master.IsPaused);
        Assert.Null(Ui.RemovePopup());
        Assert.False(Screen.showCursor);
        Assert.True(NewGameUI.Instance.mcCrosshair.activeSelf);
        AssertNoErrors();
    }

    [Fact]
    public void NextLevelReportsTheLastLevel()
    {
        // Starting from stored level 5, the first NextLevel moves to 6 and returns false. The next
        // call wraps to 0 and returns true, which reports that 6 was the last level.
        PlayerPrefs.SetInt("cl", 5);
        var data = new ZG_Interface.PlayerPersistentData();
        Assert.False(data.NextLevel());
        Assert.Equal(6, data.GetCurrentLevel());
        Assert.True(data.NextLevel());
        Assert.Equal(0, data.GetCurrentLevel());
    }

    [Theory]
    [InlineData("OnFinished", 2)]
    [InlineData("OnTimeout", 3)]
    [InlineData("OnDead", 3)]
    public void GoToRewardByGameOverType(string ending, int page)
    {
        // The game stays on the ingame page at first. Within ten units of Until it reaches the
        // reward page and empty_scene is loaded: page 2 for a finish, page 3 for a timeout or
        // death.
        StartGameplay();
        LevelRoot.Instance.BroadcastMessage(ending);
        Assert.Equal(ZG_Interface.IngamePage, Ui.State);
        Assert.True(Until(() => Ui.State == page, 10));
        Assert.Equal("empty_scene", Application.loadedLevelName);
        AssertNoErrors();
    }

    [Fact]
    public void EnemyPoolPicksByTagAndIsEmptyAfterwards()
    {
        ToLevel1();
        // The pool holds one enemy per class. A second kamikaze request returns null, and after
        // all five are active a small request also fails.
        Enemy kamikaze = GameplayTests.Spawn(EnemyManager.EnemyClasses.kamikaze);
        Assert.Equal("Enemy_Kamikaze", kamikaze.tag);
        Assert.Null(GameplayTests.Spawn(EnemyManager.EnemyClasses.kamikaze));
        foreach (var c in new[] { EnemyManager.EnemyClasses.turret, EnemyManager.EnemyClasses.big, EnemyManager.EnemyClasses.small, EnemyManager.EnemyClasses.medium })
        {
            Enemy enemy = GameplayTests.Spawn(c);
            Assert.Equal(c, enemy.MyEnemyClass);
            // The expected tag capitalises the class name, so turret maps to Enemy_Turret.
            Assert.Equal("Enemy_" + char.ToUpper(c.ToString()[0]) + c.ToString().Substring(1), enemy.tag);
            Assert.True(enemy.gameObject.activeSelf);
        }
        Assert.Equal(5, GameplayTests.Manager.ActiveEnemies.Count);
        Assert.Null(GameplayTests.Spawn(EnemyManager.EnemyClasses.small));
    }

    [Fact]
    public void EnemyBrakesToTheWaypointAndArrivesOnce()
    {
        ToLevel1();
        Do("click btPlayTutorial");
        // The enemy moves 40 units along z at speed 16. Steps are per-frame distances, so at 60
        // frames per second step 5 should be 16/60, about 0.267.
        Transform waypoint = GameplayTests.Point(5, 0, 60);
        Enemy enemy = GameplayTests.Manager.OnSpawnEnemy(EnemyManager.EnemyClasses.small, GameplayTests.Point(5, 0, 100),
            new[] { waypoint }, 16f, 0f, 1f, null);
        Animation anim = enemy.GetComponent<Animation>();
        var steps = new List<float>();
        float z = enemy.transform.position.z;
        Assert.True(Until(() =>
        {
            steps.Add(z - enemy.transform.position.z);
            z = enemy.transform.position.z;
            return anim.IsPlaying("Arrive");
        }, 4));
        // Steps that fall nearly to zero before Arrive plays, over a 2.9 to 3.4 second trip, show
        // that the enemy brakes instead of stopping dead.
        Assert.InRange(steps.Count / 60f, 2.9f, 3.4f);
        Assert.Equal(16f / 60f, steps[5], 3);
        Assert.True(steps[steps.Count - 2] < 0.05f);
        Assert.True((enemy.transform.position - waypoint.position).magnitude < 0.25f);

        // Once stopped, Arrive must not start again and the enemy must stay within 0.25 of the
        // waypoint.
        anim.Stop();
        Wait(1);
        Assert.False(anim.IsPlaying("Arrive"));
        Assert.True((enemy.transform.position - waypoint.position).magnitude < 0.25f);
        AssertNoErrors();
    }

    [Fact]
    public void EnemyHoldsFireWhileThePlayerIsDead()
    {
        ToLevel1();
        Do("click btPlayTutorial");
        Enemy enemy = GameplayTests.Spawn(EnemyManager.EnemyClasses.turret, delay: 0.2f);
        var probe = enemy.gameObject.AddComponent<Probe>();
        // The player dies before the turret's 0.2 second delay ends, so the probe must receive
        // nothing and EnemyCanShoot must be off.
        Player.SendMessage("OnDead");
        Wait(0.5f);
        Assert.Empty(probe.Got);
        Assert.False(GameplayTests.Manager.EnemyCanShoot);
    }

    [Fact]
    public void StateMachineReentersTheSameState()
    {
        var log = new List<string>();
        var fsm = new FSMObject();
        foreach (int s in new[] { 1, 2 })
            fsm.AddState(s, (o, t) => log.Add("enter" + s), (o, t) => log.Add("exec" + s), (o, t) => log.Add("exit" + s));
        // Update with no state set logs nothing. Setting state 1 again exits and re-enters it, and
        // the switch to 2 runs exit1 then enter2 with no exec in between.
        fsm.Update();
        fsm.State = 1;
        fsm.Update();
        fsm.State = 1;
        fsm.State = 2;
        Assert.Equal(new[] { "enter1", "exec1", "exit1", "enter1", "exit1", "enter2" }, log);
        Assert.Equal(2, fsm.State);
    }

    [Fact]
    public void GetChildByNameSearchesDirectChildrenOnly()
    {
        var root = new GameObject("root");
        GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            go.transform.parent = parent.transform;
            return go;
        }
        GameObject first = Child("a", root);
        Button button = first.AddComponent<Button>();
        Child("a", root).AddComponent<Text>();
        GameObject b = Child("b", root);
        b.AddComponent<Camera>();
        Child("c", b);

        // Only direct children are searched. With a component type, only the first child with that
        // name is checked, so the Text on the second a is not found.
        Assert.Same(first, root.getChildByName<GameObject>("a"));
        Assert.Same(button, root.getChildByName<Button>("a"));
        Assert.Null(root.getChildByName<Text>("a"));
        Assert.Null(root.getChildByName<Camera>("b"));
        Assert.Null(root.getChildByName<GameObject>("c"));
        Assert.Null(root.getChildByName<GameObject>("missing"));

        // SetAction replaces the earlier listener instead of adding one, so a click gives 10
        // rather than 11.
        int clicks = 0;
        button.SetAction(() => clicks += 1);
        button.SetAction(() => clicks += 10);
        button.onClick.Invoke();
        Assert.Equal(10, clicks);
        Assert.Equal(1f, b.alpha());
    }

    [Theory]
    [InlineData(128f, 180f, true)]
    [InlineData(1152f, 720f, true)]
    [InlineData(127.9f, 400f, false)]
    [InlineData(1152.1f, 400f, false)]
    [InlineData(640f, 179.9f, false)]
    public void CrosshairTargetArea(float x, float y, bool inside)
    {
        // Both bounds are inclusive: x from 128 to 1152 and y from 180 upward, so 127.9 and 179.9
        // fall outside.
        Assert.Equal(inside, CorssHair.IsInTargetArea(x, y));
    }

    [Fact]
    public void DamageFlashTurnsRedAfterItsDelayThenWhite()
    {
        ToLevel1();
        Do("click btPlayTutorial");
        Enemy enemy = GameplayTests.Spawn(EnemyManager.EnemyClasses.big);
        // The single flashing material must be the renderer's first material instance, or the
        // colour checks would read an unused copy.
        Material material = Get<List<Material>>(enemy.GetComponent<EnemyDamageFx>(), "flashingMaterials").Single();
        Assert.Same(material, enemy.GetComponentInChildren<MeshRenderer>().materials[0]);
        bool Red() => material.color == Color.red;

        enemy.SendMessage("OnNotifyHit", 1f);
        Wait(0.2f);
        Assert.False(Red());
        Wait(0.1f);
        Assert.True(Red());
        // A second hit while the flash is red keeps it red. About a quarter second later the
        // colour is back to white.
        enemy.SendMessage("OnNotifyHit", 1f);
        Wait(0.15f);
        Assert.True(Red());
        Wait(0.1f);
        Assert.Equal(Color.white, material.color);

        enemy.SendMessage("OnNotifyHit", 1f);
        Wait(0.1f);
        Assert.False(Red());
        Wait(0.1f);
        Assert.True(Red());
        AssertNoErrors();
    }
}

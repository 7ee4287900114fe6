/*
 * Exercises enemies, bullets, weapons, aim, animations, sounds and level props by driving the game
 * through shared GameTest helpers and then asserting on component state. Each test first brings
 * the game to a known point (launch, level 1 standing, or cruising after gameplay has started),
 * then sends Unity messages or input commands and advances frames or time. Probe is attached to
 * game objects to catch messages the game sends, recording each one's name and the time it arrived
 * so tests can check order and timing. Spawn puts enemies in front of the player the same way for
 * every test, so positions and distances stay predictable.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Records the messages that the rest of the game would receive.</summary>
public class Probe : MonoBehaviour
{
    /// <summary>
    /// Names of the messages received, in arrival order; Times holds the arrival time for the same
    /// index.
    /// </summary>
    public List<string> Got = new List<string>();
    public List<float> Times = new List<float>();

    /// <summary>
    /// Got and Times are always appended together, so Times[i] is the arrival time of Got[i].
    /// </summary>
    void Note(string message)
    {
        Got.Add(message);
        Times.Add(Time.time);
    }

    /// <summary>
    /// Each handler records a fixed name and ignores its argument, except PlayPlayerSound, which
    /// records the sound type's enum name (for example "PassBy" in LevelProps).
    /// </summary>
    void StartShooting() => Note("StartShooting");
    void OnEnemyAlive(EnemyManager.EnemyClasses c) => Note("OnEnemyAlive");
    void OnBombDropped() => Note("OnBombDropped");
    void PlayEnemyKamikaze() => Note("PlayEnemyKamikaze");
    void PlayPlayerSound(PlayerSounds.PlayerSoundType type) => Note(type.ToString());
}

/// <summary>Enemies, bullets, weapons, aim, animations, sounds and props.</summary>
public class GameplayTests : GameTest
{
    /// <summary>
    /// Shorthand for the enemy class that several tests spawn.
    /// </summary>
    static readonly EnemyManager.EnemyClasses Small = EnemyManager.EnemyClasses.small;

    /// <summary>
    /// Looked up again on every access, so it always returns the manager of whatever scene is
    /// currently loaded.
    /// </summary>
    internal static EnemyManager Manager => GameObject.FindGameObjectWithTag("EnemyManager").GetComponent<EnemyManager>();

    /// <summary>A point placed relative to the player, as a spawner holds them.</summary>
    internal static Transform Point(float x, float y, float z)
    {
        // For example, Point(0, 3, -5) lands 3 above and 5 behind the player's current position;
        // the object is created at the origin and then moved.
        var go = new GameObject("Point");
        go.transform.position = Player.transform.position + new Vector3(x, y, z);
        return go.transform;
    }

    /// <summary>Spawns as the level's spawners do: from 150 ahead of the player to a waypoint 100 ahead.</summary>
    internal static Enemy Spawn(EnemyManager.EnemyClasses c, float lifetime = 0f, float delay = 1f, float x = 5f, float z = 100f) =>
        Manager.OnSpawnEnemy(c, Point(x + 10, 5, z + 50), new[] { Point(x, 0, z) }, 40f, lifetime, delay, null);

    /// <summary>Level 1 ingame with the tutorial closed: the player stands at the start.</summary>
    static void Standing()
    {
        // Closing the tutorial with btPlayTutorial leaves the player standing still, because
        // btStartGame has not been clicked yet.
        ToLevel1();
        Do("click btPlayTutorial");
    }

    static void Cruising()
    {
        // The 3-second wait lets the player get moving before the test starts spawning or firing
        // anything.
        StartGameplay();
        Wait(3);
    }

    /// <summary>
    /// Follows a small enemy from spawn to arrival, shooting, drifting and leaving, while a medium
    /// enemy is killed on spawn so the final accuracy covers one kill and one escape.
    /// </summary>
    [Fact]
    public void EnemyPoolLifecycle()
    {
        Cruising();
        // Added before either spawn so it can count OnEnemyAlive messages from both enemies; the
        // final check expects exactly one.
        var levelProbe = LevelRoot.Instance.gameObject.AddComponent<Probe>();
        // A hit of 100 energy is enough to kill a medium enemy (EnemyHitAndDeath puts its
        // threshold at 30), so only the small enemy remains to be followed.
        Spawn(EnemyManager.EnemyClasses.medium).SendMessage("OnNotifyHit", 100f);
        Enemy enemy = Spawn(Small, lifetime: 1f, delay: 0.3f);
        var probe = enemy.gameObject.AddComponent<Probe>();
        Animation anim = enemy.GetComponent<Animation>();
        Assert.Contains(enemy, Manager.ActiveEnemies);
        Assert.True(enemy.ImAlive);
        // Right after spawning the enemy is still travelling toward its waypoint, so Arrive has
        // not started yet.
        Assert.False(anim.IsPlaying("Arrive"));

        Assert.True(Until(() => anim.IsPlaying("Arrive"), 3));
        float arrived = Time.time;
        float x = enemy.transform.position.x;
        Assert.True(Until(() => probe.Got.Contains("StartShooting"), 1));
        // With delay 0.3, StartShooting is expected 0.29 to 0.4 seconds after Arrive starts;
        // Times[0] is valid because StartShooting is the first message this probe can receive.
        Assert.InRange(probe.Times[0] - arrived, 0.29f, 0.4f);
        Wait(1.2f);
        // During the 1.2 seconds after the first shot the enemy should drift more than one unit
        // along +x.
        Assert.True(enemy.transform.position.x > x + 1);

        // With lifetime 1 the enemy leaves by itself; the test expects it to end up deactivated at
        // or behind the player, removed from the active list and reparented under the manager for
        // reuse.
        Assert.True(Until(() => !enemy.gameObject.activeSelf, 5));
        Assert.True(enemy.transform.position.z < Player.transform.position.z + 1);
        Assert.DoesNotContain(enemy, Manager.ActiveEnemies);
        Assert.Same(Manager.transform, enemy.transform.parent);
        Assert.Single(levelProbe.Got, "OnEnemyAlive");
        // One kill (the medium enemy) and one escape (this enemy) are expected to give an accuracy
        // of 50.
        Assert.Equal(50, Gm.Accuracy);
        AssertNoErrors();
    }

    /// <summary>
    /// The energy for each class is the smallest hit that kills it: energy - 1 leaves the enemy
    /// alive with the score unchanged, and one more point kills it.
    /// </summary>
    [Theory]
    [InlineData(EnemyManager.EnemyClasses.small, 25f)]
    [InlineData(EnemyManager.EnemyClasses.medium, 30f)]
    [InlineData(EnemyManager.EnemyClasses.big, 35f)]
    public void EnemyHitAndDeath(EnemyManager.EnemyClasses enemyClass, float energy)
    {
        Standing();
        Enemy enemy = Spawn(enemyClass);
        // One frame lets the new enemy settle before the score is read.
        Frame();
        int score = Gm.Score;
        enemy.SendMessage("OnNotifyHit", energy - 1);
        Assert.True(enemy.ImAlive);
        Assert.Equal(score, Gm.Score);

        // The enemy's position at the moment of death is where the explosion sound and particle
        // effect are expected to appear.
        Vector3 at = enemy.transform.position;
        enemy.SendMessage("OnNotifyHit", 1f);
        Assert.False(enemy.ImAlive);
        Assert.False(enemy.gameObject.activeSelf);
        Assert.DoesNotContain(enemy, Manager.ActiveEnemies);
        Assert.True(Gm.Score > score);
        Assert.Equal(100, Gm.Accuracy);
        // At least one effect source is expected to be playing at the enemy's exact position.
        Assert.Contains(Get<AudioSource[]>(IngameSounds, "effectSources"), s => s.isPlaying && s.transform.position == at);
        Assert.Equal(at, EffectsManager.Instance.enemyExplosion.transform.position);
        Assert.True(EffectsManager.Instance.enemyExplosion.GetComponent<ParticleSystem>().isPlaying);

        // The camera's offset from the player is sampled over 10 frames; if it varies, the camera
        // is shaking, and half a second later it should be back at the FollowCharacter offset.
        Transform cam = Camera.main.transform;
        var offsets = new List<Vector3>();
        for (int i = 0; i < 10; i++)
        {
            Frame();
            offsets.Add(cam.position - Player.transform.position);
        }
        Assert.True(offsets.Distinct().Count() > 1);
        Wait(0.5f);
        Assert.Equal(cam.GetComponent<FollowCharacter>().offset, cam.position - Player.transform.position);
        AssertNoErrors();
    }

    /// <summary>
    /// The kamikaze starts further out (spawn at z 190, waypoint at z 140, both relative to the
    /// player); the turret starts further still and is expected to stay put.
    /// </summary>
    [Fact]
    public void KamikazeAndTurret()
    {
        Cruising();
        Enemy kamikaze = Spawn(EnemyManager.EnemyClasses.kamikaze, z: 140f);
        var probe = kamikaze.gameObject.AddComponent<Probe>();
        Animation anim = kamikaze.GetComponent<Animation>();
        Assert.True(Until(() => anim.IsPlaying("Arrive"), 3));
        float z = kamikaze.transform.position.z;
        Wait(0.2f);
        // The Arrive clip is expected to play at 2 to 4 times normal speed, while the enemy moves
        // less than half a unit along z in the first 0.2 seconds.
        Assert.InRange(anim["Arrive"].speed, 2f, 4f);
        Assert.True(System.Math.Abs(kamikaze.transform.position.z - z) < 0.5f);
        Assert.Contains(Get<AudioSource[]>(IngameSounds, "gameSoundsSources"), s => s.isPlaying && s.clip == IngameSounds.kamikazePass);
        Wait(0.4f);
        // After another 0.4 seconds the kamikaze should have moved more than one unit back toward
        // the player.
        Assert.True(kamikaze.transform.position.z < z - 1);

        var ticks = probe.Times;
        Assert.True(ticks.Count >= 3);
        // The gap between the second and third messages must be shorter than the gap between the
        // first and second, so the messages arrive faster over time.
        Assert.True(ticks[2] - ticks[1] < ticks[1] - ticks[0]);
        Assert.True(kamikaze.GetComponent<EnemySounds>().kamikazeSource.isPlaying);

        Enemy turret = Spawn(EnemyManager.EnemyClasses.turret, delay: 0.5f, z: 200f);
        var turretProbe = turret.gameObject.AddComponent<Probe>();
        Vector3 placed = turret.transform.position;
        float spawned = Time.time;
        Assert.True(Until(() => turretProbe.Got.Contains("StartShooting"), 1));
        // With delay 0.5, the turret is expected to send StartShooting 0.45 to 0.6 seconds after
        // spawning, without moving from where it was placed.
        Assert.InRange(Time.time - spawned, 0.45f, 0.6f);
        Assert.Equal(placed, turret.transform.position);
        AssertNoErrors();
    }

    [Fact]
    public void EnemyBulletReleased()
    {
        // Uses two pooled bullets from the BulletManager: one is released by flying past the
        // player, the other by OnPlayerHit.
        Cruising();
        Transform pool = BulletManager.Instance.transform;
        EnemyBullet[] bullets = pool.GetComponentsInChildren<EnemyBullet>();
        Transform bullet = bullets[0].transform;
        bullet.position = Player.transform.position + new Vector3(0, 1, 20);
        // Faces the bullet toward -z, so it flies back toward the player.
        bullet.rotation = Quaternion.LookRotation(-Vector3.forward);
        bullet.SendMessage("LaunchWithSpeed", 30f);
        float z = bullet.position.z;
        Frame();
        // At speed 30, one frame moves the bullet 0.5 units, which matches a 1/60-second frame (30
        // × 1/60 = 0.5), to three decimal places.
        Assert.Equal(z - 0.5f, bullet.position.z, 3);

        float ahead = 20f;
        // The assignment inside the predicate stores the bullet's latest distance ahead of the
        // player, so ahead holds the last value seen before the bullet went back to the pool; the
        // 1000 bound only guards against a bullet that flies off.
        Assert.True(Until(() => bullet.position == pool.position || (ahead = bullet.position.z - Player.transform.position.z) > 1000, 2));
        // The bullet is expected to be released 2 to 3 units behind the player.
        Assert.InRange(ahead, -3f, -2f);
        Assert.Same(pool, bullet.parent);
        Frame();
        Assert.Equal(pool.position, bullet.position);

        Transform second = bullets[1].transform;
        second.position = Player.transform.position + new Vector3(0, 1, 20);
        second.SendMessage("LaunchWithSpeed", 30f);
        Frame();
        // A bullet that hits the player should go straight back to the pool position by the next
        // frame.
        second.SendMessage("OnPlayerHit");
        Frame();
        Assert.Equal(pool.position, second.position);
        AssertNoErrors();
    }

    [Fact]
    public void WeaponsAndBomb()
    {
        // Checks the default weapon, switching to Laser, and the bomb, which only fires after a
        // bomb has been collected and fires only once.
        StartGameplay();
        var weapons = Player.GetComponent<WeaponsManager>();
        var aim = Player.GetComponent<MouseAim>();
        Assert.Equal(WeaponsManager.WeaponType.Default, weapons.CurrentWeaponType);
        Assert.False(Get<bool>(aim, "doubleRaycastAim"));
        Assert.Equal(WeaponsManager.INFINITE_AMMO_AMOUNT, weapons.CurrentWeaponAmmo);
        GameObject first = weapons.CurrentWeaponObject;
        Assert.Same(weapons.weaponAnchor, first.transform.parent);
        // The player is turned 90 degrees so the check shows that WeaponShootPoint follows the
        // weapon object's actual position rather than a fixed offset.
        Player.transform.rotation = Quaternion.Euler(0, 90, 0);
        Assert.Equal(first.transform.position, weapons.WeaponShootPoint);

        LevelRoot.Instance.BroadcastMessage("OnWeaponChanged", WeaponsManager.WeaponType.Laser);
        Assert.Equal(WeaponsManager.WeaponType.Laser, weapons.CurrentWeaponType);
        Assert.True(Get<bool>(aim, "doubleRaycastAim"));
        // Switching to Laser turns on double-raycast aiming, sets both ammo and max ammo to 35,
        // hides the previous weapon object and shows one that holds a Laser.
        Assert.Equal(35f, weapons.CurrentWeaponAmmo);
        Assert.Equal(35f, weapons.CurrentWeaponMaxAmmo);
        Assert.False(first.activeSelf);
        Assert.True(weapons.CurrentWeaponObject.activeSelf);
        Assert.NotNull(weapons.CurrentWeaponObject.GetComponentInChildren<Laser>());

        Enemy a = Spawn(Small), b = Spawn(EnemyManager.EnemyClasses.big, x: -5f);
        var probe = LevelRoot.Instance.gameObject.AddComponent<Probe>();
        // With no bomb collected yet, pressing bomb input leaves the enemy alive.
        Player.SendMessage("OnBombInputDown");
        Assert.True(a.ImAlive);
        LevelRoot.Instance.BroadcastMessage("OnBombCollected");
        // After OnBombCollected one press kills every active enemy and sends OnBombDropped once; a
        // third press must not drop a second bomb.
        Player.SendMessage("OnBombInputDown");
        Assert.False(a.ImAlive);
        Assert.False(b.ImAlive);
        Assert.Empty(Manager.ActiveEnemies);
        Assert.Single(probe.Got, "OnBombDropped");
        Player.SendMessage("OnBombInputDown");
        Assert.Single(probe.Got, "OnBombDropped");
        AssertNoErrors();
    }

    [Fact]
    public void MouseAim()
    {
        // The same AimInfo is read after each mouse move, so the test expects GetLastAim to return
        // an object that later aim updates change in place.
        Standing();
        Enemy enemy = Spawn(EnemyManager.EnemyClasses.big, x: 8f, z: 60f);
        Assert.True(Until(() => enemy.GetComponent<Animation>().IsPlaying("Arrive"), 3));
        MouseAim.AimInfo aim = Player.GetComponent<MouseAim>().GetLastAim();
        // The point 500 units along the mouse ray, which is what AimedPoint should be when nothing
        // valid is under the cursor.
        Vector3 Far() => Camera.main.ScreenPointToRay(Input.mousePosition).GetPoint(500);

        Vector3 screen = Camera.main.WorldToScreenPoint(enemy.transform.position);
        Do($"mouse {screen.x} {screen.y}");
        Assert.True(aim.IsAimingAtEnemy());
        Assert.Same(enemy.gameObject, aim.AimedObject);
        // A hit on the enemy is expected on its near side, within 1.5 units in front of its z
        // position.
        Assert.InRange(aim.AimedPoint.z, enemy.transform.position.z - 1.5f, enemy.transform.position.z);

        Do("mouse 10 10");
        Assert.False(aim.IsAimingSomething);
        Assert.False(aim.IsAimingAtEnemy());
        Assert.Equal(Far(), aim.AimedPoint);

        // A plain box collider 5 units behind the player is not an enemy, so pointing at it should
        // count as aiming at nothing and give the far point.
        Transform wall = Point(0, 3, -5);
        wall.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.2f);
        screen = Camera.main.WorldToScreenPoint(wall.position);
        Do($"mouse {screen.x} {screen.y}");
        Assert.False(aim.IsAimingSomething);
        Assert.Equal(Far(), aim.AimedPoint);
        AssertNoErrors();
    }

    [Fact]
    public void TouchTargeting()
    {
        // Three enemies are spawned: hidden far to the left (x -80), off screen; far at depth 90;
        // and near at depth 50, both on screen.
        Standing();
        MyEasyTouchManger touch = MyEasyTouchManger.Instance;
        GameObject zhunxing = Find("zhunxing");
        List<Enemy> list = Manager.ActiveEnemies;
        Assert.False(zhunxing.activeSelf);

        Enemy hidden = Spawn(EnemyManager.EnemyClasses.big, x: -80f, z: 40f);
        Enemy far = Spawn(Small, x: -6f, z: 90f);
        Enemy near = Spawn(EnemyManager.EnemyClasses.medium, x: 6f, z: 50f);
        Assert.True(Until(() => near.GetComponent<Animation>().IsPlaying("Arrive") && far.GetComponent<Animation>().IsPlaying("Arrive"), 4));
        Assert.True(near.onBecamCheck.isShowSceneIn);
        Assert.False(hidden.onBecamCheck.isShowSceneIn);
        // hidden was spawned first and so is first in the active list, which checks that targeting
        // skips enemies that are not on screen instead of taking the first entry.
        Assert.Same(hidden, list[0]);
        touch.OnEnemySpawn(this, ref list);
        Assert.True(zhunxing.activeSelf);
        Assert.True(MyEasyTouchManger.canShoot);
        Assert.Equal(near.transform.position, touch.Pos);
        Vector3 screen = Camera.main.WorldToScreenPoint(near.transform.position);
        // The zhunxing object's local position is the enemy's screen point minus (640, 360); for
        // example, a screen point of (700, 400) gives a local position of (60, 40).
        Assert.Equal(screen.x - 640f, zhunxing.transform.localPosition.x, 2);
        Assert.Equal(screen.y - 360f, zhunxing.transform.localPosition.y, 2);
        Vector3 toNear = (near.transform.position - Camera.main.transform.position).normalized;
        // The touch ray must point from the camera almost exactly at the near enemy (cosine above
        // 0.999).
        Assert.True(Vector3.Dot(touch.GetRay().direction, toNear) > 0.999f);
        Assert.Same(near, touch.GetCurEnemy());

        screen = Camera.main.WorldToScreenPoint(far.transform.position);
        Do($"mouse {screen.x} {screen.y}");
        Assert.Same(far, touch.GetCurEnemy());
        Assert.True(touch.selectEnemyNoEmpty());
        // ResetMouseAim is expected to clear the player's last aim point to zero.
        touch.ResetMouseAim();
        Assert.Equal(Vector3.zero, Player.GetComponent<MouseAim>().GetLastAim().AimedPoint);

        far.SendMessage("OnNotifyHit", 100f);
        near.SendMessage("OnNotifyHit", 100f);
        hidden.SendMessage("OnNotifyHit", 100f);
        // Once every target is dead no enemy is selected, and OnEnemySpawn then hides the zhunxing
        // object and blocks shooting.
        Assert.False(touch.selectEnemyNoEmpty());
        touch.OnEnemySpawn(this, ref list);
        Assert.False(zhunxing.activeSelf);
        Assert.False(MyEasyTouchManger.canShoot);
        AssertNoErrors();
    }

    [Fact]
    public void PlayerAnimationStates()
    {
        // Walks the player animation state machine through start, acceleration, turning, hits,
        // death, respawn and reset.
        ToLevel1();
        var animations = Player.GetComponent<PlayerAnimations>();
        Animation anim = animations.playerAnimation;
        var kinematics = Player.GetComponent<PlayerKinematics>();
        Assert.Equal(PlayerAnimations.AnimState.LoopStart, animations.FSMState);
        Assert.True(anim.IsPlaying("LoopStart"));

        Do("click btPlayTutorial");
        Do("click btStartGame");
        Assert.True(anim.IsPlaying("LoopStartToStay"));
        // Stops waiting when acceleration begins or the clip reaches 0.69; the check after it
        // shows acceleration must not start before that point, and it starts within the next two
        // frames.
        Assert.True(Until(() => Get<bool>(kinematics, "accelerating") || anim["LoopStartToStay"].normalizedTime >= 0.69f, 2));
        Assert.False(Get<bool>(kinematics, "accelerating"));
        Frame();
        Frame();
        Assert.True(Get<bool>(kinematics, "accelerating"));
        Assert.True(Player.GetComponent<PlayerSounds>().rocketStartSource.isPlaying);
        float seen = 0;
        // The comparison with zero only lets the assignment record the clip's latest normalized
        // time; the idle check ends the wait, and idle must not come before 0.85 of the clip.
        Assert.True(Until(() => animations.IsIdle() || (seen = anim["LoopStartToStay"].normalizedTime) < 0, 1));
        Assert.True(seen >= 0.85f);

        Do("click leftArrow");
        Assert.Equal(PlayerAnimations.AnimState.Turn, animations.FSMState);
        Assert.True(anim.IsPlaying("TurnLeft"));
        // A second left click during a turn keeps the turn going: it is still TurnLeft after 0.9
        // seconds and only idle after another 0.9.
        Do("click leftArrow");
        Wait(0.9f);
        Assert.Equal(PlayerAnimations.AnimState.Turn, animations.FSMState);
        Assert.True(anim.IsPlaying("TurnLeft"));
        Wait(0.9f);
        Assert.True(animations.IsIdle());

        // The hit animation depends on how the last collision is set: a left obstacle plays
        // HitLeft, and a shot from the center plays Hit1.
        kinematics.LastCollisionType = PlayerKinematics.CollisionTypes.obstacleLeft;
        Player.SendMessage("OnHit");
        Assert.True(anim.IsPlaying("HitLeft"));
        kinematics.LastCollisionType = PlayerKinematics.CollisionTypes.shot;
        kinematics.ShotDirection = PlayerKinematics.ShotDirections.center;
        Player.SendMessage("OnHit");
        Assert.True(anim.IsPlaying("Hit1"));
        Assert.True(Until(() => animations.IsIdle(), 1));

        Player.SendMessage("OnDead");
        Assert.Equal(PlayerAnimations.AnimState.Dead, animations.FSMState);
        Assert.True(anim.IsPlaying("Dead"));
        Player.SendMessage("OnRespawn");
        Assert.True(animations.IsIdle());
        // OnReset goes back to the LoopStart state that the level starts in.
        Player.SendMessage("OnReset");
        Assert.Equal(PlayerAnimations.AnimState.LoopStart, animations.FSMState);
        Assert.True(anim.IsPlaying("LoopStart"));
        AssertNoErrors();
    }

    [Fact]
    public void IngameSoundEffects()
    {
        ToLevel1();
        ZG_SoundsManager sounds = IngameSounds;
        // Reads a private AudioSource field of the sounds manager by name.
        AudioSource S(string field) => Get<AudioSource>(sounds, field);
        Assert.True(S("musicSource").isPlaying);
        Assert.Same(sounds.ingameMusic, S("musicSource").clip);

        sounds.SendMessage("OnBonusHit", Bonus.BonusTypes.energy);
        Assert.Same(sounds.bonusEnergy, S("bonusSource").clip);
        Assert.True(S("bonusSource").isPlaying);
        // A bomb bonus plays the weapon bonus clip instead of the energy clip.
        sounds.SendMessage("OnBonusHit", Bonus.BonusTypes.bomb);
        Assert.Same(sounds.bonusWeapon, S("bonusSource").clip);

        AudioSource[] game = Get<AudioSource[]>(sounds, "gameSoundsSources");
        sounds.SendMessage("PlayGeneralGameSound", ZG_SoundsManager.GeneralGameSounds.ready);
        Assert.Same(sounds.ready, game[0].clip);
        // With game[0] busy playing ready, each kamikaze pass takes the next free source, and when
        // none is free the call returns null.
        Assert.Same(game[1], sounds.PlayKamikazePass());
        Assert.Same(game[2], sounds.PlayKamikazePass());
        Assert.Null(sounds.PlayKamikazePass());

        var at = new Vector3(3, 2, 50);
        // An explosion effect plays on the first effect source, moved to the effect's position,
        // using one of the explosion clips.
        sounds.SendMessage("PlayEffectSound", new ZG_SoundsManager.EffectData(at, ZG_SoundsManager.EffectType.explosion));
        AudioSource effect = Get<AudioSource[]>(sounds, "effectSources")[0];
        Assert.True(effect.isPlaying);
        Assert.Equal(at, effect.transform.position);
        Assert.Contains(effect.clip, sounds.explosions);

        // Finishing plays the positive jingle and fades the music to silence within 0.6 seconds;
        // FadeInMusic then brings it back to 0.7.
        sounds.SendMessage("OnFinished");
        Assert.Same(sounds.posJingle, S("jingleSource").clip);
        Assert.True(S("jingleSource").isPlaying);
        Wait(0.6f);
        Assert.True(S("musicSource").volume <= 0f);
        sounds.SendMessage("FadeInMusic", 2f);
        Wait(0.6f);
        Assert.Equal(0.7f, S("musicSource").volume, 3);
        // Dying plays the negative jingle on the same jingle source.
        sounds.SendMessage("OnDead");
        Assert.Same(sounds.negJingle, S("jingleSource").clip);
        AssertNoErrors();
    }

    [Fact]
    public void OffgameSoundEffects()
    {
        // Covers the offgame sounds manager: the click sound, fading music, the end-game jingle
        // and music being stopped once a level is chosen.
        Launch();
        ZG_OffgameSoundsManager sounds = OffgameSounds;
        AudioSource S(string field) => Get<AudioSource>(sounds, field);
        sounds.SendMessage("PlayClick");
        Assert.Same(sounds.click, S("logSource").clip);
        Assert.True(S("logSource").isPlaying);

        sounds.SendMessage("FadeOutMusic", (object)0f);
        Wait(0.8f);
        Assert.True(S("musicSource").volume <= 0f);
        sounds.SendMessage("FadeInMusic", 2f);
        Wait(0.8f);
        Assert.Equal(0.7f, S("musicSource").volume, 3);

        sounds.SendMessage("StopMusic");
        // The music is stopped before the end-game jingle; it should start again once the jingle's
        // length has passed.
        sounds.SendMessage("PlayEndGame");
        Frame();
        Assert.True(S("jingleSource").isPlaying);
        Assert.False(S("musicSource").isPlaying);
        Wait(sounds.endGame.length + 0.1f);
        Assert.True(S("musicSource").isPlaying);

        Do("click btPlaySP");
        Wait(0.2f);
        // After btPlaySP the music is stopped, and PlayMusic must not restart it while the level
        // is loading.
        Assert.False(S("musicSource").isPlaying);
        sounds.SendMessage("PlayMusic");
        Assert.False(S("musicSource").isPlaying);
        AssertNoErrors();
    }

    [Fact]
    public void AnimationEvents()
    {
        Launch();
        AnimEvents events = null;
        AudioSource a = null, b = null, single = null;
        ParticleSystem sparks = null, smoke = null;
        // Each clip is one second of mono audio: 44100 samples at 44100 Hz.
        AudioClip[] clips = { AudioClip.Create("c0", 44100, 1, 44100, false), AudioClip.Create("c1", 44100, 1, 44100, false) };
        // Setup runs inside PlayerLoop.Build, so the settings below (a looping at volume 0.3) are
        // in place before AnimEvents starts.
        PlayerLoop.Build(() =>
        {
            var go = new GameObject("Events");
            a = go.AddComponent<AudioSource>();
            b = go.AddComponent<AudioSource>();
            single = go.AddComponent<AudioSource>();
            a.loop = true;
            a.volume = 0.3f;
            sparks = new GameObject("Sparks").AddComponent<ParticleSystem>();
            smoke = new GameObject("Smoke").AddComponent<ParticleSystem>();
            events = go.AddComponent<AnimEvents>();
            events.audioSources = new[] { a, b };
            events.singleSource = single;
            events.emitters = new[] { sparks, smoke };
            events.audioClips = clips;
            events.singleClip = AudioClip.Create("single", 44100, 1, 44100, false);
        });
        // AnimEvents is expected to turn off looping and set volume to 1 on its audio sources when
        // it starts.
        Assert.False(a.loop);
        Assert.Equal(1f, a.volume);

        // Emitters are picked by game object name, so only Sparks starts.
        events.PlayEmitter("Sparks");
        Assert.True(sparks.isPlaying);
        Assert.False(smoke.isPlaying);

        // Calls to PlayRandomClip are expected to use the sources in turn: the first plays on a,
        // the next on b.
        events.PlayRandomClip();
        Assert.True(a.isPlaying);
        Assert.False(b.isPlaying);
        events.PlayRandomClip();
        Assert.True(b.isPlaying);

        events.PlaySingleClip();
        Assert.Same(events.singleClip, single.clip);
        Assert.True(single.isPlaying);

        // PlaySound(1) gives clip 1 to every source; PlaySourceSound("1,0") then gives only source
        // 1 (b) clip 0 and leaves a unchanged.
        events.PlaySound(1);
        Assert.Same(clips[1], a.clip);
        Assert.Same(clips[1], b.clip);
        events.PlaySourceSound("1,0");
        Assert.Same(clips[1], a.clip);
        Assert.Same(clips[0], b.clip);

        // OnReset is expected to stop the emitters.
        events.SendMessage("OnReset");
        Assert.False(sparks.isPlaying);
        AssertNoErrors();
    }

    [Fact]
    public void LevelProps()
    {
        ToLevel1();
        // The waypoint and spawn markers have their renderers turned off, so they are not visible
        // in play.
        Assert.False(Find("Waypoint1").GetComponent<Renderer>().enabled);
        Assert.False(Find("SpawnPos").GetComponent<Renderer>().enabled);
        Do("click btPlayTutorial");
        Do("click btStartGame");
        var probe = Player.AddComponent<Probe>();
        Animation obstacle = Object.FindObjectOfType<AnimatedObstacle>().animComp;
        ParticleSystem particles = Object.FindObjectOfType<SpaceParticles>().GetComponent<ParticleSystem>();
        var kinematics = Player.GetComponent<PlayerKinematics>();
        var track = Player.GetComponent<VehicleTrackData>();

        Wait(3);
        // After 3 seconds of travel, the space particles should move at twice the player's linear
        // speed and sit 45 units ahead of the player's track position.
        Assert.Equal(kinematics.LinearVelocity * 2f, particles.startSpeed, 3);
        Assert.Equal(track.TrackPosition + 45f, particles.transform.position.z, 1);

        // PassBy can only come from PlayPlayerSound, so this waits up to 10 seconds for the
        // pass-by sound message.
        Assert.True(Until(() => probe.Got.Contains("PassBy"), 10));
        Assert.True(Player.GetComponent<PlayerSounds>().passBySource.isPlaying);
        Transform trigger = Object.FindObjectOfType<SimpleTrigger>().transform;
        // The obstacle must still be idle when the player is 3 units short of the trigger, and
        // must start animating within 0.5 seconds after that.
        Assert.True(Until(() => Player.transform.position.z > trigger.position.z - 3, 20));
        Assert.False(obstacle.isPlaying);
        Assert.True(Until(() => obstacle.isPlaying, 0.5f));
        // Only one pass-by sound is expected over this whole stretch.
        Assert.Single(probe.Got, "PassBy");
        AssertNoErrors();
    }

    [Fact]
    public void UiHelpers()
    {
        Standing();
        // At 1920×1080 the screen center (960, 540) is expected to put the crosshair at (640,
        // 360); each axis is scaled by 2/3, for example 960 × 1280 / 1920 = 640.
        Screen.width = 1920;
        Screen.height = 1080;
        Do("mouse 960 540");
        Assert.Equal(new Vector2(640, 360), NewGameUI.Instance.mcCrosshair.GetComponent<RectTransform>().anchoredPosition);

        Transform rotator = Object.FindObjectOfType<RoateAroundZ>().transform;
        // A 30-degree turn in half a second is 60 degrees per second, wrapped with % 360 to match
        // eulerAngles.
        float angle = rotator.eulerAngles.z;
        Wait(0.5f);
        Assert.Equal((angle + 30f) % 360f, rotator.eulerAngles.z, 1);

        GameObject banner = NewGameUI.Instance.mcReachTeleport;
        banner.SetActive(true);
        // With its frame counter reset, the banner stays up for 58/60 seconds and is gone by 61/60
        // seconds.
        banner.GetComponent<ReachTeleport>().currentFrame = 0;
        Wait(58 / 60f);
        Assert.True(banner.activeSelf);
        Wait(3 / 60f);
        Assert.False(banner.activeSelf);

        // The health bar is placed in a 400×20 parent; one frame lets it start before it is used.
        var mask = new GameObject("mask");
        mask.AddComponent<RectTransform>().sizeDelta = new Vector2(400, 20);
        var bar = new GameObject("bar");
        bar.transform.parent = mask.transform;
        var rect = bar.AddComponent<RectTransform>();
        rect.sizeDelta = new Vector2(400, 20);
        var health = bar.AddComponent<HealthBar>();
        Frame();
        // At 75 the bar is expected to shift right by 100, which is 400 × (100 − 75) / 100, and
        // its sizeDelta to become (0, 20).
        health.gotoAndStop(75);
        Assert.Equal(new Vector2(100, 0), rect.anchoredPosition);
        Assert.Equal(new Vector2(0, 20), rect.sizeDelta);
        AssertNoErrors();
    }

    [Fact]
    public void VortexEffectRenders()
    {
        // Runs without a loaded level: a bare camera gets the effect, and its private
        // OnRenderImage is called directly with two 64×64 textures.
        var camera = new GameObject("cam");
        camera.AddComponent<Camera>();
        var vortex = camera.AddComponent<VortexEffect>();
        vortex.shader = Shader.Find("Hidden/Twirt");
        vortex.angle = 30;
        Call(vortex, "OnRenderImage", new RenderTexture(64, 64, 0), new RenderTexture(64, 64, 0));
        // The material the effect creates is expected to carry the angle in its _Angle property.
        Assert.Equal(30f, Get<Material>(vortex, "m_Material").GetFloat("_Angle"));
        AssertNoErrors();
    }
}

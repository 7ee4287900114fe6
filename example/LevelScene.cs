/*
 * Builds one level scene in code under a single LevelRoot object. Build places a straight
 * three-point track with its racing manager, then calls the player, camera, sound, enemy, prop,
 * bullet and touch helpers in that order. Objects that scripts only copy sit under an inactive
 * Prefabs holder, which is passed to Player. Positions passed to Make.Obj are world positions set
 * after parenting, so nested objects keep the coordinates written here. Along +z the scene runs
 * pass-by trigger at 200, spawner at 300, obstacle trigger at 380, obstacle at 400 and enemies at
 * 600.
 */
using UnityEngine;

/// <summary>
/// What each level scene holds, all under the LevelRoot so that the level's broadcasts reach it:
/// the track, the player, the main camera, the ingame sounds, the enemy pool, a spawner, an
/// obstacle, a pass-by trigger, space particles, the bullet pool, the effects, the touch manager
/// and the on-screen left/right buttons. The track runs straight along +z.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// The three track points sit at z = 0, 1000 and 2000.
    /// </summary>
    public const float TrackLength = 2000f;

    public static void Build()
    {
        GameObject level = Make.Obj("LevelRoot");
        level.AddComponent<LevelRoot>();

        GameObject racing = Make.Obj("RacingManager", level);
        Track track = racing.AddComponent<Track>();
        track.points = new[] { Vector3.zero, new Vector3(0, 0, TrackLength * 0.5f), new Vector3(0, 0, TrackLength) };
        // Track and RacingManager sit on the same object, and the manager is handed that Track
        // directly.
        racing.AddComponent<RacingManager>().track = track;

        // Objects only copied by the scripts (Instantiate) wait in an inactive holder.
        GameObject prefabs = Make.Obj("Prefabs", level);
        // Children of an inactive holder are inactive in the hierarchy, so their own components do
        // not run where they sit.
        prefabs.SetActive(false);

        Player(level, prefabs);
        MainCamera(level);
        IngameSounds(level);
        Enemies(level);
        Props(level);
        Bullets(level);
        Touch(level);
    }

    static void Player(GameObject level, GameObject prefabs)
    {
        // The "Player" tag is what Host.Show checks before asking ZG_GameManager for the track
        // percent.
        GameObject player = Make.Obj("PlayerGO", level, "Player");
        player.AddComponent<VehicleTrackData>();
        player.AddComponent<PlayerKinematics>();
        player.AddComponent<PlayerInputs>();
        PlayerSounds sounds = player.AddComponent<PlayerSounds>();
        // The player carries two audio sources with blank clips of 1 s and 1.5 s. Make.Source
        // turns off playOnAwake on both.
        sounds.passBySource = Make.Source(player, "passBy", 1f);
        sounds.rocketStartSource = Make.Source(player, "rocketStart", 1.5f);
        player.AddComponent<HealthManager>();
        PlayerAnimations animations = player.AddComponent<PlayerAnimations>();
        // Ten clips of 1 s each are added, and the first, LoopStart, becomes the default.
        animations.playerAnimation = Make.Animation(player, 1f, "LoopStart", "LoopStartToStay", "Idle", "TurnLeft", "TurnRight",
                                                    "Hit1", "Hit2", "HitLeft", "HitRight", "Dead");
        // The player's box collider is solid, not a trigger, sized 1.5 wide, 1 high and 2 long.
        Make.Box(player, new Vector3(1.5f, 1f, 2f));
        Make.Renderer(player);

        player.AddComponent<MouseAim>();
        WeaponsManager weapons = player.AddComponent<WeaponsManager>();
        // The anchor is parented without keeping world position, so it sits at the player's
        // origin.
        weapons.weaponAnchor = Make.Obj("WeaponAnchor", player).transform;
        // Both weapon prefabs live under the inactive holder, and each gets a renderer.
        weapons.LaserPrefab = Make.Obj("LaserPrefab", prefabs);
        Make.Renderer(weapons.LaserPrefab);
        weapons.FakeBulletPrefab = Make.Obj("FakeBulletPrefab", prefabs);
        Make.Renderer(weapons.FakeBulletPrefab);
    }

    static void MainCamera(GameObject level)
    {
        GameObject cam = Make.Obj("Main Camera", level, "MainCamera");
        // The camera starts 3 up and 10 behind the track start.
        cam.transform.position = new Vector3(0, 3, -10);
        cam.AddComponent<Camera>();
        cam.AddComponent<FollowCharacter>();
        cam.AddComponent<ZG_CameraManager>();
    }

    static void IngameSounds(GameObject level)
    {
        ZG_SoundsManager sounds = Make.Obj("IngameSounds", level, "IngameSounds").AddComponent<ZG_SoundsManager>();
        sounds.sideMissionCompleted = Make.Clip("sideMissionCompleted", 1.5f);
        sounds.sideMissionFailed = Make.Clip("sideMissionFailed", 1.5f);
        sounds.bonusMoney = Make.Clip("bonusMoney", 0.5f);
        sounds.bonusEnergy = Make.Clip("bonusEnergy", 0.5f);
        sounds.bonusWeapon = Make.Clip("bonusWeapon", 0.5f);
        sounds.posJingle = Make.Clip("posJingle", 3f);
        sounds.negJingle = Make.Clip("negJingle", 3f);
        sounds.ingameMusic = Make.Clip("ingameMusic", 90f);
        sounds.ready = Make.Clip("ready", 1f);
        sounds.go = Make.Clip("go", 1f);
        sounds.kamikazePass = Make.Clip("kamikazePass", 1f);
        sounds.explosions = new[] { Make.Clip("explosion1", 1f), Make.Clip("explosion2", 1f) };
    }

    /// <summary>The pool holds one enemy of each class, waiting ahead of the player.</summary>
    static void Enemies(GameObject level)
    {
        GameObject pool = Make.Obj("EnemyManager", level, "EnemyManager");
        pool.transform.position = new Vector3(0, 0, 600);
        pool.AddComponent<EnemyManager>();
        // Each name is used both as the object's name and as its tag.
        string[] tags = { "Enemy_Small", "Enemy_Medium", "Enemy_Big", "Enemy_Kamikaze", "Enemy_Turret" };
        for (int i = 0; i < tags.Length; i++)
        {
            GameObject enemyGO = Make.Obj(tags[i], pool, tags[i]);
            // Enemies are spaced 5 apart across x: index 0 to 4 gives x = -10, -5, 0, 5, 10, all
            // at world z = 600.
            enemyGO.transform.position = new Vector3(i * 5 - 10, 0, 600);
            GameObject body = Make.Obj("Body", enemyGO);
            body.layer = LayerMask.NameToLayer("Enemy");
            Make.Renderer(body);
            Make.Box(body, new Vector3(2, 2, 2));
            // The Animation sits on the enemy root, while the renderer and collider sit on its
            // Body child, which Enemy gets as rotatingPart.
            Make.Animation(enemyGO, 1f, "Arrive");
            Enemy enemy = enemyGO.AddComponent<Enemy>();
            enemy.rotatingPart = body.transform;
            enemyGO.AddComponent<EnemyDamageFx>();
            // Each enemy has a short 0.1 s tick source for its sounds.
            enemyGO.AddComponent<EnemySounds>().kamikazeSource = Make.Source(enemyGO, "kamikazeTick", 0.1f);
        }

        GameObject spawner = Make.Obj("Spawner", level, new Vector3(0, 0, 300));
        spawner.AddComponent<SpawnerGraphicsToggle>();
        // Waypoint1 and SpawnPos take world positions (z = 150 and z = 300), not offsets from the
        // spawner at z = 300.
        Make.Renderer(Make.Obj("Waypoint1", spawner, new Vector3(5, 0, 150)));
        Make.Renderer(Make.Obj("SpawnPos", spawner, new Vector3(20, 5, 300)));
    }

    static void Props(GameObject level)
    {
        GameObject obstacle = Make.Obj("Obstacle", level, new Vector3(0, 0, 400));
        AnimatedObstacle animated = obstacle.AddComponent<AnimatedObstacle>();
        animated.animComp = Make.Animation(obstacle, 2f, "Move");
        Make.Renderer(obstacle);
        // The trigger sits at world z = 380, 20 before the obstacle. SimpleTrigger is pointed at
        // the obstacle rather than at itself.
        GameObject trigger = Make.Obj("Trigger", obstacle, new Vector3(0, 0, 380));
        Make.Box(trigger, new Vector3(12, 6, 2), true);
        trigger.AddComponent<SimpleTrigger>().sendMsgTo = obstacle;

        GameObject passBy = Make.Obj("PassBy", level, new Vector3(0, 0, 200));
        // The pass-by box is a trigger 12 wide and 6 high, spanning the track at z = 200.
        Make.Box(passBy, new Vector3(12, 6, 2), true);
        passBy.AddComponent<PassingByBehaviour>();

        GameObject particles = Make.Particles("SpaceParticles", level).gameObject;
        particles.AddComponent<SpaceParticles>();

        EffectsManager effects = Make.Obj("EffectsManager", level).AddComponent<EffectsManager>();
        // The explosion particle system is a child of the effects object and is stored by its
        // GameObject.
        effects.enemyExplosion = Make.Particles("EnemyExplosion", effects.gameObject).gameObject;
    }

    /// <summary>The bullet pool, parked below the track.</summary>
    static void Bullets(GameObject level)
    {
        GameObject pool = Make.Obj("BulletManager", level, new Vector3(0, -50, 0));
        pool.AddComponent<BulletManager>();
        for (int i = 0; i < 4; i++)
        {
            // Each bullet starts at world (0, -50, 0), which is local zero under the pool. That is
            // where BulletManager.ReleaseBullet parks a returned bullet.
            GameObject bullet = Make.Obj("EnemyBullet" + i, pool, new Vector3(0, -50, 0));
            bullet.AddComponent<EnemyBullet>();
        }
    }

    /// <summary>The touch manager, its crosshair zhunxing and the left/right buttons on a canvas.</summary>
    static void Touch(GameObject level)
    {
        // The touch canvas is a child of LevelRoot, so Host.Show finds it by name only while a
        // level is loaded.
        GameObject canvas = Make.Ui("TouchCanvas", level);
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1280, 720);
        Make.Ui("zhunxing", canvas);
        // Host's press and release commands reach handlers only on the named object itself, so
        // "press btLeft" goes to components on this button.
        Make.Button(canvas, "btLeft", "<").gameObject.AddComponent<CEventHandler>();
        Make.Button(canvas, "btRight", ">").gameObject.AddComponent<CEventHandler>();

        GameObject touch = Make.Obj("TouchManager", level);
        touch.AddComponent<MyEasyTouchManger>();
        // The joystick is a child of the touch manager object.
        Make.Obj("Joystick", touch).AddComponent<EasyJoystick>();
    }
}

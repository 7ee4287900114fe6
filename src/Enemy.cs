using System;
using UnityEngine;

/// <summary>
/// Pooled enemy driven by Update: flies to waypoints[0], brakes to a stop, then shoots, dives at
/// the player (kamikaze) or exits sideways. Setup resets its state on every reuse from the
/// EnemyManager pool.
/// </summary>
public class Enemy : MonoBehaviour
{
    protected bool imAlive;

    protected float speed;
    protected float baseSpeed = 16;
    protected float acc = 1;
    protected float energy;
    protected float lifeTime;
    protected float maxSpeed;

    protected float startDecelerationTime;                              // Tempo di inizio decelerazione
    protected float backWardStartTime;                                  // Tempo di inizio rientro
    protected float backWardSpeedFactor;                                // Fattore di velocita' con cui riparte per il rientro, viene calcolata in base alla velocita' corrente del player meno un offset
    protected float stayOnWayPointTime;                                 // Tempo di stazionamento dopo aver raggiunto il waypoint
    protected float stayOnWaypointTimeCounter;                          // Tempo di timer per lo stazionamento dopo aver raggiunto il waypoint

    protected bool decelerated;

    protected bool shootActive;
    protected float startShootingTime;
    protected float startShootingDelay;
    protected float kamikazeSoundTimer = -1;
    protected float kamikazeBaseSoundTime = 0.45f;                                  // Tempo base per il passaggio di Kamikaze
    protected float kamikazeSoundTimeDecrease = 0.025f;                             // Decremento di suono per Kamikaze
    protected float kamikazeIterationCount;
    protected AudioSource kamikazeSource;                                           // Source per il suono di kamikaze

    protected Vector3 targetPos;
    protected Vector3 moveDirection;

    protected GameObject playerRef;
    protected EnemyManager.EnemyClasses enemyClass;                     // Caratteristiche del nemico
    protected EnemyManager enemyManager;
    protected PlayerKinematics kinematics;
    protected ZG_SoundsManager soundsManager;
    protected ZG_GameManager gameManager;
    protected Camera cameraRef;

    public Transform rotatingPart;
    protected bool startedToDisengage;
    protected bool changingLookAt;                                      // Boolean per inizializzare e sapere se il target di guardaa cambiato
    protected Vector3 lookAtTarget;                                     // Vector per sapere dove cazzo il nemico deve guardare, se cambiato lui e basta
    protected Transform spawnPoint;                                     // Transform dal quale effettua lo spawn, la posizione passata all'inizio solo in questo, da al vector dopo
    protected Transform[] waypoints;                                    // Tutti i waypoint di percorsi se ci sono piu' di 1
    protected Animation animComp;                                       // Animation component per le animazioni del nemico
    private int lastId = 0;
    private int id = 0;
    private bool isFirst = true;
    [HideInInspector]
    public OnBecamCheck onBecamCheck;
    #region GETTERS AND SETTERS
    public bool ImAlive
    {
        get { return imAlive; }
        set { imAlive = value; }
    }

    public EnemyManager.EnemyClasses MyEnemyClass
    {
        get { return enemyClass; }
    }
    #endregion

    #region MAIN
    /// <summary>
    /// Called by EnemyManager after activation. waypoints must hold at least one entry, and only
    /// the first one is used as the target.
    /// </summary>
    public void Setup(EnemyManager.EnemyClasses _enemyClass, Transform _spawnPoint, Transform[] _waypoints, float _entranceSpeed, float _lifeTime, float _startShootingDelay, GameObject parentObj)
    {
        if (!isFirst)
        {
            lastId = id;
            ++id;
        }
        else
        {
            isFirst = !isFirst;
        }

        spawnPoint = _spawnPoint;
        waypoints = _waypoints;
        enemyClass = _enemyClass;
        baseSpeed = _entranceSpeed;
        lifeTime = _lifeTime;
        startShootingDelay = _startShootingDelay;
        decelerated = false;
        backWardSpeedFactor = 1.0f;
        startShootingTime = -1.0f;
        stayOnWayPointTime = 0;

        switch (enemyClass)
        {
            case (EnemyManager.EnemyClasses.small):
                energy = 25;
                break;
            case (EnemyManager.EnemyClasses.medium):
                energy = 30;
                break;
            case (EnemyManager.EnemyClasses.big):
                energy = 35;
                break;
            case (EnemyManager.EnemyClasses.kamikaze):
                kamikazeSoundTimer = kamikazeBaseSoundTime;
                kamikazeIterationCount = 1.0f;
                stayOnWayPointTime = 0.4f;
                energy = 25;
                break;
            case (EnemyManager.EnemyClasses.turret):
                energy = 35;
                baseSpeed = 0;
                // Turrets never move, so their shooting clock starts here from spawn instead of on
                // arrival.
                startShootingTime = TimeManager.Instance.MasterSource.TotalTime + _startShootingDelay;
                break;

            default:
                break;
        }

        // A kamikaze waits 0.4 s at the waypoint before diving; the other classes do not wait.
        stayOnWaypointTimeCounter = stayOnWayPointTime;

        transform.rotation = spawnPoint.rotation;
        transform.position = spawnPoint.position;

        targetPos = waypoints[0].position;
        moveDirection = (targetPos - spawnPoint.position).normalized;

        startDecelerationTime = -1.0f;
        backWardStartTime = -1.0f;
        speed = baseSpeed;
        acc = 1;
        if (parentObj != null)
        {
            transform.parent = parentObj.transform;
        }
        startedToDisengage = false;
        changingLookAt = false;
        // Faces world -Z, toward the player, who sits at lower Z while the enemy is ahead.
        transform.LookAt(transform.position - Vector3.forward, Vector3.up);

        // Beams left over from a previous use of this pooled object are switched off.
        gameObject.BroadcastMessage("DisableBeams", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Turns only rotatingPart toward lookAtTarget. The slerp fraction is deltaTime * 10, about
    /// 0.17 per frame at 60 fps, so the turn eases in and never lands exactly.
    /// </summary>
    protected void SmoothLookAt()
    {
        float speed = 10.0f;
        if (rotatingPart == null)
        {
            return;
        }

        // Calcolo della direzione dalla posizione del nemico al target
        Vector3 direction = lookAtTarget - transform.position;

        // Calcolo della quaternion esatta
        Quaternion targetRotation = Quaternion.LookRotation(direction);

        // Lerp smussato
        rotatingPart.rotation = Quaternion.Slerp(rotatingPart.rotation, targetRotation, TimeManager.Instance.MasterSource.DeltaTime * speed);
    }
    /// <summary>
    /// Constant deceleration a = -v²/(2d) stops the enemy after exactly dist units. Example: speed
    /// 16 and dist 7 give acc ≈ -18.3, so it stops after about 0.875 s. Update recomputes speed
    /// from baseSpeed, which equals speed here because nothing changes speed before braking. A
    /// standing enemy (a turret) gets no deceleration, also at distance 0.
    /// </summary>
    protected void StartDeceleration(float dist)
    {
        acc = speed > 0 ? ((speed * speed) / (2 * dist)) * -1 : 0;                  // Calcolo formula per avere ad un tot di m di scarto rispetto al waypoint di rallentamento
        startDecelerationTime = TimeManager.Instance.MasterSource.TotalTime;
        decelerated = true;
    }

    /// <summary>
    /// Turrets keep the shooting time set in Setup. Kamikazes get no shooting time because they
    /// only dive.
    /// </summary>
    protected void OnNotifyArrivedAtWaypoint()
    {
        animComp.Play();
        shootActive = true;
        float elapsedTime = TimeManager.Instance.MasterSource.TotalTime;

        if (enemyClass != EnemyManager.EnemyClasses.turret)
        {
            backWardStartTime = elapsedTime;
            if (enemyClass != EnemyManager.EnemyClasses.kamikaze)
            {
                startShootingTime = elapsedTime + startShootingDelay;
            }
        }
    }

    protected void StopShooting()
    {
        if (shootActive)
        {
            shootActive = false;
            gameObject.BroadcastMessage("StopShooting", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Hits after energy has run out are ignored, so death is handled only once. Starting energy is
    /// 25, 30 or 35 depending on class.
    /// </summary>
    void OnNotifyHit(float damage)
    {
        if (energy <= 0)
        {
            return;
        }

        energy -= damage;
        if (energy <= 0)
        {
            OnEnemyDead();
        }
    }

    void OnEnemyDead()
    {
        gameManager.SendMessage("EnemyKilled", new EnemyDatas(enemyClass, cameraRef.WorldToScreenPoint(gameObject.transform.position)));
        soundsManager.SendMessage("PlayEffectSound", new ZG_SoundsManager.EffectData(gameObject.transform.position, ZG_SoundsManager.EffectType.explosion));
        EffectsManager.Instance.RequestEffect(transform, Vector3.zero, EffectsManager.EffectType.EnemyExplosion, false);
        FollowCharacter.ShakeData data = new FollowCharacter.ShakeData(0.3f, 0.3f, 0.0f);
        cameraRef.SendMessage("StartShakeCamera", data);

        if (enemyClass == EnemyManager.EnemyClasses.kamikaze && kamikazeSource != null)
        {
            kamikazeSource.Stop();
        }

        // imAlive must be false before OnRemove, so the manager does not report a killed enemy as
        // escaped.
        onBecamCheck.isShowSceneIn = false;
        imAlive = false;
        StopShooting();
        OnRemove();
    }

    void OnDisable()
    {
        imAlive = false;
    }

    void OnRemove()
    {
        if (enemyClass == EnemyManager.EnemyClasses.kamikaze)
        {
            kamikazeSoundTimer = -1;
            kamikazeSource = null;
        }

        enemyManager.SendMessage("OnNotifyEnemyDead", gameObject);
    }

    void OnNewAimPoint(Vector3 aimPoint)
    {
        changingLookAt = true;
        lookAtTarget = aimPoint;
    }

    /// <summary>
    /// Also disarms any pending start time; otherwise Update would restart shooting when that time
    /// elapses.
    /// </summary>
    void OnEmptyHealth()
    {
        StopShooting();
        startShootingTime = -1f;
        shootActive = false;
    }

    /// <summary>
    /// Requires objects tagged Player (with PlayerKinematics) and EnemyManager, plus an Animation
    /// and a Renderer among the children.
    /// </summary>
    void Awake()
    {
        imAlive = false;
        playerRef = GameObject.FindGameObjectWithTag("Player");
        enemyManager = GameObject.FindGameObjectWithTag("EnemyManager").GetComponent<EnemyManager>();
        animComp = gameObject.GetComponentInChildren<Animation>();
        kinematics = playerRef.GetComponent<PlayerKinematics>();

        speed = baseSpeed;
        maxSpeed = baseSpeed;
        animComp.Stop();

        Renderer rend = GetComponentInChildren<Renderer>();
        onBecamCheck = rend.gameObject.AddComponent<OnBecamCheck>();
    }

    void Start()
    {
        animComp.Stop();
        soundsManager = GameObject.FindGameObjectWithTag("IngameSounds").GetComponent<ZG_SoundsManager>();
        gameManager = GameObject.FindGameObjectWithTag("GameManagers").GetComponent<ZG_GameManager>();
        cameraRef = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    void Update()
    {
        float elapsedTime = TimeManager.Instance.MasterSource.TotalTime;
        float deltaTime = TimeManager.Instance.MasterSource.DeltaTime;
        float dist = (targetPos - transform.position).magnitude;


        // A negative timer means no kamikaze sound. Only the kamikaze branch of Setup arms it, and
        // OnRemove disarms it.
        if (kamikazeSoundTimer >= 0)
        {
            kamikazeSoundTimer -= deltaTime;

            if (kamikazeSoundTimer < 0)
            {
                gameObject.SendMessage("PlayEnemyKamikaze");
                // The interval shrinks by 0.025 s per tick (0.425, 0.40, 0.375 …) until it reaches
                // the 0.005 s floor, where it stays.
                kamikazeSoundTimer = kamikazeBaseSoundTime - kamikazeSoundTimeDecrease * kamikazeIterationCount;
                if (kamikazeSoundTimer < 0.005f)
                {
                    kamikazeSoundTimer = 0.005f;
                }
                else if (kamikazeIterationCount < 20)
                {
                    kamikazeIterationCount += 1.0f;
                }
            }
        }

        // startShootingTime > 0 means armed and -1 means disarmed, so shooting starts only once.
        // While the player is dead the timer stays armed and waits.
        if (enemyManager.EnemyCanShoot == true && startShootingTime > 0.0f && elapsedTime > startShootingTime) // Se all'arrivo del waypoint e' passato abbastanza tempo
        {
            startShootingTime = -1.0f;
            shootActive = true;
            gameObject.BroadcastMessage("StartShooting", SendMessageOptions.DontRequireReceiver);
        }

        // Positive while the enemy is ahead of the player along Z. Below 20 the enemy stops
        // shooting, and below 0 it goes back to the pool.
        float distance = transform.position.z - playerRef.transform.position.z;
        const float MIN_DIST_FROM_PLAYER_REQUIERED_TO_SHOOT = 20.0f;

        if (distance < MIN_DIST_FROM_PLAYER_REQUIERED_TO_SHOOT && shootActive)
        {
            StopShooting();
        }

        // Braking starts once the enemy is within 7 units of the waypoint; decelerated keeps it
        // from retriggering until the next Setup.
        if (dist < 7 && startDecelerationTime < 0 && backWardStartTime < 0 && !decelerated) // Controllo se devo rallentare e non l'ho gia' fatto
        {
            StartDeceleration(dist);
        }

        if (startDecelerationTime > 0) // Se e' scoccato il tempo vado di decelerazione
        {
            speed = baseSpeed + acc * (elapsedTime - startDecelerationTime);

            // Speed is sampled per frame and rarely hits 0 exactly, so 0.1 counts as stopped.
            // Resetting startDecelerationTime makes arrival fire only once.
            if (speed <= 0.1f) // Se la velocita' del nemico e' praticamente immobile(leggermente prima che si fermi del tutto), imposto la velocita a 0 e gestisco il cambiamento di stato
            {
                OnNotifyArrivedAtWaypoint();
                speed = 0.0f;
                startDecelerationTime = -1.0f;
            }
        }

        if (backWardStartTime > 0)
        {
            // While the kamikaze waits, the return skips movement, look-at and the pool check.
            if (stayOnWaypointTimeCounter > 0 && enemyClass == EnemyManager.EnemyClasses.kamikaze)
            {
                UpdateStayOnWaypointTimer();
                SpeedUpAnimation();
                return;
            }

            float kamikazeSpeedFactor = 40;

            if (enemyClass == EnemyManager.EnemyClasses.kamikaze)
            {
                backWardSpeedFactor = 40;
                kamikazeSpeedFactor = 50;
            }

            // Target speed is the player's linear velocity times the factor (1 normally, 40 for a
            // kamikaze), reached at 40 units/s² (50 for a kamikaze).
            float newMaxSpeed = kinematics.LinearVelocity * backWardSpeedFactor;
            speed = Mathf.MoveTowards(speed, newMaxSpeed, kamikazeSpeedFactor * deltaTime);

            if (enemyClass == EnemyManager.EnemyClasses.kamikaze)
            {
                speed = Mathf.Clamp(speed, 0, 100);
            }

            // A kamikaze dives toward -Z, at the player; the others move +Z, keeping pace ahead of
            // the player.
            if (enemyClass == EnemyManager.EnemyClasses.kamikaze)
            {
                moveDirection = -Vector3.forward;
            }
            else
            {
                moveDirection = Vector3.forward;
            }

            // After lifeTime seconds from arrival, the enemy turns sideways at 70% of the target
            // speed, away from the centre; at x == 0 it goes left. With lifeTime <= 0 it never
            // leaves this way. The condition stays true, so this overrides the MoveTowards result
            // every frame.
            if (elapsedTime - backWardStartTime > lifeTime && backWardStartTime > 0 && lifeTime > 0) // Se e' il momento di uscire i nemici curvano e escono dalla parte in cui stavano tendendo
            {
                speed = newMaxSpeed * 0.7f;

                if (transform.position.x > 0)
                {
                    moveDirection = Vector3.right;
                }
                else
                {
                    moveDirection = Vector3.left;
                }
                StopShooting();
            }
        }

        // The braking formula can drop below zero within one frame.
        speed = Mathf.Max(0, speed);

        if (speed > 0) // Movimento effettivo
        {
            transform.position += moveDirection * speed * deltaTime;
        }

        if (changingLookAt == true) // Se devo guardare da un altra parte faccio smoothlook agli aimnpoint, solo quando e' necessario
        {
            SmoothLookAt();
        }

        // Passing the player recycles the enemy while imAlive is still true, which the manager
        // reports as an escape.
        if (distance < 0) // Quando il nemico ha superato la camera rispetto al player viene rimesso in coda (per ottimizzazione)
        {
            OnRemove();
        }
    }

    void UpdateStayOnWaypointTimer()
    {
        stayOnWaypointTimeCounter -= TimeManager.Instance.MasterSource.DeltaTime;
    }

    void SpeedUpAnimation()
    {
        float speedIncrease = 4.0f;

        foreach (AnimationState animState in animComp)
        {
            // Animation speed rises linearly from 1 to 5 across the wait. With 0.2 s of 0.4 s
            // left, it is 1 + 0.5 * 4 = 3.
            animState.speed = 1.0f + ((stayOnWayPointTime - stayOnWaypointTimeCounter) / stayOnWayPointTime) * speedIncrease;
        }

        // The pass sound starts once per dive; OnRemove clears the reference for the next use.
        if (kamikazeSource == null)
        {
            kamikazeSource = soundsManager.PlayKamikazePass();
        }
    }
    #endregion

    /// <summary>
    /// Payload for EnemyKilled: the enemy's class and the screen position of the kill.
    /// </summary>
    public class EnemyDatas
    {
        public EnemyManager.EnemyClasses enemyClass;
        public Vector3 enemyPosition;

        public EnemyDatas(EnemyManager.EnemyClasses ec, Vector3 ep)
        {
            enemyClass = ec;
            enemyPosition = ep;
        }
    }
}

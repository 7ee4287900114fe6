using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Owns the enemy pool: every Enemy child sits in exactly one of activeEnemies or sleepingEnemies.
/// </summary>
public class EnemyManager : MonoBehaviour
{
    protected Enemy[] enemies;                                      // Array tutti i tipi di nemici                   
    protected List<Enemy> activeEnemies;                                  // Lista Enemy nemici attivi
    protected List<Enemy> sleepingEnemies;                               // Lista Enemy nemici dormienti

    protected PlayerKinematics playerKinematics;

    public enum EnemyClasses
    {
        small,                                                      // Piccolo
        medium,                                                     // Medio
        big,                                                        // Grande
        kamikaze,                                                   // Kamikaze
        turret,                  // Nemico fisso che viene chiamato nella fase finale
    };

    #region GETTERS AND SETTERS
    public List<Enemy> ActiveEnemies
    {
        get {return activeEnemies;}
    }
    /// <summary>
    /// False before OnLevelStarted finds the player, and while the player is dead.
    /// </summary>
    public bool EnemyCanShoot
    {
        get { return playerKinematics != null && !playerKinematics.PlayerIsDead; }
    }
    #endregion
    #region MAIN

    /// <summary>
    /// Viene Chiamato quando devo spawnare un nemico, Viene fatta un'iterazione dei dormienti cerco per TAG (nel caso serva un determinato nemico) se no prendo il primo ultimo in coda.
    /// Questo gia' sappiamo che non sara' attivo. Lo attivo, aggiungo il nemico tra gli attivi, risveglio l'iniziatizzatore e glin do i parametri in mano.
    /// </summary>
    /// <param name="enemyClass">Classe a cui appartiene il nemico</param>
    /// <param name="spawnPoint">Punto di spawn</param>
    /// <param name="waypoints">Waypoints</param>
    /// <param name="entranceSpeed">Velocita di entrata</param>
    /// <param name="lifetime">Quanto rimane fuori</param>
    /// <param name="parentObj">Oggetto in cui lo metto dentro("cavalcare")</param>
    public Enemy OnSpawnEnemy(EnemyManager.EnemyClasses enemyClass, Transform spawnPoint, Transform[] waypoints, float entranceSpeed, float lifetime, float startShootingDelay, GameObject parentObj)
    {
        int size = sleepingEnemies.Count;
        if (size == 0)
        {
            return null;
        }
        string tag = null;
        switch (enemyClass)
        {
            case EnemyManager.EnemyClasses.small:
                tag = "Enemy_Small";
                break;
            case EnemyManager.EnemyClasses.medium:
                tag = "Enemy_Medium";
                break;
            case EnemyManager.EnemyClasses.big:
                tag = "Enemy_Big";
                break;
            case EnemyManager.EnemyClasses.kamikaze:
                tag = "Enemy_Kamikaze";
                break;
            case EnemyManager.EnemyClasses.turret:
                tag = "Enemy_Turret";
                break;
            default:
                break;
        }
        int index = 0;
        if (tag != null)                                                    // SE HO IL TAG ALLORA IL TIPO DI NEMICO HA LA CLASSE ENEMY_S_M_B_K_T VADO AD ESCLUDERE TUTTI I DEFAULT
        {
            while (index < size)
            {
                if (sleepingEnemies[index].gameObject.tag == tag)           // PER OGNI NEMICO DORMIENTE FINCHE IL TAG NON SIA QUELLO DESIDERATO, SE IL TAG NON C'E' RITORNO NULL
                {
                    break;
                }
                ++index;
            }

            if (index == size)
            {
                return null;
            }
        }
        else
        {
            // Reached only for a class with no tag mapping; in that case only Untagged enemies
            // qualify.
            while (index < size)
            {
                if ("Untagged" == sleepingEnemies[index].gameObject.tag)        // PER OGNI NEMICO DORMIENTE FINCHE IL TAG NON SIA QUELLO DESIDERATO, SE IL TAG NON C'E' RITORNO NULL
                {
                    break;
                }
                ++index;
            }

            if (index == size)
            {
                return null;
            }
        }
        Enemy enemy = sleepingEnemies[index];                               // IL NEMICO FINALMENTE E' UNO, LO PRENDO IN MANO
        sleepingEnemies.RemoveAt(index);                                    // LO TOLGO TRA I NEMICI DORMIENTI
        activeEnemies.Add(enemy);                                           // LO METTO TRA I NEMICI ATTIVI
        // ImAlive stays true until the enemy is killed; OnNotifyEnemyDead reads it to tell escapes
        // from kills.
        enemy.ImAlive = true;                                               // COSI TRANQUILLI NON FACCIO PIU' CASINO...SE IMALIVE == TRUE SOLO LUI E' VIVO CRISSANTI
        enemy.gameObject.SetActiveRecursively(true);                        // ATTIVO
        // Setup runs after activation, so its state reset is the last thing applied before the
        // enemy's first Update.
        enemy.Setup(enemyClass, spawnPoint, waypoints, entranceSpeed, lifetime, startShootingDelay, parentObj);

        return enemy;
    }
    #endregion

    void OnLevelStarted()
    {
        playerKinematics = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerKinematics>();
        StartCoroutine(SpawnFirstEnemies());
    }

    /// <summary>
    /// Dopo aver atteso la fine del frame prendo tutti i nemici attivi gia dalla partenza e li ricolloco nella sleepingEnemies
    /// </summary>
    IEnumerator SpawnFirstEnemies()
    {
        yield return new WaitForEndOfFrame();
        foreach (Enemy enemy in enemies)
        {
            enemy.gameObject.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Notifica che un nemico e' *morto* toglie i componenti dai nemici attivi, glieli rimette nei dormienti, attiva e disattiva il gameobject
    /// </summary>
    void OnNotifyEnemyDead(GameObject enemyGO)
    {
        enemyGO.transform.parent = this.gameObject.transform;
        Enemy enemy = enemyGO.GetComponent<Enemy>();
        // Still alive here means the enemy left without being killed.
        if (enemy.ImAlive)                                                                      // Se il nemico era vivo, sfiga per lui... notifico oltre del morte quello del vivo a levelroot
        {
            LevelRoot.Instance.BroadcastMessage("OnEnemyAlive", enemy.MyEnemyClass);
        }
        enemyGO.SetActiveRecursively(false);
        activeEnemies.Remove(enemy);
        sleepingEnemies.Add(enemy);
    }

    void Awake()
    {
        // Passing true includes inactive children, so enemies disabled in the scene also join the
        // pool.
        enemies = this.gameObject.GetComponentsInChildren<Enemy>(true);
        activeEnemies = new List<Enemy>(enemies.Length);
        sleepingEnemies = new List<Enemy>(enemies.Length);
    }

    void Start()
    {
        // All enemies start as sleeping, even though they stay active until SpawnFirstEnemies
        // runs.
        foreach (Enemy enemy in enemies)
        {
            sleepingEnemies.Add(enemy);
        }
    }

    void Update()
    {

    }
}

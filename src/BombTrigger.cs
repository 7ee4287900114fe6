using UnityEngine;

/// <summary>
/// On the bomb weapon: TriggerBombShot hits every active enemy with bombDamage.
/// </summary>
public class BombTrigger : MonoBehaviour
{
    public float bombDamage;

    void TriggerBombShot()
    {
        EnemyManager enemyManager = GameObject.FindGameObjectWithTag("EnemyManager").GetComponent<EnemyManager>();

        // A copy, since a killed enemy leaves ActiveEnemies at once.
        Enemy[] enemies = enemyManager.ActiveEnemies.ToArray();
        foreach (Enemy enemy in enemies)
        {
            enemy.SendMessage("OnNotifyHit", bombDamage);
        }
    }
}

using UnityEngine;

/// <summary>
/// Shows the level's effects: one effect object per type, placed where it is requested and played.
/// </summary>
public class EffectsManager : MonoBehaviour
{
    public enum EffectType
    {
        EnemyExplosion
    };

    public static EffectsManager Instance;

    public GameObject enemyExplosion;                   // Carries a ParticleSystem

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Places the effect at target plus offset and plays it. With attachToTarget it then follows
    /// the target, otherwise it stays where it was placed.
    /// </summary>
    public void RequestEffect(Transform target, Vector3 offset, EffectType type, bool attachToTarget)
    {
        GameObject effect = null;
        switch (type)
        {
            case EffectType.EnemyExplosion:
                effect = enemyExplosion;
                break;
        }

        effect.transform.parent = attachToTarget ? target : transform;
        effect.transform.position = target.position + offset;
        effect.GetComponent<ParticleSystem>().Play();
    }
}

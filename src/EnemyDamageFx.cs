using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Effetto grafico per il danno subito dal nemico.
/// </summary>
[AddComponentMenu("Zero Gravity/Effects/EnemyDamageFx")]
public class EnemyDamageFx : MonoBehaviour
{
    /// <summary>
    /// Stato del damage flash.
    /// </summary>
    enum FlashState
    {
        Off = 0,                                            // Off
        On = 1                                              // On
    }

    List<Material> flashingMaterials;                       // Materiali sui quali applicare il flash di danno
    public List<Material> originalMaterials;
    public List<Material> damageMaterials;
    int materialsCount;

    /// <summary>
    /// One flash is red for damageFlashOnTime, then back to white. The first flash turns red 0.25 s
    /// after the hit, because the timer starts at the on time. Later flashes turn red 0.15 s after
    /// the hit, because the timer is left at the off time.
    /// </summary>
    public float damageFlashOnTime = 0.25f;                 // Durata del tempo di Flash On
    public float damageFlashOffTime = 0.15f;                // Durata del tempo di Flash Off
    bool isDead;                                            // E' morto?
    float toggleTimer;                                      // Timer per vedere se devo fare il toggle del tempo
    bool isFlashing;
    FlashState state;

    bool IsTimeToToggle
    {
        get { return toggleTimer <= 0.0f; }
    }

    void Awake()
    {
        toggleTimer = damageFlashOnTime;
        isFlashing = false;
        state = FlashState.Off;
        SetupMaterials();
    }

    void SetupFlashingMaterials()
    {
        flashingMaterials = new List<Material>();
        MeshRenderer[] childrens = gameObject.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer childRenderer in childrens)
        {
            foreach (Material material in childRenderer.materials)
            {
                flashingMaterials.Add(material);
            }
        }
    }

    /// <summary>
    /// Gives every child MeshRenderer a Diffuse copy of each material (same name and texture) and
    /// collects the copies into flashingMaterials. Renderer.materials returns a copied array, so
    /// it is set back; the copies are this renderer's own, so tinting affects no other object.
    /// </summary>
    void SetupMaterials()
    {
        Material tempMat;
        flashingMaterials = new List<Material>();
        MeshRenderer[] childrens = gameObject.GetComponentsInChildren<MeshRenderer>();
        for (int idx = 0; idx < childrens.Length; ++idx)
        {
            Material[] materials = childrens[idx].materials;
            for (int idx2 = 0; idx2 < childrens[idx].materials.Length; ++idx2)
            {
                tempMat = new Material(Shader.Find("Diffuse"));
                tempMat.name = childrens[idx].materials[idx2].name;
                tempMat.mainTexture = childrens[idx].materials[idx2].mainTexture;

                materials[idx2] = tempMat;
                flashingMaterials.Add(materials[idx2]);
            }
            childrens[idx].materials = materials;
        }
    }

    /// <summary>
    /// A hit during a running flash does not restart it.
    /// </summary>
    void OnNotifyHit(float damage)
    {
        if (isDead || isFlashing)                                   // Se il nemico e' morto o sta gia' flashando, vai oltre.
        {
            return;
        }

        isFlashing = true;
    }

    void Update()
    {
        if (isFlashing)
        {
            UpdateFlash();
        }
    }

    /// <summary>
    /// The timer counts down. At zero the tint and the state flip, and the timer reloads with the
    /// duration of the new state.
    /// </summary>
    void UpdateFlash()
    {
        UpdateFlashTimer();
        if (IsTimeToToggle)
        {
            ToggleDamageFlash();
            ToggleDamageState();
            ResetFlashTimer();
            // Being back at Off means a full red-then-white cycle has finished.
            if (state == FlashState.Off)                            // Ha flashato la prima volta solo
            {
                isFlashing = false;
            }
        }
    }

    void UpdateFlashTimer()
    {
        toggleTimer -= TimeManager.Instance.MasterSource.DeltaTime;
    }

    void ToggleDamageFlash()
    {
        if (state == FlashState.Off)
        {
            TintMaterials(Color.red);
        }
        else
        {
            TintMaterials(Color.white);
        }
    }

    void ToggleDamageFlash_SwapMaterials()
    {
        MeshRenderer[] childrens = gameObject.GetComponentsInChildren<MeshRenderer>();
        int idx = 0;
        foreach (MeshRenderer childRenderer in childrens)
        {
            for (int idx2 = 0; idx2 < childRenderer.materials.Length; ++idx2)
            {
                childRenderer.materials[idx2].name = damageMaterials[idx].name;
                childRenderer.materials[idx2] = damageMaterials[idx];
                idx++;
            }
        }
    }

    void TintMaterials(Color tintColor)
    {
        foreach (Material flashingMaterial in flashingMaterials)
        {
            // Shaders without a _Color property do not show the tint.
            flashingMaterial.SetColor("_Color", tintColor);
        }
    }

    void ToggleDamageState()
    {
        if (state == FlashState.Off)
        {
            state = FlashState.On;
        }
        else
        {
            state = FlashState.Off;
        }
    }

    void ResetFlashTimer()
    {
        if (state == FlashState.On)
        {
            toggleTimer = damageFlashOnTime;
        }
        else
        {
            toggleTimer = damageFlashOffTime;
        }
    }

    /// <summary>
    /// Once dead, hits no longer start flashes on this component.
    /// </summary>
    void OnEnemyDead()
    {
        isDead = true;
    }
}

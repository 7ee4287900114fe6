using UnityEngine;

/// <summary>
/// Marks the level's main camera; PlayerAnimations looks it up there.
/// </summary>
public class ZG_CameraManager : MonoBehaviour
{
}

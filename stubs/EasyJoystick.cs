// Stand-in for EasyTouch's virtual joystick: the scripts only look the component up.
using UnityEngine;

public class EasyJoystick : MonoBehaviour
{
}

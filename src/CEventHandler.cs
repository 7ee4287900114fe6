using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pressed state of the two on-screen buttons. Both flags are static, so they are shared by every
/// instance and read through LeftClick and RightClick.
/// </summary>
public class CEventHandler : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler,IPointerDownHandler,IPointerUpHandler {
    private bool isLeft;

    //only two button of this scene, just have a simple policy.
    private static bool btLeft = false;
    private static bool btRight = false;

	void Start () {
        // Only an object named exactly "btLeft" drives the left flag. Any other name counts as the
        // right button.
        isLeft = gameObject.name == "btLeft";
	}

    //I don't want a image for indicator of mouse pointer enter or leave event.
    public void OnPointerEnter(PointerEventData eventData) { }
    public void OnPointerExit(PointerEventData eventData) { }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isLeft)
        {
            btLeft = true;
        }
        else
        {
            btRight = true;
        }
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        if (isLeft)
        {
            btLeft = false;
        }
        else
        {
            btRight = false;
        }
    }

    /// <summary>
    /// Reading this clears the flag. Each press is reported once, even while the button is still
    /// held.
    /// </summary>
    public static bool LeftClick
    {
        get
        {
            bool ret = btLeft;
            btLeft = false;
            return ret;
        }
    }

    public static bool RightClick
    {
        get {
            bool ret = btRight;
            btRight = false;
            return ret;
        }
    }

}

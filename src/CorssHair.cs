using UnityEngine;

public class CorssHair : MonoBehaviour {
	
	///RectTransform is CorssHair root object only transform componment.
	public RectTransform rect_transfrom;

    public GameObject target_icon;

	///change crossHair position, and transform value to Resolution 1280X720.
	public void SetPostion( float x, float y )
	{
        // Converts screen pixels to the 1280x720 reference layout. For example, x = 960 on a
        // 1920-wide screen gives 640.
        rect_transfrom.anchoredPosition = new Vector2(x / Screen.width * 1280.0f, y/Screen.height*720.0f);
	}

	/// <summary>
	/// True inside the middle 80% of the width and at or above a quarter of the height. For
	/// example, on 1280x720 that is x 128..1152 and y &gt;= 180.
	/// </summary>
	public static bool IsInTargetArea( float x, float y )
	{
		float left = Screen.width * 0.1f;
		float right = Screen.width * 0.9f;
		float up = Screen.height * 0.25f;

		return x >= left && x <= right && y >= up;
	}

}

/*
 * Shows a health value by sliding this RectTransform sideways inside its parent mask, whose width
 * is read once in Start and kept in maxX.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {

	private float maxX;

	void Start () {

		//mask size
		maxX = transform.parent.GetComponent<RectTransform>().sizeDelta.x;

	}

	public void gotoAndStop(float percent)
	{
		// Turns the percent left into the fraction hidden, e.g. 75 gives 0.25, so the bar shifts
		// right by a quarter of the mask width.
		percent = (100.0f - percent)*0.01f;

		RectTransform rt = GetComponent<RectTransform>();

		rt.sizeDelta = new Vector2(0,rt.sizeDelta.y);

		Vector2 pos = rt.anchoredPosition;
		pos.x = maxX * percent;
		rt.anchoredPosition = pos;

	}

	/// <summary>
	/// Runs every frame after Update, pinning the width delta back to zero.
	/// </summary>
	public void LateUpdate()
	{
		RectTransform rt = GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2(0,rt.sizeDelta.y);
	}
}

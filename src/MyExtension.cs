/*
 * Gives Unity GameObjects, UI Buttons and Text, and pumpkin MovieClip and TextField objects
 * display-list style calls such as visible, alpha, gotoAndStop, addChild and getChildByName. Most
 * of them come down to SetActive on the GameObject or to a CanvasGroup alpha. The string form of
 * gotoAndStop hands the label to a PlayerScript on the same object, which picks the panel to show.
 * Several frame and playback calls ignore their arguments or have empty bodies.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using pumpkin.events;
using pumpkin.geom;
using pumpkin.swf;
using pumpkin.display;
using pumpkin.text;
using pumpkin.tween;

public static class MyExtension {

    /// <summary>
    /// Clearing the listeners first means calling this again on the same button replaces the
    /// earlier callback instead of adding a second one.
    /// </summary>
    public static void SetAction(this Button btn, UnityAction call)
    {
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(call);
    }

    //this method the same as actionscript extend
    public static bool visible(this GameObject go) { return go.activeSelf; }
    /// <summary>
    /// Setting visible only toggles the object's own active flag. A child of an inactive parent
    /// stays hidden even after visible(true).
    /// </summary>
    public static void visible(this GameObject go, bool bV) { go.SetActive(bV); }

	/// <summary>
	/// Forwards the label to PlayerScript.gotoAndStop when the object has one. Without that
	/// component the call does nothing and the object's active state is left alone.
	/// </summary>
	public static void gotoAndStop( this GameObject go, string msg )
	{
        PlayerScript mc = go.GetComponent<PlayerScript>();
        if (null != mc)
        {
            mc.gotoAndStop(msg);
        }
    }
    /// <summary>
    /// The label is ignored. Every gotoAndPlay and int gotoAndStop overload just activates the
    /// object.
    /// </summary>
    public static void gotoAndPlay( this GameObject go, string msg )
    {
        go.SetActive(true);
	}
	public static void gotoAndPlay( this GameObject go, int frame )
	{
        go.SetActive(true);
    }
    public static void gotoAndStop(this GameObject go, int frame)
    {
        go.SetActive(true);
    }
    /// <summary>
    /// play, stop and addFrameScript have empty bodies, so calling them has no effect.
    /// </summary>
    public static void play(this GameObject go)
	{
        
	}

    public static void stop( this GameObject go )
	{

	}
    public static void addFrameScript(this GameObject go, string msg, MovieClipPlayer.FrameCallback callback)
    {
    }

    public static bool visible(this Button go) { return go.gameObject.activeSelf; }
    public static void visible(this Button go, bool bV) { go.gameObject.SetActive(bV); }

    public static bool visible(this Text go) { return go.gameObject.activeSelf; }
    public static void visible(this Text go, bool bV) { go.gameObject.SetActive(bV); }
    public static bool visible(this MovieClip clip) { return clip.visible; }
    public static void visible(this MovieClip clip, bool b) { clip.visible = b; }
    public static bool visible(this TextField clip) { return clip.visible; }
    public static void visible(this TextField clip, bool b) { clip.visible = b; }

    public static float alpha(this MovieClip clip) { return clip.alpha; }
    public static void alpha(this MovieClip clip, float fVal) { clip.alpha = fVal; }

    /// <summary>
    /// Reads alpha from a CanvasGroup and returns 1.0 when there is none. Because the setter then
    /// does nothing, alpha(0.5f) followed by alpha() on such an object still returns 1.0.
    /// </summary>
    public static float alpha(this GameObject clip)
    {
        CanvasGroup alphaGrp = clip.GetComponent<CanvasGroup>();
        if (alphaGrp != null) { return alphaGrp.alpha; }
        return 1.0f;
    }
    public static void alpha(this GameObject clip, float fVal)
    {
        CanvasGroup alphaGrp = clip.GetComponent<CanvasGroup>();
        if (alphaGrp != null) { alphaGrp.alpha = fVal; }
    }

    /// <summary>
    /// Same CanvasGroup lookup as the GameObject version, done through the button's component.
    /// </summary>
    public static float alpha(this Button clip)
    {
        CanvasGroup alphaGrp = clip.GetComponent<CanvasGroup>();
        if (alphaGrp != null) { return alphaGrp.alpha; }
        return 1.0f;
    }
    public static void alpha(this Button clip, float fVal)
    {
        CanvasGroup alphaGrp = clip.GetComponent<CanvasGroup>();
        if( alphaGrp != null) { alphaGrp.alpha = fVal; }
    }



    /// <summary>
    /// The stage argument is unused. addChild and removeChild only activate or deactivate the
    /// object.
    /// </summary>
    public static void addChild( this Stage stage, GameObject go )
	{
        go.SetActive(true);
	}

	public static void removeChild( this Stage stage, GameObject go )
	{
        go.SetActive(false);
	}

	/// <summary>
	/// Searches direct children only, and the first child whose name matches wins because of the
	/// break. Results exist only for T of GameObject, Button or Text. Any other T, no matching
	/// child, or a match without that component gives null.
	/// </summary>
	public static T getChildByName<T>( this GameObject go, string name ) where T : UnityEngine.Object
	{
		T obj = null;

		for( int i = 0; i < go.transform.childCount; i++ )
		{
			Transform childT = go.transform.GetChild(i);
			if( childT.name == name )
			{
                if (typeof(T) == typeof(GameObject))
                {
                    // Casting through object is needed because C# does not allow a direct cast
                    // from a concrete type to the generic T.
                    object tOb = childT.gameObject;
                    obj = (T)tOb;
                }
                else if (typeof(T) == typeof(Button))
                {
                    object tOb = childT.GetComponent<Button>();
                    obj = (T)tOb;
                }
                else if (typeof(T) == typeof(Text))
                {
                    object tOb = childT.GetComponent<Text>();
                    obj = (T)tOb;
                }
				break;
			}

		}

		return obj;
	}

}

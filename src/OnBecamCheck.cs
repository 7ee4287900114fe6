/*
 * Keeps a flag set while this object's renderer is visible to any camera.
 */
using UnityEngine;

public class OnBecamCheck : MonoBehaviour {
	public bool isShowSceneIn;
	 void OnBecameVisible()
	 {
	 	isShowSceneIn=true;
	 }
	 void OnBecameInvisible()
	 {
	 	isShowSceneIn=false;
	 }
}

using UnityEngine;

public class AnimatedObstacle : MonoBehaviour {

	public Animation animComp;
    /// <summary>
    /// Plays the default clip of animComp when a child trigger is entered.
    /// </summary>
    void OnChildTriggerEnter()
    {
        animComp.Play();
    }
	// Use this for initialization
	void Awake () {
	
	}


	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

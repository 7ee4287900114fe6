/*
 * Spins the assigned RectTransform about Z at speed degrees per second, accumulating angle from
 * zero in Start.
 */
using UnityEngine;

public class RoateAroundZ : MonoBehaviour {

    public RectTransform rect_transfrom;

    private float angle;

    /// degree per second
    public float speed = 60.0f;

	void Start () {

        angle = 0;

    }

    void Update()
    { 
    
        angle += speed * Time.deltaTime;

        //angle normalize from 0 to 360
        if (angle > 360.0f)
        {
            // Wraps the angle once, e.g. 350 plus a 20-degree step gives 370, which becomes 10.
            angle -= 360.0f;
        }

        rect_transfrom.transform.eulerAngles = new Vector3(0.0f, 0.0f, angle);
    }


}

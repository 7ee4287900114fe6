/*
 * Each frame, this component turns the mouse position into an aim result and stores it in one
 * AimInfo that other code reads through GetLastAim. A ray from the main camera finds the first
 * collider not tagged "Player" and takes the aimed point and object from it. Awake finds the
 * camera, the tagged player and its WeaponsManager once. Update then runs either a single camera
 * cast or a two-step cast that aims again from the weapon's shoot point. Any aimed point with a
 * lower z than the player is discarded.
 */
using UnityEngine;

using DALTETEC.Core;



[AddComponentMenu("Zero Gravity/Weapons/MouseAim")]
public class MouseAim : MonoBehaviour {
    
    private const int MOUSE_LEFT = 0;

    public bool showDebugGraphics = false;
    
    

    /// <summary>
    /// Maximum reach of the sphere casts, and the distance of the fallback point placed along the
    /// ray when nothing valid is hit.
    /// </summary>
    private float rayLength = 500.0F;
    /// <summary>
    /// Sphere casts with this radius catch colliders that a thin ray would just miss.
    /// </summary>
    private float sphereCastRadius = 0.25F;
    private bool aimIsEnabled = true;

    
    private Camera mainCamera;
    private GameObject player;
    private WeaponsManager weaponsManager;

    private bool doubleRaycastAim;
    /// <summary>
    /// Created once in Awake and overwritten in place every frame, so a reference from GetLastAim
    /// keeps showing the newest aim.
    /// </summary>
    private AimInfo lastAim;

    
    
    
    // Debug stuff
    private Ray debugRay_Camera;
    private Ray debugRay_Weapon;




    
    /// <summary>
    /// Returns the shared instance, not a snapshot, so a caller must copy its values if they must
    /// last past this frame.
    /// </summary>
    public AimInfo GetLastAim() {
        return lastAim;
    }



    private void SwitchToSingleRaycastAim() {
        doubleRaycastAim = false;
    }

    private void SwitchToDoubleRaycastAim() {
        doubleRaycastAim = true;
    }







    
    /// <summary>
    /// FindWeaponsManager reads player, so FindPlayer must run before it.
    /// </summary>
    void Awake () {
        FindMainCamera();
        FindPlayer();
        FindWeaponsManager();

        lastAim = new AimInfo();
        
        
        // Double mode is the default, and the switch methods change it for later frames.
        doubleRaycastAim = true;
        SetupDebugSphere();
	}
    
    private void FindMainCamera() {
        GameObject mainCameraGameObject = GameObject.FindGameObjectWithTag("MainCamera");
        Asserts.Assert(mainCameraGameObject != null, "MouseAim - could not find GameObject with tag \"MainCamera\".");
        mainCamera = mainCameraGameObject.GetComponent<Camera>();
        Asserts.Assert(mainCamera != null, "MouseAim - GameObject with tag \"MainCamera\" does not contain a Camera component.");
    }
    
    private void FindPlayer() {
        player = GameObject.FindGameObjectWithTag("Player");
        Asserts.Assert(player != null, "MouseAim - Could not find GameObject with tag \"Player\".");
    }
    
    private void FindWeaponsManager() {
        weaponsManager = player.GetComponent<WeaponsManager>();
        Asserts.Assert(weaponsManager != null, "MouseAim - Could not find WeaponsManager on Player.");
    }
    
    private void SetupDebugSphere() {

    }




    
    void Update () {
        AimUpdate();
    }

    private void AimUpdate() {
        if (!aimIsEnabled) {
            return;
        }
        if (doubleRaycastAim) {
            DoubleRaycastUpdate();
        }
        else {
            SingleRaycastUpdate();
        }
	}

    private void SingleRaycastUpdate() {

        bool isAimingSomething = false;
        GameObject aimedObject = null;
        Vector3 aimedPoint = Vector3.zero;
        
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        debugRay_Camera = ray;
        debugRay_Weapon = ray;

        // Fallback aim point when nothing valid is hit. With the ray 500 units long, it lies 500
        // units from the camera in the mouse direction.
        Vector3 fartherPoint = ray.origin + (ray.direction * rayLength);
        aimedPoint = fartherPoint;

        RaycastHit hit;

        if (Physics.SphereCast(ray, sphereCastRadius, out hit, rayLength) && hit.collider.tag != "Player") {
            
            isAimingSomething = true;
            
            // The reported object is the direct parent of the hit collider, one level up, so an
            // object built from child colliders is reported as that parent.
            if (hit.collider.transform.parent != null) {
                aimedObject = hit.collider.transform.parent.gameObject;
            }
            else {
                aimedObject = hit.collider.gameObject;
            }

            aimedPoint = hit.point;
        }
        
        if (aimedPoint.z < player.transform.position.z) { // Avoid the possibility of aiming the player
            isAimingSomething = false;
            aimedObject = null;
            aimedPoint = fartherPoint;
        }
        
        DrawDebugSphere(aimedPoint);
        // The result is written even on a miss, so a miss clears the previous frame's target.
        lastAim.Set(isAimingSomething, aimedObject, aimedPoint);
        DrawDebugLine(isAimingSomething);
        SetDebugSphereColor(isAimingSomething);
    }



    private void DoubleRaycastUpdate() {

        bool isAimingSomething = false;
        GameObject aimedObject = null;
        Vector3 aimedPoint = Vector3.zero;
        
        Ray firstRay = mainCamera.ScreenPointToRay(Input.mousePosition);
        debugRay_Camera = firstRay;

        Vector3 fartherPoint = firstRay.origin + (firstRay.direction * rayLength);
        aimedPoint = fartherPoint;

        RaycastHit hit;
        // This first cast has no distance limit and no radius. It only picks the point under the
        // mouse that the weapon should face.
        if (Physics.Raycast(firstRay, out hit) && hit.collider.tag != "Player") {
            aimedPoint = hit.point;
        }
        
        // This is the same point as fartherPoint, computed again as the fallback for the second
        // cast.
        Vector3 originPos = firstRay.origin + (firstRay.direction * rayLength);
        Vector3 destPos = weaponsManager.WeaponShootPoint;
        // Unity normalizes the direction, so the second ray runs from the shoot point through the
        // point picked by the camera. Anything between the weapon and that point becomes the real
        // target.
        Ray secondRay = new Ray(destPos, aimedPoint - destPos);

        aimedPoint = originPos;

        // Only this cast from the weapon decides the aimed object, while a hit from the first cast
        // sets the direction alone.
        if (Physics.SphereCast(secondRay, sphereCastRadius, out hit, rayLength) && hit.collider.tag != "Player") 
        {
            
            isAimingSomething = true;
            
            if (hit.collider.transform.parent != null) 
            {
                aimedObject = hit.collider.transform.parent.gameObject;
            }
            else 
            {
                aimedObject = hit.collider.gameObject;
            }

            aimedPoint = hit.point;
        }

        debugRay_Weapon = secondRay;
        
        // This runs after the second cast, so a point behind the player also discards the object
        // hit.
        if (aimedPoint.z < player.transform.position.z) { // Avoid the possibility of aiming the player
            isAimingSomething = false;
            aimedObject = null;
            aimedPoint = originPos;
        }
        
        DrawDebugSphere(aimedPoint);
        lastAim.Set(isAimingSomething, aimedObject, aimedPoint);
        DrawDebugLine(isAimingSomething);
        SetDebugSphereColor(isAimingSomething);
    }
    
    private void DrawDebugSphere(Vector3 hitPoint) {
        if (showDebugGraphics == false) {
            return;
        }
        
    }
    
    private void DrawDebugLine(bool isAimingSomething) {
        if (showDebugGraphics == false) {
            return;
        }
        
    }
    
    private void SetDebugSphereColor(bool isAimingSomething) {
        if (showDebugGraphics == false) {
            return;
        }
        
    }


    

    public class AimInfo {
        private bool isAimingSomething;
        private GameObject aimedObject;
        private Vector3 aimedPoint;
        
        public AimInfo() {
            Reset();
        }
        
        public bool IsAimingSomething {
            get { return isAimingSomething; }
        }
        
        public GameObject AimedObject {
            get { return aimedObject; }
        }
        
        public Vector3 AimedPoint {
            get { return aimedPoint; }
        }
        
        public void Reset() {
            isAimingSomething = false;
            aimedObject = null;
            aimedPoint = Vector3.zero;
        }
        
        public void Set(bool isAimingSomething, GameObject aimedObject, Vector3 aimedPoint) {
            this.isAimingSomething = isAimingSomething;
            this.aimedObject = aimedObject;
            this.aimedPoint = aimedPoint;
        }

        /// <summary>
        /// Checks the tag of the stored object, which is the parent's tag when the collider had a
        /// parent. A miss or a null object returns false.
        /// </summary>
        public bool IsAimingAtEnemy() {
            if (isAimingSomething == false || aimedObject == null) {
                return false;
            }
            switch (aimedObject.tag) {
            case "Enemy_Small":
            case "Enemy_Medium":
            case "Enemy_Big":
            case "Enemy_Turret":
            case "Enemy_Kamikaze":
                return true;
            }
            return false;
        }
    }


}

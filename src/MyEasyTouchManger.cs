/*
 * Picks the enemy to aim at, moves a reticle over it on a canvas, and turns horizontal touch
 * swipes into left and right player commands. Awake caches scene objects and hides the reticle.
 * Start subscribes to the spawn event, so CheckTarget runs on each raised spawn, and it can also
 * be called directly. The chosen enemy and its screen position are shared state read by GetRay,
 * GetCurEnemy and selectEnemyNoEmpty. In this class the static canShoot flag changes together with
 * the reticle's visibility.
 */
using System.Collections.Generic;
using UnityEngine;

public class MyEasyTouchManger : MonoBehaviour {

    private EasyJoystick easyJoy;
    private float sceen_w;
    private float sceen_h;
    private float curSceen_w;
    private float curSceen_h;
    private Vector3 _pos;
    private Transform zhunxing; //准星
    private RectTransform canv;


    private Vector2 scene_x_Limit;
    private Vector2 scene_y_Limit;
    //当前目标敌人
    private Enemy curTargetEnemy;
    public static MyEasyTouchManger Instance;
    private EnemyManager enemyManager;
    private List<Enemy> enemyList;
    public static bool canShoot = true;

    public event OnEnemySpawnHandle OnEnemySpawnEvent;

    /// <summary>
    /// Raises the spawn event and passes the list by reference to each handler. Nothing happens
    /// when there are no subscribers.
    /// </summary>
    public void OnEnemySpawn(object sender,ref List<Enemy> list)
    {
        if(OnEnemySpawnEvent!=null)
        {
            OnEnemySpawnEvent(sender,ref list);
        }
    }

    PlayerInputs playerInput;
    public Vector3 Pos
    {
        get
        {
            return _pos;
        }
    }



    bool touchCd = false;




    private void Awake()
    {
        Instance = this;
        easyJoy = GetComponentInChildren<EasyJoystick>();
        sceen_w = Screen.width;
        sceen_h = Screen.height;
        zhunxing = GameObject.Find("zhunxing").transform;
        zhunxing.gameObject.SetActive(false);
        canShoot = false;
        canv = zhunxing.parent.GetComponent<RectTransform>();
        Debug.Log(sceen_w + "_" + sceen_h);
        playerInput = FindObjectOfType<PlayerInputs>();


        player = GameObject.FindGameObjectWithTag("Player");
        mouseAim = player.GetComponent<MouseAim>();

    }


    private void Start()
    {

        // The starting aim point is the world point at screen centre on the far clip plane. It is
        // used until CheckTarget finds a target.
        _pos = Camera.main.ScreenToWorldPoint(new Vector3(sceen_w / 2, sceen_h / 2, Camera.main.farClipPlane));
        float x_max = Camera.main.ScreenToWorldPoint(new Vector3(sceen_w, 0, Camera.main.nearClipPlane)).x; //右侧边距

        float x_min = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, Camera.main.farClipPlane)).x;   //左侧边距





        scene_x_Limit = new Vector2(x_min, x_max);
        // The limits that remain are half the canvas size divided by 100 in each direction. A
        // 1920×1080 canvas gives x (-9.6, 9.6) and y (-5.4, 5.4).
        scene_x_Limit = new Vector2(-canv.sizeDelta.x / 2, canv.sizeDelta.x / 2) / 100;

        float y_max = Camera.main.ScreenToWorldPoint(new Vector3(0, sceen_h, Camera.main.farClipPlane)).y; //上边界
        float y_min = Camera.main.ScreenToWorldPoint(new Vector3(0, 0, Camera.main.farClipPlane)).y;   //下边界


        scene_y_Limit = new Vector2(y_max, y_min);
        scene_y_Limit = new Vector2(-canv.sizeDelta.y / 2, canv.sizeDelta.y / 2) / 100;



        enemyManager = FindObjectOfType<EnemyManager>();


        // The subscription happens in Start, not Awake, so spawn notifications raised before Start
        // are not handled here.
        OnEnemySpawnEvent += OnEnemySpawnNotif;
    }

    private void OnEnemySpawnNotif(object sender, ref List<Enemy> list)
    {
        // CheckTarget replaces this list again with the enemy manager's active enemies.
        enemyList = list;
        CheckTarget();
    }
     
    private void JieChuTouchCd()
    {
        touchCd = false;
    }


    private void OnDestroy()
    {
        // Cancels a pending cooldown reset that was scheduled by Update.
        CancelInvoke();
    }
    public bool isTouchAreaIn(Vector2 pos)
    {
        // Only touches in the bottom third of the screen count. The height is divided as integers,
        // so a height of 1080 gives a 360-pixel band.
        return pos.y < Screen.height / 3;

    }
    private void Update()
    {
        // Only the first touch is read. Once a swipe sends a command, touchCd blocks further
        // swipes until JieChuTouchCd clears it 0.5 seconds later. A touch with no horizontal
        // movement sends nothing.
        if (Input.touchCount > 0 
        && isTouchAreaIn(Input.touches[0].position)
        && touchCd == false)
        {
            if (Input.touches[0].deltaPosition.x < 0)
            {
                playerInput.SendLeft();
                touchCd = true;
                Invoke("JieChuTouchCd", .5f);
            }
            else if (Input.touches[0].deltaPosition.x > 0)
            {
                playerInput.SendRight();
                touchCd = true;
                Invoke("JieChuTouchCd", .5f);
            }
        }
    }

    public void CheckTarget()
    {

        enemyList = enemyManager.ActiveEnemies;
        // With no enemies the reticle is hidden and canShoot is cleared, but curTargetEnemy keeps
        // its old value.
        if (enemyList == null || enemyList.Count == 0)
        {
            if (canShoot == true)
            {
                canShoot = false;
                zhunxing.gameObject.SetActive(false);
            }
            return;

        }
        else
        {
            if (canShoot == false)
            {
                canShoot = true;
                zhunxing.gameObject.SetActive(true);
            }
        }

        // Element 0 is the starting candidate without the alive and visible check. Later entries
        // that are alive and visible replace it if it is dead or hidden, or if they are at smaller z.
        curTargetEnemy = enemyList[0];
        for (int i = 1; i < enemyList.Count; i++)
        {
            if (enemyList[i].ImAlive && enemyList[i].onBecamCheck.isShowSceneIn)
            {
                if (!curTargetEnemy.ImAlive || !curTargetEnemy.onBecamCheck.isShowSceneIn || curTargetEnemy.transform.position.z > enemyList[i].transform.position.z)
                {
                    curTargetEnemy = enemyList[i];
                }
            }
        }

        _pos = curTargetEnemy.transform.position;

        Vector3 _targetPos = Camera.main.WorldToScreenPoint(curTargetEnemy.transform.position);


        // Turns the target's screen position into an offset from centre between -0.5 and 0.5, then
        // scales it by the canvas size. On a 1080-wide screen, a target at x 810 gives 0.25, which
        // moves the reticle 480 units right on a 1920-wide canvas.
        float x = _targetPos.x / sceen_w - 0.5f;
        float y = _targetPos.y / sceen_h - 0.5f;
        // GetRay later casts through this same screen point.
        curSceen_w = _targetPos.x;
        curSceen_h = _targetPos.y;
        zhunxing.localPosition = new Vector2(canv.sizeDelta.x * x, canv.sizeDelta.y * y);
    }
    MouseAim mouseAim;
    GameObject player;



    public Ray GetRay()
    {
        // Until a target has been found, the stored point is (0, 0), the bottom-left corner of the
        // screen.
        return Camera.main.ScreenPointToRay(new Vector3(curSceen_w, curSceen_h, Camera.main.farClipPlane));
    }
    RaycastHit _hit;
    public Enemy GetCurEnemy()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Casts from the mouse position against the Enemy layer only, up to the far clip distance.
        // On a miss the previous target is returned, and it may be null.
        if (Physics.Raycast(ray, out _hit, Camera.main.farClipPlane, 1 << LayerMask.NameToLayer("Enemy")))
        {
            curTargetEnemy = _hit.collider.GetComponentInParent<Enemy>();
        }
        return curTargetEnemy;
    }
    bool isEnemyHad;
    public bool selectEnemyNoEmpty()
    {
        // The target is kept only if it exists, is alive and is visible. When the last aim point
        // is not zero, that point must also lie beyond the player in z. Otherwise the target is
        // cleared to null.
        isEnemyHad = curTargetEnemy != null && curTargetEnemy.ImAlive && curTargetEnemy.onBecamCheck.isShowSceneIn;

        if (mouseAim.GetLastAim().AimedPoint != Vector3.zero && isEnemyHad)
        {
            isEnemyHad = isEnemyHad && mouseAim.GetLastAim().AimedPoint.z > player.transform.position.z;
        }
        if (isEnemyHad == false)
        {
            curTargetEnemy = null;
        }
        return isEnemyHad;
    }
    public void ResetMouseAim()
    {
        mouseAim.GetLastAim().Reset();
    }
}

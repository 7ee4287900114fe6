/*
 * Keeps one UI controller alive across scene loads: Awake keeps the first instance, destroys later
 * copies and applies the saved sound setting. Start wires the two arrow buttons to OnCtrlLeft and
 * OnCtrlRight. OnIngameEnter caches the Player-tagged object's PlayerInputs, and OnIngameExit
 * clears it. Arrow presses are forwarded only while that reference is set and it reports that
 * input is allowed.
 */
using UnityEngine;
using UnityEngine.UI;
using pumpkin.display;
using pumpkin.events;
using pumpkin.swf;
using pumpkin.tween;
using pumpkin.text;
public class NewGameUI:MonoBehaviour
{
	[Header("mcStartpage")]
	//start page movieclip for HAPPY LANDING animation
	[SerializeField]
	public GameObject mcStartpageAnim;
	//start page movieclip for PLAY, BUY AND MORE GAME button.
	public GameObject mcStartpage;
	public GameObject mcSPPopup;
	public GameObject mcRewAnimFlare;

    public GameObject mcIngame;

    public GameObject mcReachTeleport;
    //cross hair used in this scene
    public GameObject mcCrosshair;

    public GameObject mcOffgame;

    //help as you play for player
    public GameObject mcOffgameHelp;

    //left and right arrow button
    public Button leftArrow;
    public Button rightArrow;

    private PlayerInputs m_PlayerInputs;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            // sound_setting stores 0 for on and 1 for off, and a missing key reads as 0, so sound
            // starts on.
            int nSoundSetting = PlayerPrefs.GetInt("sound_setting", 0);
            bool bSoundOn = 0 == nSoundSetting;
            SetSound(bSoundOn);
        }
        else {
            // Only the first instance survives, so Instance keeps pointing at it.
            Destroy(gameObject);
        }
    }

	void Start ()
	{
        leftArrow.SetAction(OnCtrlLeft);
        rightArrow.SetAction(OnCtrlRight);
	}

	void Update ()
	{

	}

    public void OnIngameEnter()
    { 
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        // A Player-tagged object must exist when this runs. Otherwise player is null and the
        // GetComponent call throws.
        m_PlayerInputs = player.GetComponent<PlayerInputs>();
    }

    public void OnIngameExit()
    {
        m_PlayerInputs = null;
    }

    public void OnLoadingEnter()
    {
        
    }

    public void OnBtnSound()
    {
        int nSoundSetting = PlayerPrefs.GetInt("sound_setting", 0);
        bool bSoundOn = 0 == nSoundSetting;
        // Flips the stored state, e.g. stored 0 reads as on, becomes off, and 1 is written back.
        bSoundOn = !bSoundOn;
        PlayerPrefs.SetInt("sound_setting", bSoundOn ? 0 : 1);
        SetSound(bSoundOn);
    }

    private void SetSound(bool bSoundOn)
    {
        SoundsManager.Instance.SoundsActive = bSoundOn;
        SoundsManager.Instance.MusicActive = bSoundOn;
    }


	public void OnBtnMoreGame()
	{
    
	}


	public void OnBtnPlay()
	{
        
	}

    private bool CanInput()
    {
        // The null test comes first, so presses before OnIngameEnter or after OnIngameExit are
        // ignored without touching PlayerInputs.
        return m_PlayerInputs != null && m_PlayerInputs.CanInput();
    }


    public void OnCtrlLeft()
    {
        if (CanInput())
        {
            m_PlayerInputs.SendLeft();
        }
    }

    public void OnCtrlRight()
    {
        if (CanInput())
        {
            m_PlayerInputs.SendRight();
        }
    }
    public static NewGameUI Instance = null;

}

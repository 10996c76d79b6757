/*
 * Plays the ending once LaunchEnd is called: the player is frozen, the camera turns to this
 * object, an enemy is spawned, the screen flashes, the player is moved and the enemy dies, then a
 * second flash shows the end sprite and Altar.Win runs 3.5 seconds later. Update drives the stages
 * through MainUpdate, each stage installing the next, and Timer counts seconds within a stage from
 * 0 to 1.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.SceneManagement;



public class Win_Script : MonoBehaviour {

    [SerializeField]
    Sprite TextEnd;

	[SerializeField]
	private GameObject Ennemy;
    [SerializeField]
    private Transform PosPlayer;
    [SerializeField]
    private Image ScreenFlash;
    public static Win_Script Instance;

    public bool Event = false;

    private GameObject Player; 
    private GameObject Miror;
    private Transform TargetCam;
    private Animator GapGirlAnmtr;
    private float Timer;

    private System.Action MainUpdate;

    private PlayerController PlayerCntrllr;
    private Material MatCorpsDeBibiche;


    [SerializeField]
    private ParticleSystem EmitterAltar;


    private Quaternion OriginalCamOrientation = new Quaternion();
    private Quaternion FinalOrientation = new Quaternion();
    private Quaternion ResetCamOrientation = new Quaternion();
    // Use this for initialization
    void Start () {
        Instance = this;
    }
	
	// Update is called once per frame
	void Update () {
        if(Input.GetKeyDown(KeyCode.W))
        {
            ChildClass.iAmuletCount = 5;
        }
        if (MainUpdate != null)
            MainUpdate();
	}

    /// <summary>
    /// Relies on Start having set Instance first.
    /// </summary>
    public static void LaunchEnd()
    {
        Instance.Init();
    }

    void Init()
    {
        Player = ChildClass.ChildInstance.gameObject;
        Miror = gameObject;

        PlayerCntrllr = Player.GetComponent<PlayerController>();
        PlayerCntrllr.LockControl = true;
        PlayerCntrllr.Stop();

        EmitterAltar.Play();


        OriginalCamOrientation = Camera.main.transform.rotation;
        ResetCamOrientation = Camera.main.transform.localRotation;
        // The target rotation is fixed here, so later movement does not change it.
        FinalOrientation = Quaternion.LookRotation(Miror.transform.position - Camera.main.transform.position);

        Timer = 0;

        MainUpdate = new System.Action(LookAtMiror);
    }

    void LookAtMiror()
    {
        // Timer grows by deltaTime, so the turn takes about one second and the stage switches on
        // the first frame Timer reaches 1.
        Camera.main.transform.rotation = Quaternion.Slerp(OriginalCamOrientation, FinalOrientation, Timer);
        Timer += Time.deltaTime;
        
        if(Timer >= 1)
        {
            MainUpdate = new System.Action(FlashMiror);
            Timer = 0;

            GapGirlAnmtr = Instantiate(Ennemy).GetComponent<Animator>();

            TargetCam = GameObject.FindGameObjectWithTag("CamTarget").transform;

            // The AI controller's object is destroyed here, so later stages cannot use
            // AI_Controller.controller.
            Destroy(AI_Controller.controller.gameObject);

        }
    }

    void FlashMiror()
    {
        // Alpha follows Timer, fading the flash in over about one second before it is reset to 0.
        ScreenFlash.color = new Color(ScreenFlash.color.r, ScreenFlash.color.g, ScreenFlash.color.b, Timer);

        Timer += Time.deltaTime;

        if(Timer >= 1)
        {
            ScreenFlash.color = new Color(ScreenFlash.color.r, ScreenFlash.color.g, ScreenFlash.color.b, 0);

            Player.transform.position = PosPlayer.position;
            Player.transform.rotation = PosPlayer.rotation;

            
            Camera.main.transform.localRotation = ResetCamOrientation;

            GapGirlAnmtr.SetBool("Die", true);

            MainUpdate = new System.Action(KillEnnemy);
            Timer = 0;
        }
    }

    void KillEnnemy()
    {
        Camera.main.transform.LookAt(TargetCam);

        // Event is public and set outside this class; until then the camera tracks CamTarget each
        // frame.
        if (Event)
        {
            Timer = 0;
            MainUpdate = new System.Action(Flash2);
            
        }
    }

    void Flash2()
    {
        ScreenFlash.color = new Color(ScreenFlash.color.r, ScreenFlash.color.g, ScreenFlash.color.b, Timer);

        Timer += Time.deltaTime;

        if (Timer >= 1)
        {
            // Clearing MainUpdate keeps the flash opaque with the end sprite until ReturnToMenu
            // runs.
            ScreenFlash.sprite = TextEnd;
            Destroy(GapGirlAnmtr.gameObject);
            MainUpdate = null;
            Invoke("ReturnToMenu", 3.5f);
            Timer = 1;

            
        }
    }

    void ReturnToMenu()
    {
        Altar.Win();
    }
}

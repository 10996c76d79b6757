/*
 * Runs this character each frame. It reads input flags from the PlayerController on the same
 * object, moves the Rigidbody, turns the body and the camera, resizes the capsule for standing,
 * sneaking or crawling, and spends or refills stamina. A camera raycast picks the object to
 * interact with and sets the prompt text, and pressing activate then calls Action to open doors,
 * hide, or pick items into RightHand. Held items leave through Throw or Drop, and a held amulet
 * goes to a set Altar through DropAmulet. While bIsFreeze is set, movement stops and a button-mash
 * escape (testfuite) runs with camera shake and an animated prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChildClass : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so it points at the most recently awoken instance; SwitchLanternLight reads
    /// the held item through this rather than through the calling instance.
    /// </summary>
    public static ChildClass ChildInstance;

    [SerializeField] private Material MatLanternOff;

    [SerializeField] private Material MatLanternOn;

    [SerializeField] private AudioClip GongSound;

    [SerializeField] private Sprite SpriteSouris;

    [SerializeField] private Sprite SpriteManette;

    public PlayerController controller;

    public float fMouseSensitivity = 2f;

    /// <summary>
    /// These pitch limits clamp the x component of the camera's local quaternion, not degrees; for
    /// a pure pitch, 0.6 is about 74 degrees (2 × asin 0.6).
    /// </summary>
    private float fCameraAngleXMin = -0.6f;

    private float fCameraAngleXMax = 0.6f;

    /// <summary>
    /// Running drains 20 per second and resting refills 10 per second, so a full bar lasts 5 s of
    /// running and a refill from 0 takes 10 s.
    /// </summary>
    public float fStamina = 100f;

    /// <summary>
    /// Speeds are in units per second; Update picks one per frame, starting from fWalkSpeed, and
    /// multiplies the clamped input by it in MovePosition.
    /// </summary>
    private float fAimingSpeed = 1f;

    private float fSneakingSpeed = 1f;

    private float fCrawlingSpeed = 0.4f;

    private float fRunSpeed = 3f;

    private float fWalkSpeed = 1.5f;

    /// <summary>
    /// Capsule heights; every resize also sets the center to half the height, so the capsule's
    /// bottom stays at the object's origin.
    /// </summary>
    private float fColliderStandingSize = 1.2f;

    private float fColliderSneakingSize = 0.7f;

    private float fColliderCrawlingSize = 0.2f;

    /// <summary>
    /// Object hit by this frame's interaction raycast; null when nothing is hit or when an Altar is
    /// set.
    /// </summary>
    public GameObject goTarget;

    private Animator CurrentDoor;

    private Transform CurrentHiddenPos;

    public Camera MainCamera;

    /// <summary>
    /// Seconds spent in the current freeze; reset when the freeze ends.
    /// </summary>
    private float fTimeFreeze = 0;

    private Rigidbody rb;

    public bool bExhausted = false;

    public bool bCrawling = false;

    public bool bCaught = false;

    public bool bIsFreeze = false;

    public ItemClass Mirror;

    /// <summary>
    /// Rigidbody of the held item; null means an empty hand, in which case aiming shows the Mirror
    /// instead.
    /// </summary>
    public Rigidbody goItem;

    public Transform RightHand;

    public GameObject goAmulet;

    public static int iAmuletCount = 0;

    public bool bAmuletInHand = false;

    public bool bHidden { get; set; }

    private HidingSpot_Script CurrentHidingSpot;

    public RoomManager_Script CurrentRoom { get; set; }

    private Animator animator;
    /// <summary>
    /// Escape gauge filled by the Escape button during a freeze; above 10 it ends the freeze.
    /// </summary>
    public float jauge = 0;
    /// <summary>
    /// Gauge decay factor, set from nbchoppe in testfuite.
    /// </summary>
    public float multipler = 0;
    /// <summary>
    /// Set true each frozen frame; testfuite clears it when the gauge passes 10, which ends the
    /// freeze that same frame.
    /// </summary>
    private bool QTEescapeIsOn = false;
    private float timer;
    /// <summary>
    /// Number of freezes ended so far; each one lengthens the next freeze by 1 s and speeds up the
    /// gauge's decay.
    /// </summary>
    private int nbchoppe = 0;

    private CapsuleCollider capCollider;

    [SerializeField] private GameObject Pencher;

    private Transform TransMenu;

    /// <summary>
    /// Picks which of the two prompt sprites is shown next; it flips on every sprite change.
    /// </summary>
    private bool Frame = true;

    private float f_Volume = 1f;

    /// <summary>
    /// Caches sibling components. MenuManager.manager and GameManager.manager must already exist,
    /// because they are read here.
    /// </summary>
    void Awake()
    {
        ChildInstance = this;

        controller = GetComponent<PlayerController>();

        animator = GetComponent<Animator>();

        capCollider = GetComponent<CapsuleCollider>();

        rb = GetComponent<Rigidbody>();

        // Children 0 and 1 of this prompt hold the keyboard and gamepad escape images animated
        // during a freeze.
        TransMenu = MenuManager.manager.ActionDisplay2.transform;

        bHidden = false;

        if (GameManager.manager.bMultiGame)
        {
            // In a multiplayer game this camera only draws to the left half of the screen.
            MainCamera.rect = new Rect(0, 0, 0.5f, 1);
        }

        iAmuletCount = 0;
    }

    void Start()
    {

       

        MainCamera.transform.rotation *= Quaternion.Euler(0, 7, 0);

        // The AudioSource is created at runtime and used only by SoundFoot for the corridor step
        // sound.
        AS = gameObject.AddComponent<AudioSource>();
    }

    void Update()
    {
        // With an Altar set and an amulet held, activate places the amulet. goTarget is cleared on
        // Altar frames, so Action cannot run on the same press.
        if(controller.bActivate)
        {
            if (Altar != null)
            {
                if (goAmulet != null)
                {
                    DropAmulet();
                }
                
            }
        }



        // Resets to standing height each frame unless hidden; the sneak and crawl branches below
        // may shrink it again in the same frame.
        if (!animator.GetBool("bIsHidden"))
        {
            capCollider.height = fColliderStandingSize;
            capCollider.center = new Vector3(0, capCollider.height / 2, 0);
        }
        float CurrentTempSpeed = fWalkSpeed;

        // Shows the gamepad or keyboard variant of the action prompt icon.
        if (controller.JoyConnected)
        {

            MenuManager.manager.ActionDisplay.transform.GetChild(0).gameObject.SetActive(false);
            MenuManager.manager.ActionDisplay.transform.GetChild(1).gameObject.SetActive(true);



        }
        else
        {

            MenuManager.manager.ActionDisplay.transform.GetChild(0).gameObject.SetActive(true);
            MenuManager.manager.ActionDisplay.transform.GetChild(1).gameObject.SetActive(false);
        }





        // While caught, all movement, interaction and freeze logic is skipped; only the camera
        // roll reset at the end of Update runs.
        if (!bCaught)
        {



            if (!bIsFreeze)
            {

               
                MenuManager.manager.ActionDisplay2.gameObject.SetActive(false);


                // Running is allowed only when not exhausted and not crawling. Reaching 0 stamina
                // sets bExhausted, which blocks running until the bar is full again.
                if (controller.bRunning && !bExhausted && !bCrawling)
                {
                    CurrentTempSpeed = fRunSpeed;
                    fStamina -= Time.deltaTime * 20f;
                    animator.SetBool("bSneaking", false);
                    animator.SetBool("bRunning", true);
                    Mirror.gameObject.SetActive(false);
                    if (fStamina <= 0f)
                    {
                        bExhausted = true;
                    }
                }
                else
                {
                    animator.SetBool("bRunning", false);
                    // bExhausted clears only on a frame where stamina is already at 100 or more.
                    // Exhausted from 0, that takes about 10 s of not running.
                    if (fStamina < 100f)
                    {
                        fStamina += Time.deltaTime * 10f;
                    }
                    else if (bExhausted)
                    {
                        bExhausted = false;
                    }
                    // Crawling takes priority over aiming and sneaking and hides the hand.
                    if (bCrawling)
                    {
                        capCollider.height = fColliderCrawlingSize;
                        capCollider.center = new Vector3(0, capCollider.height / 2, 0);
                        RightHand.gameObject.SetActive(false);
                        CurrentTempSpeed = fCrawlingSpeed;
                    }
                    else if (!animator.GetBool("bIsHidden"))
                    {
                        RightHand.gameObject.SetActive(true);
                        // Aiming with an empty hand shows and uses the Mirror; with an item held,
                        // using throws it instead.
                        if (controller.bAiming)
                        {
                            if (goItem == null)
                            {
                                Mirror.gameObject.SetActive(true);
                            }
                            CurrentTempSpeed = fAimingSpeed;
                            if (controller.bUsing)
                            {
                                if (goItem == null)
                                {
                                    Mirror.Use();
                                }
                                else
                                {
                                    Throw();
                                }
                            }
                        }
                        else
                        {
                            Mirror.gameObject.SetActive(false);
                        }
                        if (controller.bSneaking)
                        {
                            capCollider.height = fColliderSneakingSize;
                            capCollider.center = new Vector3(0, capCollider.height / 2, 0);
                            animator.SetBool("bSneaking", true);
                            CurrentTempSpeed = fSneakingSpeed;
                        }
                        else
                        {
                            capCollider.height = fColliderStandingSize;
                            capCollider.center = new Vector3(0, capCollider.height / 2, 0);
                            animator.SetBool("bSneaking", false);
                        }
                    }
                }
                RaycastHit hit;
                // A set Altar takes priority over the raycast, so doors, items and hiding spots
                // cannot be targeted while it is set.
                if (this.Altar != null)
                {
                        goTarget = null;
                        if (goAmulet != null)
                        {
                            MenuManager.manager.ActionDisplay.gameObject.SetActive(true);
                            MenuManager.manager.ActionDisplay.text = "Place";
                        }
                        else
                        {
                            MenuManager.manager.ActionDisplay.gameObject.SetActive(false);
                        }
                }

                else if (Physics.Raycast(MainCamera.transform.position, MainCamera.transform.forward, out hit, 1.2f, (1 << 12)))
                {
                    // The ray only hits layer 12, within 1.2 units of the camera. Hiding spots and
                    // DoorScript_2 doors are found on the hit object's grandparent.
                    goTarget = hit.transform.gameObject;
                    MenuManager.manager.ActionDisplay.gameObject.SetActive(true);
                    if (goTarget.GetComponent<ItemClass>() != null)
                    {
                        goTarget.GetComponent<ItemClass>().Highlight();
                        MenuManager.manager.ActionDisplay.text = "Pick Up";
                    }
                    else if (goTarget.transform.parent.parent.GetComponent<HidingSpot_Script>() != null)
                    {
                        MenuManager.manager.ActionDisplay.text = (!animator.GetBool("bIsHidden")) ? "Hide" : "Get Out";
                    }
                    else if (goTarget.transform.parent.parent.GetComponent<DoorScript_2>() != null)
                    {
                        MenuManager.manager.ActionDisplay.text = (!goTarget.GetComponent<Animator>().GetBool("IsOpen")) ? "Open" : "Close";
                    }

                    else if (goTarget.GetComponent<DoorScript>() != null)
                    {
                        MenuManager.manager.ActionDisplay.text = (!goTarget.GetComponent<DoorScript>().animator.GetBool("bIsOpened")) ? "Open" : "Close";
                    }

                }
                else
                {
                    goTarget = null;
                    MenuManager.manager.ActionDisplay.gameObject.SetActive(false);
                }
                // Action dereferences goTarget, so it runs only when the raycast found something
                // this frame.
                if (controller.bActivate && goTarget != null)
                {
                    Action();
                }
                // Pitches the camera by the vertical look input, then clamps the quaternion's x
                // component to the limits above.
                MainCamera.transform.Rotate(Vector3.right * controller.fCameraV * fMouseSensitivity);
                Quaternion localRotation = MainCamera.transform.localRotation;
                localRotation.x = Mathf.Clamp(localRotation.x, fCameraAngleXMin, fCameraAngleXMax);
                MainCamera.transform.localRotation = localRotation;
                if (!animator.GetBool("bIsHidden"))
                {
                    // Input is clamped to 1 forward, 0.8 backward and 0.5 sideways. Example:
                    // walking full forward moves 1.5 units/s, and forward plus full strafe moves
                    // 1.5 × √1.25 ≈ 1.68 units/s.
                    rb.MovePosition(transform.position + (transform.forward * Mathf.Clamp(controller.fVertical, -0.8f, 1f) + transform.right * Mathf.Clamp(controller.fHorizontal, -0.5f, 0.5f)) * CurrentTempSpeed * Time.deltaTime);
                    transform.Rotate(Vector3.up * controller.fCameraH * fMouseSensitivity);
                }
                else
                {
                    // While hidden, the body stays put and yaw input turns only the camera, around
                    // the world up axis.
                    MainCamera.transform.Rotate(Vector3.up * controller.fCameraH * fMouseSensitivity, Space.World);
                }
                animator.SetFloat("fForward", controller.fVertical);
                animator.SetFloat("fStrafe", controller.fHorizontal);
                // The speed parameter is input magnitude × (speed − 0.5). Example: full forward
                // gives 1.0 when walking, 2.5 when running and 0.5 when sneaking or aiming.
                animator.SetFloat("fSpeed", new Vector2(Mathf.Clamp(controller.fVertical, -0.8f, 1f), Mathf.Clamp(controller.fHorizontal, -0.5f, 0.5f)).magnitude * (CurrentTempSpeed - 0.5f));
            }
            else
            {
                // Frozen branch: arm the escape flag, let testfuite possibly clear it, then jitter
                // the camera by up to ±0.02 on the quaternion's x and y components.
                QTEescapeIsOn = true;
                testfuite();
                fTimeFreeze += Time.deltaTime;
                float Diff = 0.04f;
                MainCamera.transform.localRotation = new Quaternion(MainCamera.transform.localRotation.x + (UnityEngine.Random.value - 0.5f) * Diff, MainCamera.transform.localRotation.y + (UnityEngine.Random.value - 0.5f) * Diff, MainCamera.transform.localRotation.z, MainCamera.transform.localRotation.w);


                // The freeze ends after 1 + nbchoppe seconds (1 s the first time, 2 s the second)
                // or as soon as the escape succeeds; ending it resets the camera, gauge and timers
                // and counts one more escape.
                if (fTimeFreeze > (1 * (1 + nbchoppe)) || !QTEescapeIsOn)
                {

                    MainCamera.transform.localRotation = Quaternion.identity;
                    bIsFreeze = false;
                    jauge = 0;
                    nbchoppe++;
                    fTimeFreeze = 0;
                    timer = 0;
                }

                if(!bCaught)
                {
                    MenuManager.manager.ActionDisplay2.gameObject.SetActive(true);
                }
                    

                print("IMAGEUH MANETTEUH: " + TransMenu.GetChild(0).gameObject.GetComponent<Image>().sprite);
                print("IMAGEUH KLAVIER: " + TransMenu.GetChild(1).gameObject.GetComponent<Image>().sprite);

                // The prompt alternates between two sprites every 0.15 s: Sprite3/Sprite4 on the
                // gamepad image and Sprite1/Sprite2 on the keyboard image.
                if (controller.JoyConnected)
                {

                    TransMenu.GetChild(0).gameObject.SetActive(false);
                    TransMenu.GetChild(1).gameObject.SetActive(true);

                    if (NextFrameTime <= Time.time)
                    {


                        TransMenu.GetChild(1).gameObject.GetComponent<Image>().sprite = Frame ? Sprite3 : Sprite4;
                        Frame = !Frame;
                        NextFrameTime = Time.time + 0.15f;

                    }

                }
                else
                {

                    TransMenu.GetChild(0).gameObject.SetActive(true);
                    TransMenu.GetChild(1).gameObject.SetActive(false);

                    if (NextFrameTime <= Time.time)
                    {
                        TransMenu.GetChild(0).gameObject.GetComponent<Image>().sprite = Frame ? Sprite1 : Sprite2;
                        Frame = !Frame;
                        NextFrameTime = Time.time + 0.15f;
                    }
                }
            }
        }
        // Removes any camera roll every frame, including when caught or frozen.
        MainCamera.transform.rotation = Quaternion.Euler(MainCamera.transform.rotation.eulerAngles.x, MainCamera.transform.rotation.eulerAngles.y, 0f);

    }

    [SerializeField] private Sprite Sprite1;

    [SerializeField] private Sprite Sprite2;

    [SerializeField] private Sprite Sprite3;

    [SerializeField] private Sprite Sprite4;

    /// <summary>
    /// Game time at which the freeze prompt next swaps its sprite.
    /// </summary>
    private float NextFrameTime;



    [SerializeField] private AudioClip AC_Foot;


    [SerializeField] private AudioClip AC_FootCorridor1;
    [SerializeField] private AudioClip AC_FootCorridor2;
    [SerializeField] private AudioClip AC_FootCorridor3;

    /// <summary>
    /// Game time before which the corridor step sound may not play again; it is set 2 s ahead each
    /// time the sound plays.
    /// </summary>
    private float RayTime;

    
    /// <summary>
    /// Casts 1.3 units down from the camera onto the Ground layer. A corridor hit also plays a
    /// corridor clip, at most every 2 s. Each hit then plays AC_Foot, with 0.5 as the last argument
    /// on tatami, 0.3 on sand and that argument left out elsewhere, which includes the corridor.
    /// </summary>
    void SoundFoot()
    {


        RaycastHit hit;
     
        if (Physics.Raycast(MainCamera.transform.position, -Vector3.up, out hit, 1.3f, LayerMask.GetMask("Ground")))
        {

            if (RayTime <= Time.time && hit.transform.CompareTag("Corridor"))
            {


                print("dans le couloir");
                AS.PlayOneShot(AC_FootCorridor1);
                RayTime = Time.time + 2;
               
            }

            if (hit.transform.CompareTag("Tatami"))
            {


                print("dans le tatami");
                EventSoundManager_Script.PlayOneShot(AC_Foot, null, false, 1, 0.5f);

            }
            else if (hit.transform.CompareTag("Sand"))
            {

                print("dans le sable");
                EventSoundManager_Script.PlayOneShot(AC_Foot, null, false, 1, 0.3f);
            }
            else
            {

                print("dans le couloir normal");
                EventSoundManager_Script.PlayOneShot(AC_Foot, null, false, 1);


            }

        }


    }


    [SerializeField] private AudioClip AC_AmuletPicked;



    private AudioSource AS;





    /// <summary>
    /// Runs once per frozen frame, so decay and gain are per frame, not scaled by time. Decay is
    /// 0.05 + 0.05 × nbchoppe while the gauge is positive, and holding Escape adds 1. Example: with
    /// nbchoppe = 2, holding the button nets +0.85 per frame after the first, so the gauge passes
    /// 10 on the 12th frame.
    /// </summary>
    private void testfuite()
    {
        print("Freeze don't move");
        timer += 1 * Time.deltaTime;

            


        
        if (timer < 80)
        {
            multipler = nbchoppe * 0.5f;
            if (jauge > 0)
            {
                jauge -= 0.05f + (0.1f * multipler);

            }
        

            // The button name is the controller's Joystick prefix plus "Escape", so each
            // controller reads its own mapped button.
            if (Input.GetButton(controller.Joystick + "Escape"))
            {
                jauge += 1;
            }

            if (jauge > 10)
            {
                QTEescapeIsOn = false;
            }
        }
    }

    private DoorScript DS_Door;

    public Altar Altar;

    /// <summary>
    /// Chooses the interaction from goTarget's tag. Doors use a DoorScript on the target, or else a
    /// DoorScript_2 on its grandparent.
    /// </summary>
    private void Action()
    {
        if (goTarget.CompareTag("Doors"))
        {
            if (goTarget.GetComponent<DoorScript>() != null)
            {
                goTarget.GetComponent<DoorScript>().Activate();
            }
            else
            {
                if (goTarget.transform.parent.parent.GetComponent<DoorScript_2>() != null)
                {
                    goTarget.transform.parent.parent.GetComponent<DoorScript_2>().Activate(goTarget.GetComponent<Animator>());
                }

            }
        }
        else if (goTarget.CompareTag("HidingSpotDoor"))
        {
            // Entering: HidingSpot_Script.Hide returns the spot's placement transform and also
            // outputs the hidden position that Hided later moves to. The capsule becomes a trigger
            // and the Rigidbody kinematic, so the hidden body does not collide.
            if (!animator.GetBool("bIsHidden"))
            {
                CurrentDoor = goTarget.GetComponent<Animator>();
                CurrentHidingSpot = goTarget.transform.parent.parent.GetComponent<HidingSpot_Script>();
                Transform target = CurrentHidingSpot.Hide(CurrentDoor, this, out CurrentHiddenPos);
                transform.position = target.position;
                transform.rotation = target.rotation;
                animator.Play("HideCupboard");
                animator.SetBool("bIsHidden", true);
                RightHand.gameObject.SetActive(false);
                capCollider.isTrigger = true;
                rb.isKinematic = true;
                bHidden = true;
                MainCamera.transform.localRotation = Quaternion.identity;
                return;
            }
            // Leaving reverses the entering steps; CurrentHidingSpot is cleared after GetOut,
            // which makes Hided do nothing until the next hide.
            animator.Play("ExitCupboard");
            animator.SetBool("bIsHidden", false);
            RightHand.gameObject.SetActive(true);
            capCollider.isTrigger = false;
            rb.isKinematic = false;
            bHidden = false;
            CurrentHidingSpot.GetOut(CurrentDoor);
            CurrentHidingSpot = null;
            MainCamera.transform.localRotation = Quaternion.identity;
        }
        else if (goTarget.CompareTag("PickableAmulet"))
        {
            // Only an Amulet-category item is taken, and only when no amulet is held; its physics
            // and box collider are turned off so it rides in the hand at a fixed offset.
            if (goTarget.GetComponent<ItemClass>().ItemCategory == ItemClass.eItemCategory.Amulet && goAmulet == null)
            {
                goAmulet = goTarget;
                goAmulet.tag = "Picked";
                EventSoundManager_Script.PlayOneShot(AC_AmuletPicked, null, false, 1);
                goAmulet.transform.parent = RightHand;
                goAmulet.transform.localPosition = new Vector3(0, -0.05f, -0.05f);
                goAmulet.transform.rotation = RightHand.transform.rotation * Quaternion.Euler(90, 0, 0);
                goAmulet.GetComponent<Rigidbody>().isKinematic = true;
                goAmulet.GetComponent<BoxCollider>().enabled = false;
            }
        }
        else if (goTarget.CompareTag("Pickable"))
        {
            // Only one item can be held. Only the first collider found, checked in the order box,
            // capsule, mesh, is disabled, and Throw and Drop re-enable in the same order.
            if (goItem == null)
            {
                goItem = goTarget.GetComponent<Rigidbody>();
                if (goItem.GetComponent<BoxCollider>())
                {
                    goItem.GetComponent<BoxCollider>().enabled = false;
                }
                else if (goItem.GetComponent<CapsuleCollider>())
                {
                    goItem.GetComponent<CapsuleCollider>().enabled = false;
                }
                else if (goItem.GetComponent<MeshCollider>())
                {
                    goItem.GetComponent<MeshCollider>().enabled = false;
                }
                goItem.transform.position = RightHand.transform.position;
                goItem.transform.rotation = RightHand.transform.rotation;
                goItem.transform.parent = RightHand;
                goItem.isKinematic = true;
                goItem.gameObject.GetComponent<ItemClass>().bIsDangerous = true;
                animator.SetBool("bHoldLantern", true);
            }
        }
    }

    /// <summary>
    /// Same release as Drop, plus a force of 500 along the item's own forward axis.
    /// </summary>
    private void Throw() 
    {
        if (goItem != null)
        {
            if (goItem.GetComponent<BoxCollider>())
            {
                goItem.GetComponent<BoxCollider>().enabled = true;
            }
            else if (goItem.GetComponent<CapsuleCollider>())
            {
                goItem.GetComponent<CapsuleCollider>().enabled = true;
            }
            else if (goItem.GetComponent<MeshCollider>())
            {
                goItem.GetComponent<MeshCollider>().enabled = true;
            }
            goItem.transform.parent = null;
            goItem.isKinematic = false;
            goItem.AddForce(goItem.transform.forward * 500f);
            goItem = null;
            animator.SetBool("bHoldLantern", false);
        }
    }


    public void Drop()
    {
        if (goItem != null)
        {
            if (goItem.GetComponent<BoxCollider>())
            {
                goItem.GetComponent<BoxCollider>().enabled = true;
            }
            else if (goItem.GetComponent<CapsuleCollider>())
            {
                goItem.GetComponent<CapsuleCollider>().enabled = true;
            }
            else if (goItem.GetComponent<MeshCollider>())
            {
                goItem.GetComponent<MeshCollider>().enabled = true;
            }
            goItem.transform.parent = null;
            goItem.isKinematic = false;
            goItem = null;
            animator.SetBool("bHoldLantern", false);
        }
    }

    /// <summary>
    /// Dereferences both Altar and goAmulet; the only call shown, in Update, checks both first.
    /// </summary>
    public void DropAmulet()
    {
        Altar.PlaceAmulet(goAmulet.transform);
        EventSoundManager_Script.PlayOneShot(GongSound, null, false, default, 0.5f);
        goAmulet = null;
    }

    /// <summary>
    /// Does nothing unless the character is in a hiding spot; otherwise it snaps to the hidden
    /// position taken from Hide and closes that spot's door.
    /// </summary>
    public void Hided()
    {
        if (CurrentHidingSpot == null)
        {
            return;
        }
        transform.position = CurrentHiddenPos.position;
        transform.rotation = CurrentHiddenPos.rotation;
        CurrentDoor.SetBool("Open", false);
    }

    /// <summary>
    /// Acts only when no hiding spot is current, so it closes the door left open after leaving a
    /// spot and then forgets it.
    /// </summary>
    public void Close()
    {
        if (CurrentHidingSpot != null)
        {
            return;
        }
        CurrentDoor.SetBool("Open", false);
        CurrentDoor = null;
    }

    /// <summary>
    /// Turns the lantern off now and back on after Duration seconds by a name-based Invoke; each
    /// call schedules its own turn-on.
    /// </summary>
    public void TurnOffLanternTemp(float Duration)
    {
        SwitchLanternLight(false);
        Invoke("TurnOnLantern", Duration);
    }

    private void TurnOnLantern()
    {
        SwitchLanternLight();
    }
    
    /// <summary>
    /// Switches the held item's child Light and swaps every child MeshRenderer's material to match;
    /// it does nothing when the hand is empty.
    /// </summary>
    private void SwitchLanternLight(bool bLightOn = true)
    {
        if (ChildInstance.goItem == null)
        {
            return;
        }
        ChildInstance.goItem.GetComponentInChildren<Light>().enabled = bLightOn;
        foreach (MeshRenderer MR in ChildInstance.goItem.gameObject.GetComponentsInChildren<MeshRenderer>())
        {
            MR.material = (bLightOn) ? MatLanternOn : MatLanternOff;
        }
    }
}

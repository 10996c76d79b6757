/*
 * Runs the main menu and the in-game overlay, branching on the active scene's build index. In
 * scene 0 it eases the camera toward the section chosen by the button handlers, swaps lights,
 * doors and UI raycasters, and handles the options. In scene 1 it shows game over and goes back to
 * the menu on Escape. A splash image plays until GameManager's launch flag is set, and
 * ScreenFadeToColor only arms a timer that Update then plays out on the BlackScreen image, which
 * MonsterClass also darkens directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it refers to the most recently awakened instance; other scripts reach
    /// BlackScreen through it.
    /// </summary>
    public static MenuManager manager;
    #region UI
    public EventSystem MainES;
    /// <summary>
    /// Index 0 is reselected by Return, 1 by Play, 2 by Options and 3 by Credits, so at least four
    /// entries are needed.
    /// </summary>
    public GameObject[] MainButtons;
    #endregion
    #region Victory
    public int iAmuletToFind;
    public Text Victory;
    public Text GameOver;
    #endregion
    // Screen Fade
    public Image BlackScreen;
    //Splash Screen
    [SerializeField]
    private Image SplachScreenDranerel;
    private float TimerSplashScreen;
    /// <summary>
    /// Splash states: 1 holds the image for two seconds, 0 fades it out over two more, and any
    /// other value leaves it alone. Only a first launch sets 1; otherwise it starts at the default
    /// 0.
    /// </summary>
    private int Phase;
    // Caméras
    public Transform tCameraPosDefault;
    public Transform tCameraPosPlay;
    public Transform tCameraPosOptions;
    public Transform tCameraPosMulti;
    // Lights
    public Light lightPlay;
    public Light lightOptions;
    public Light lightMulti;
    // Doors
    public DoorScript doorPlay;
    public DoorScript doorOptions;
    public DoorScript doorMulti;
    //UI Raycastr
    [SerializeField]
    private GraphicRaycaster PlayCanvasRaycaster;
    [SerializeField]
    private GraphicRaycaster OptionsCanvasRaycaster;
    [SerializeField]
    private GraphicRaycaster CreditsCanvasRaycaster;
    [SerializeField]
    private GraphicRaycaster MainRaycaster;
    private GraphicRaycaster CurrentRaycaster;
    // Volume Slider
    [SerializeField]
    private Slider SliderVolume;
    //Active Camera
    private Transform tCameraPosActive;

    private Camera MainCamera;
    public Text ActionDisplay;
    public Text ActionDisplay2;

    //Options
    int[,] Resolutions = new int[3, 2] { { 1280, 720 }, { 1600, 900 }, { 1920, 1080 } };
    private int CurrentResolutionIndex = 0;
    [SerializeField]
    private Text ResolutionText;
    [SerializeField]
    private Text FullscreenText;

    private PlayerController PC_Player;
    private float fTimeToFade;
    private bool bFadeToColor;

    private void Awake()
    {
        Cursor.visible = true;
        manager = this;

        // 0 is the menu and 1 the game; any other index, such as scene 2 loaded by
        // StartGameWithTuto, gets no scene-specific setup.
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 0:
                {
                    tCameraPosActive = tCameraPosDefault;
                    lightPlay.enabled = true;
                    lightOptions.enabled = true;
                    lightMulti.enabled = true;
                    break;
                }
            case 1:
                {
                    Victory.gameObject.SetActive(false);
                    GameOver.gameObject.SetActive(false);
                    // The game scene starts covered and fades in; when the launch flag is already
                    // set, the call in the else branch below overrides these values.
                    ScreenFadeToColor(Color.black, 2.0f, false);
                    break;
                }
            default:
                {
                    break;
                }
        }
        MainCamera = Camera.main;
        if (SceneManager.GetActiveScene().buildIndex != 0)
            ActionDisplay.gameObject.SetActive(false);
        if(SceneManager.GetActiveScene().buildIndex != 0)
            ActionDisplay2.gameObject.SetActive(false);
        if (!GameManager.manager.Lauched)
        {
            if (SplachScreenDranerel != null)
            {
                SplachScreenDranerel.enabled = true;
            }
            TimerSplashScreen = Time.time + 2;
            Phase = 1;
        }
        else
            ScreenFadeToColor(Color.white, 2.0f, false);
    }

    // Update is called once per frame
    private void Update()
    {
        if (SplachScreenDranerel != null)
        {
            switch (Phase)
            {
                case 0:
                    // Alpha is the time left divided by two: 1.5 seconds left gives 0.75. When the
                    // splash was skipped, the timer is still 0, so this phase ends on the first
                    // frame and enables the main raycaster.
                    SplachScreenDranerel.color = new Color(SplachScreenDranerel.color.r, SplachScreenDranerel.color.g, SplachScreenDranerel.color.b, (TimerSplashScreen - Time.time) / 2);
                    if (TimerSplashScreen <= Time.time)
                    {
                        Phase = 2;
                        MainRaycaster.enabled = true;
                    }
                    break;
                case 1:
                    if (TimerSplashScreen <= Time.time)
                    {
                        Phase = 0;
                        TimerSplashScreen = Time.time + 2;
                        GameManager.manager.Lauched = true;
                    }
                    break;
                default:
                    break;
            }
        }
        if (ResolutionText)
        {
            ResolutionText.text = "Resolution\n" + Resolutions[CurrentResolutionIndex, 0] + " x " + Resolutions[CurrentResolutionIndex, 1];
        }
        if (FullscreenText)
        {
            FullscreenText.text = "Fullscreen : " + (Screen.fullScreen == false ? "Off" : "On");
        }
        switch (SceneManager.GetActiveScene().buildIndex)
        {
            case 0:
                {
                    // Mouvement de la caméra
                    MainCamera.transform.position = Vector3.Lerp(MainCamera.transform.position, tCameraPosActive.position, Time.deltaTime * 3);
                    MainCamera.transform.rotation = Quaternion.Lerp(MainCamera.transform.rotation, tCameraPosActive.rotation, Time.deltaTime * 3);
                    if (Input.GetButtonDown("keyEscape"))
                    {
                        if (tCameraPosActive == tCameraPosDefault)
                        {
                            Application.Quit();
                        }
                        else
                        {
                            Return();
                        }
                    }
                    break;
                }
            case 1:
                {
                    if (PlayerController.child.bCaught)
                    {
                        GameOver.gameObject.SetActive(true);
                        // Time.timeScale is global across scene loads, so the Escape branch resets
                        // it to 1 before loading the menu.
                        Time.timeScale = 0.5f;
                    }
                    if(Input.GetButtonDown("keyEscape") && !PlayerController.child.bIsFreeze)
                    { 
                        Time.timeScale = 1;
                        Cursor.visible = true;
                        SceneManager.LoadScene(0);
                    }
                    break;
                }
            default:
                break;
        }
        if (fTimeToFade > 0)
        {
            Color ColorA = Color.clear;
            Color ColorB = new Color(0, 0, 0, 1.0f);
            // Lerp clamps its factor to 0..1, so in a two-second fade the colour holds at ColorB
            // for the first second and blends to ColorA in the last. Non-inverted gives black then
            // clear; inverted gives clear then black.
            if (bFadeToColor)
            {
                ColorA = ColorB;
                ColorB = Color.clear;
            }

            fTimeToFade -= Time.deltaTime;
            BlackScreen.gameObject.SetActive(true);
            BlackScreen.color = Color.Lerp(ColorA, ColorB, fTimeToFade);
        }
    }

    //Fonction des boutons

    public void Play()
    {
        // Play, Options and Credits share one pattern: select the section's button, enable its
        // raycaster and store it for Return, switch its light off and the other two on, open its
        // door, close the others, and retarget the camera.
        MainES.SetSelectedGameObject(MainButtons[1]);
        // Permet de recevoir les inputs de la souris
        PlayCanvasRaycaster.enabled = true;
        CurrentRaycaster = PlayCanvasRaycaster;
        // Désactive la light du play button
        lightPlay.enabled = false;
        // Active les 2 autres lights
        lightOptions.enabled = true;
        lightMulti.enabled = true;
        // Open/Close les portes
        doorPlay.Open();
        doorOptions.Close();
        doorMulti.Close();
        // Permet de set la tCameraPosActive afin que la mainCamera aille au bonne endroit
        tCameraPosActive = tCameraPosPlay;
    }
    public void Options()
    {
        MainES.SetSelectedGameObject(MainButtons[2]);
        // The slider uses a 0–10 scale, ten times the listener volume; volume 0.5 shows as 5, and
        // OnVolumeChanged divides by ten again.
        SliderVolume.value = AudioListener.volume * 10;
        // Permet de recevoir les inputs de la souris
        OptionsCanvasRaycaster.enabled = true;
        CurrentRaycaster = OptionsCanvasRaycaster;
        // Active les 2 autres lights
        lightPlay.enabled = true;
        // Désactive la light du options button
        lightOptions.enabled = false;
        // Active les 2 autres lights
        lightMulti.enabled = true;
        // Open/Close les portes
        doorPlay.Close();
        doorOptions.Open();
        doorMulti.Close();
        // Permet de set la tCameraPosActive afin que la mainCamera aille au bonne endroit
        tCameraPosActive = tCameraPosOptions;
    }

    public void Credits()
    {
        MainES.SetSelectedGameObject(MainButtons[3]);
        CreditsCanvasRaycaster.enabled = true;
        CurrentRaycaster = CreditsCanvasRaycaster;
        // Active les 2 autres lights
        lightPlay.enabled = true;
        // Active les 2 autres lights
        lightOptions.enabled = true;
        // Désactive la light du credits button
        lightMulti.enabled = false;
        // Open/Close les portes
        doorPlay.Close();
        doorOptions.Close();
        doorMulti.Open();
        // Permet de set la tCameraPosActive afin que la mainCamera aille au bonne endroit
        tCameraPosActive = tCameraPosMulti;
    }

    /// <summary>
    /// Disables only the stored raycaster and clears it, so a Play, Options or Credits call must
    /// come first; Escape guarantees this, since only those calls move the camera off the default
    /// view.
    /// </summary>
    public void Return()
    {
        MainES.SetSelectedGameObject(MainButtons[0]);
        // Enleve la possibilité de recevoir les inputs de la souris
        CurrentRaycaster.enabled = false;
        CurrentRaycaster = null;
        // Active les 3 lights
        lightPlay.enabled = true;
        lightOptions.enabled = true;
        lightMulti.enabled = true;
        // Open/Close les portes
        doorPlay.Close();
        doorOptions.Close();
        doorMulti.Close();
        // Permet de set la tCameraPosActive afin que la mainCamera aille au bonne endroit
        tCameraPosActive = tCameraPosDefault;
    }
    public void Quit()
    {
        // Désactive les 3 lights
        lightPlay.enabled = false;
        lightOptions.enabled = false;
        lightMulti.enabled = false;
        // Quit le jeu
        Application.Quit();
    }

    public void StartGame()
    {
        // The mode flag is kept on GameManager so MonsterClass in the loaded scene can choose
        // between AI and player control.
        GameManager.manager.bMultiGame = false;
        Cursor.visible = false;
        SceneManager.LoadScene(1);
    }
    public void StartGameWithTuto()
    {
        GameManager.manager.bMultiGame = false;
        Cursor.visible = false;
        SceneManager.LoadScene(2);
    }
    public void StartMultiGame()
    {
        GameManager.manager.bMultiGame = true;
        Cursor.visible = false;
        SceneManager.LoadScene(1);
    }

    public void SwitchFullScreen()
    {
        Screen.fullScreen = !Screen.fullScreen;
    }

    public void SwitchResolution()
    {
        // Index 2 wraps to 0, giving 1280 x 720; the current fullscreen state is kept.
        CurrentResolutionIndex++;
        if (CurrentResolutionIndex >= 3)
            CurrentResolutionIndex = 0;
        Screen.SetResolution(Resolutions[CurrentResolutionIndex, 0], Resolutions[CurrentResolutionIndex, 1], Screen.fullScreen);
    }

    public void OnVolumeChanged()
    {
        AudioListener.volume = SliderVolume.value / 10;
    }

    public void ScreenFadeToColor(Color _Color, float _Time, bool _Invert)
    {
        BlackScreen.gameObject.SetActive(true);
        // This colour shows only until the next Update, which replaces it with a lerp between
        // clear and opaque black.
        BlackScreen.color = _Color;
        fTimeToFade = _Time;
        bFadeToColor = _Invert;
    }
    public void OpenLink(string Link)
    {
        Application.OpenURL(Link);
    }
}

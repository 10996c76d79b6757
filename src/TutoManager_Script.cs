/*
 * Scripts the tutorial as a chain of phase methods: Update calls whatever RunningPhase holds each
 * frame, and each phase installs the next one once its condition is met. Most conditions wait on
 * Event, raised by other scripts, by dialog callbacks through Triggered, and by the amulet
 * trigger, and cleared by the phases after reading. Phases lock and unlock player control, drive
 * Pepito and Bibiche directly through Rigidbody and Animator, open, close and lock three doors,
 * and finish by loading scene 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutoManager_Script : MonoBehaviour
{
    /// <summary>
    /// Other scripts can only raise this flag; only this class reads and clears it.
    /// </summary>
    public bool Event
    {
        private get;
        set;
    }

    private enum FSM_TUTO
    {
        PHASE1 = 0,
        PHASE2,
        PHASE3,
        PHASE4,
        PHASE5,
        PHASE6,
        PHASE7,
        PHASE8
    }

    [SerializeField] private ChildClass CC_Pepito;
    [SerializeField] private AI_Controller AIC_Bibiche;
    [SerializeField] [Range(0, 10)] private float MoveSpeed = 2;
    [SerializeField] private DoorScript DS_Door1;
    [SerializeField] private DoorScript DS_Door2;
    [SerializeField] private DoorScript DS_Door3;
    private float Chrono;

    /// <summary>
    /// Indexes 0, 1, 2, 3 and 5 are read, so it needs at least six entries.
    /// </summary>
    [SerializeField] private TextAsset[] DialogTuto;

    [SerializeField] private Transform T_Kimono1;
    [SerializeField] private Transform T_Kimono2;
    [SerializeField] private Transform T_NewPoseKimono1;
    [SerializeField] private Transform T_NewPoseKimono2;

    [SerializeField] private GameObject amulette;
    [SerializeField] private GameObject amulette2;

    private System.Action RunningPhase = null;
    /// <summary>
    /// Phases that run every frame check this before creating a dialog so each dialog is made once;
    /// it is set back to true before the next phase that shows one.
    /// </summary>
    private bool BoolDeMerdePourTextDuDebutKiBug = true;

    // Use this for initialization
    void Start()
    {
        Event = false;
        amulette.SetActive(false);
        RunningPhase = new System.Action(InitPhase1);
    }

    // Update is called once per frame
    void Update()
    {
        if (RunningPhase != null)
        {
            RunningPhase();
        }

        print(" Ca c'est pepito qui est locké?" + CC_Pepito.GetComponent<PlayerController>().LockControl);
    }

    private void StopPepito()
    {
        CC_Pepito.GetComponent<Animator>().SetFloat("fForward", 0);
        CC_Pepito.GetComponent<Animator>().SetFloat("fSpeed", 0);
    }

    private void InitPhase1()
    {
        // Tutoriel qui pop
        CC_Pepito.GetComponent<PlayerController>().LockControl = true;
        print("InitPhase1");
        // InitPhase1 runs every frame until Event, so without this check a new dialog would be
        // created each frame.
        if (BoolDeMerdePourTextDuDebutKiBug)
        {
            DialogsManager_Script.CreateDialog(DialogTuto[0], DialogsManager_Script.EDialogMode.Ignore, DialogsManager_Script.EDialogOptionsLayer.None, new System.Action(Triggered));
            BoolDeMerdePourTextDuDebutKiBug = false;
        }

        DS_Door1.Open();
        if (Event)
        {
            RunningPhase = new System.Action(UpdatePhase1);
            Event = false;
        }
    }

    private void UpdatePhase1()
    {
        // Pepito avance
        print("UpdatePhase1");
        // Advances Pepito MoveSpeed units per second along his forward axis, e.g. 2 units per
        // second at the default.
        CC_Pepito.GetComponent<Rigidbody>().MovePosition(CC_Pepito.transform.position + CC_Pepito.transform.forward * MoveSpeed * Time.deltaTime);
        CC_Pepito.GetComponent<Animator>().SetFloat("fForward", MoveSpeed);
        CC_Pepito.GetComponent<Animator>().SetFloat("fSpeed", MoveSpeed);
        // Event was cleared when this phase was installed, so this waits for a second raise.
        if (Event)
        {
            RunningPhase = new System.Action(DeinitPhase1);
        }
    }

    private void DeinitPhase1()
    {
        // Reset de Pepito
        print("DeinitPhase1");
        Event = false;
        BoolDeMerdePourTextDuDebutKiBug = true;
        StopPepito();
        RunningPhase = new System.Action(InitPhase2);
    }

    private void InitPhase2()
    {
        // Pepito regarde la droite
        print("InitPhase2");
        RunningPhase = new System.Action(UpdatePhase2);
    }

    private void UpdatePhase2()
    {
        // Il continue de pivoter
        print("UpdatePhase2");
        // Turns 200 degrees per second about the up axis; the check below ends it once forward is
        // within about 8 degrees of world +X, where the dot product exceeds 0.99.
        CC_Pepito.GetComponent<Transform>().Rotate(Vector3.up * 200 * Time.deltaTime);
        if (Vector3.Dot(CC_Pepito.transform.forward, Vector3.right) > 0.99f)
        {
            // RunningPhase becomes a multicast delegate so Bibiche keeps moving through Update2Bis
            // while DeinitPhase2 waits out its 4-second Chrono.
            RunningPhase = new System.Action(DeinitPhase2);
            RunningPhase += new System.Action(Update2Bis);
            Chrono = Time.time + 4;
        }
    }

    /// <summary>
    /// Moves Bibiche at three times MoveSpeed, 6 units per second at the default, every frame it
    /// stays in RunningPhase.
    /// </summary>
    private void Update2Bis()
    {
        //Bibiche arrive près de Pepito
        AIC_Bibiche.GetComponent<Rigidbody>().MovePosition(AIC_Bibiche.transform.position + AIC_Bibiche.transform.forward * MoveSpeed * 3f * Time.deltaTime);
        AIC_Bibiche.GetComponent<Animator>().SetFloat("fForward", MoveSpeed * 3f);
        AIC_Bibiche.GetComponent<Animator>().SetFloat("fSpeed", MoveSpeed * 3f);
    }

    private void DeinitPhase2()
    {
        // Fermeture de la 1ère porte, le duo est mis en pause temporaire
        print("DeinitPhase2");
        if (Chrono < Time.time)
        {
            DS_Door1.Close();
            Chrono = Time.time + 1;
            // Removing by a new delegate works because delegate equality compares target and
            // method; the new list, Update2Bis plus InitPhase3, runs from the next frame.
            RunningPhase += new System.Action(InitPhase3);
            RunningPhase -= new System.Action(DeinitPhase2);
        }
    }

    private void InitPhase3()
    {
        // La porte de la première armoire se ferme
        print("InitPhase3");
        if (Chrono < Time.time)
        {
            DS_Door1.bLocked = true;
            if (BoolDeMerdePourTextDuDebutKiBug)
            {
                DialogsManager_Script.CreateDialog(DialogTuto[1], DialogsManager_Script.EDialogMode.Ignore, DialogsManager_Script.EDialogOptionsLayer.None, null);
                BoolDeMerdePourTextDuDebutKiBug = false;
            }
            CC_Pepito.GetComponent<PlayerController>().LockControl = false;

            DS_Door2.Open();
            // Replacing rather than appending drops Update2Bis, which ends Bibiche's scripted
            // walk.
            RunningPhase = new System.Action(UpdatePhase3);
        }
    }

    private void UpdatePhase3()
    {
        print("UpdatePhase3");
        if (Event)
        {
            RunningPhase = new System.Action(DeinitPhase3);
            print("ICI CA FOUT LA MERDE, TRUE CEST LA MERDE" + CC_Pepito.GetComponent<PlayerController>().LockControl);
            Event = false;
            DialogsManager_Script.CreateDialog(DialogTuto[2], DialogsManager_Script.EDialogMode.Cut, DialogsManager_Script.EDialogOptionsLayer.None, null);
        }
    }

    private void DeinitPhase3()
    {
        print("DeinitPhase3");
        BoolDeMerdePourTextDuDebutKiBug = true;
        DS_Door2.Close();
        DS_Door2.bLocked = true;
        RunningPhase = new System.Action(InitPhase4);
    }

    private void InitPhase4()
    {
        // Waits each frame until Pepito reports being hidden.
        if (!CC_Pepito.bHidden)
            return;
        CC_Pepito.GetComponent<PlayerController>().LockControl = true;
        StopPepito();
        CC_Pepito.controller.bActivate = false;
        RunningPhase = new System.Action(UpdatePhase4);
        DialogsManager_Script.CreateDialog(DialogTuto[3], DialogsManager_Script.EDialogMode.Cut, DialogsManager_Script.EDialogOptionsLayer.None, new System.Action(Triggered));
    }

    private void UpdatePhase4()
    {
        if (Event)
        {
            RunningPhase = new System.Action(DeinitPhase4);
            Event = false;
            T_Kimono1.position = T_NewPoseKimono1.position;
            T_Kimono1.rotation = T_NewPoseKimono1.rotation;
            T_Kimono2.position = T_NewPoseKimono2.position;
            T_Kimono2.rotation = T_NewPoseKimono2.rotation;
        }
    }

    private void DeinitPhase4()
    {
        // Control is unlocked every frame here; Door3 opens only while Pepito carries an amulet,
        // and the next Event, such as the amulet trigger below, closes and locks it.
        CC_Pepito.GetComponent<PlayerController>().LockControl = false;
        if (CC_Pepito.goAmulet != null)
        {
            DS_Door3.bLocked = false;
            DS_Door3.Open();
        }
        if (Event)
        {
            RunningPhase = new System.Action(InitPhase5);
            DS_Door3.Close();
            DS_Door3.bLocked = true;
            Event = false;
        }

    }

    private void InitPhase5()
    {
        // On cache l'amulette
        if (Event)
        {
            RunningPhase = new System.Action(UpdatePhase5);
            DialogsManager_Script.CreateDialog(DialogTuto[5], DialogsManager_Script.EDialogMode.Sequence, DialogsManager_Script.EDialogOptionsLayer.None, new System.Action(Triggered));
            StopPepito();
            // Takes the carried amulet from Pepito and swaps which amulet object is shown.
            CC_Pepito.goAmulet = null;
            amulette.SetActive(true);
            amulette2.SetActive(false);
            CC_Pepito.GetComponent<PlayerController>().LockControl = true;
            CC_Pepito.GetComponent<PlayerController>().Stop();
            CC_Pepito.controller.bActivate = false;

            Event = false;
        }
    }

    private void UpdatePhase5()
    {
        // Jeu se termine, premier niveau terminé
        if (Event)
        {
            // Triggered, passed with dialog 5 above, is one source that raises Event here.
            RunningPhase = new System.Action(DeinitPhase5);
        }
    }

    private void DeinitPhase5()
    {
        // Fin
        Event = false;
        RunningPhase = null;
        // Nulling RunningPhase first stops Update from calling any phase while scene index 1
        // loads.
        SceneManager.LoadScene(1);
    }
    private void Triggered()
    {
        Event = true;
    }
    void OnTriggerEnter(Collider coll)
    {
        // Only an object with a ChildClass that holds an amulet raises Event.
        if (coll.GetComponent<ChildClass>() != null && coll.GetComponent<ChildClass>().goAmulet != null)
        {
            Event = true;
        }
    }
}

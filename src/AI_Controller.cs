/*
 * Drives a NavMeshAgent monster through a small state machine that runs once per frame. Update
 * handles a caught player first, then the blind retreat. Otherwise it runs a random "go find the
 * player" roll, the line-of-sight check in UpdateVState, the hunt speed boost, the shared stop
 * timer, off-mesh links (doors, wall jumps, portals) and invalid-path cleanup, and only then calls
 * the current state's method. The states share target, wanderingTarget, stopTime and
 * agent.isStopped. Any pause sets isStopped together with stopTime, and the timer in Update is
 * what warps and restarts the agent. Instances of prefabRemanence serve as movable destination
 * markers, both for wandering and for the player's last seen position.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

public enum SFM_STATE
{
    idle,
    pursuit,
    wander,
    travelto,
    scream,
    search

}

public class AI_Controller : MonoBehaviour
{
    [SerializeField] private AudioClip[] Sounds;
    /// <summary>
    /// Holds the last instance whose Awake ran, so other scripts can reach the monster without a
    /// reference.
    /// </summary>
    static public AI_Controller controller;
    private AudioSource AS;

    #region Variables FSM
    [SerializeField] SFM_STATE stateSFM;   // Mustachifursuit IA
    public NavMeshAgent agent;      //composant NavMeshAgeny
    ChildClass player;          //composant CharacterControlleur

    [SerializeField] Transform fov;     //enfant du perso (la cible)
    [SerializeField] GameObject prefabRemanence;
    [SerializeField] GameObject target;

    /// <summary>
    /// Marker spawned from prefabRemanence that Wander and Noise triggers steer toward. It is
    /// destroyed on arrival or when the path turns invalid, and then recreated.
    /// </summary>
    GameObject wanderingTarget;

    //Stealth
    float viewAngle = 180f;         //180° entre deux vect normaux: vision
    float viewDistance = 20f;       //distance de vision
    //Scream
    float RangeDistance = 12f;      //distance du scream
    float playerDistance;           //distance entre l'IA et son target
    float fCooldownScream = 0f;     // délai entre deux cris de l'IA
    //Chase
    float fTimerHunt = 0f;       // Chronomètre du délai de chasse
    float fTimeToHunt = 2.5f;       // temps de chasse
    bool isHunting;       // Première chasse de l'IA 

    /// <summary>
    /// Each frame without a pending search draws 1 to 9; matching RateGoFind is a 1-in-9 chance, so
    /// at 60 fps goFindPlayer usually turns true within a fraction of a second.
    /// </summary>
    int RandNumbRate = 0;           // Nombre Aléatoire
    int RateGoFind = 5;             // Valeur de fréquence

    bool goFindPlayer = false;          // IA part chercher le joueur ?

    /// <summary>
    /// Shared pause timer. Code that stops the agent sets it, and Update restarts the agent when it
    /// runs out.
    /// </summary>
    float stopTime = 0f;            // Stop l'IA

    /// <summary>
    /// Seconds left before the player's position is recorded. It only counts down on frames where
    /// goFindPlayer is true.
    /// </summary>
    float delayaki = 45f;           // délai avant de relever la position d'aki

    #endregion Variables FSM

    //Objet sac maraud
    float blindTimer;       // Chronomètre du délai de l'effet de la fève
    public bool bIsBlind;       // IA est aveuglé ?
    Vector3 blindOrigin;            // position de départ

    #region JumpToOffMeshLink
    bool bOnCeil;       // l'IA est passé en mode NavMesh, il est au plafond ?
    float fJumpTimer;       // Chronomètre du délai avant le saut
    #endregion JumpToOffMeshLink

    /// <summary>
    /// Adds up only on frames in the search state and is reset only when a catch fires, so time
    /// from earlier searches counts toward the 2 s threshold.
    /// </summary>
    float timesearch = 0f;
    /// <summary>
    /// Next Time.time at which the looping state sound may play. Search, Pursuit and Wander share
    /// it, so a state change does not restart the delay.
    /// </summary>
    float timesound = 0f;

    #region Search
    MonsterClass monster;

    public bool bIsSearching;

    Vector3 v3_PosAkiTemp;      // position lorsque l'IA a vu aki, se calcule en Update

    #endregion Search

    [SerializeField] AudioClip AC_Scream;       // Cri de l'IA
    bool b_ScreamOneTime = false;               // Le cri n'a pas été joué ?

    #region Properties
    /// <summary>
    /// Assigned from outside this class. UpdateVState checks it for null before entering search,
    /// but Search dereferences it directly.
    /// </summary>
    public RoomManager_Script CurrentRoom { get; set; }

    #endregion Properties


    #region MainMethod

    private void Awake()
    {
        controller = this;

        agent = GetComponent<NavMeshAgent>();       //Composant NavMeshAgent attribué a la variable agent.
        monster = GetComponent<MonsterClass>();

        // Random.Range with ints excludes the max, so the first sound comes 3, 4 or 5 seconds
        // after start.
        timesound = Time.time + Random.Range(3, 6);
    }

    void Start()
    {
        stateSFM = SFM_STATE.wander;

        AS = GetComponent<AudioSource>();
        // Update dereferences player without a null check, so PlayerController.child must be set
        // before the first Update runs.
        player = PlayerController.child;
    }

    void Update()
    {
        // Sent to the animator's fSpeed at the end of the non-caught branch. The blind retreat
        // gives a negative value, normal movement gives the horizontal agent speed, and the caught
        // branch sends nothing.
        float velocity = 0f;    // animations avec le blend tree du humanoide

        //generation valeur frequence
        if (goFindPlayer == false)       //si false
        {
            // The integer overload excludes 10, so the draw is 1 to 9.
            RandNumbRate = Random.Range(1, 10);     // choisir randNumbRate de [1,10[
            if (RateGoFind == RandNumbRate)                 // si il est egale au random '5'
            {
                goFindPlayer = true;            // ia va chercher le player
            }
        }

        #region btn_stop

        // Runs every frame while caught. The FOV narrows by 15° per second and the overlay alpha
        // rises by 0.5 per second, so it goes from clear to opaque in 2 s. Invoke is scheduled
        // again every frame, and the first call fires 2 s after the catch.
        if (player.bCaught)
        {
            // Orientation de la caméra du joueur vers la Tête du monstre
            player.MainCamera.transform.LookAt(monster.tHead);
            player.MainCamera.fieldOfView -= Time.deltaTime * 15f;

            MenuManager.manager.BlackScreen.color += new Color(0, 0, 0, Time.deltaTime * .5f);

            // The flag is never cleared, so the scream plays once per scene load.
            if (!b_ScreamOneTime)

            {
                EventSoundManager_Script.PlayOneShot(AC_Scream, null, false, 1, null);
                b_ScreamOneTime = true;
            }

            player.Drop();

            Invoke("ReturnToMenu", 2f);

            monster.tHead.transform.LookAt(player.MainCamera.transform);
            // A fixed local offset applied after LookAt, the same kind of correction UpdateVState
            // uses, but with -140 instead of -100 on z.
            monster.tHead.transform.Rotate(new Vector3(0f, -90f, -140f));
        }

        #endregion btn_stop

        else           // IA n'est pas stopé
        {
            if (bIsBlind)       // mode blind
            {
                // Includes deltaTime, so the distance per second is 0.5 × speed × 50 × 0.02 = 0.5
                // × speed. At speed 1 the monster backs away from blindOrigin at about 0.5 m/s,
                // roughly 1 m over the 2 s blind, and the animator receives about -0.42 at 60 fps.
                velocity = -0.5f * agent.speed * Time.deltaTime * 50f;
                agent.Move((blindOrigin - transform.position).normalized * velocity * 0.02f); // monster reculé

                blindTimer -= Time.deltaTime;       // timer de blind commence à 2 et fini à 0

                if (blindTimer <= 0f)               // retour état normal
                {
                    bIsBlind = false;
                    // The agent restarts here directly, not through stopTime. A stopTime left over
                    // from before the blind is frozen, because its countdown sits in the other
                    // branch, and it resumes afterwards.
                    agent.isStopped = false;
                }

            }
            else
            {
                #region WhereIsAki
                if (goFindPlayer == true)       // si l'IA doit retourné la ou elle voit aki
                {
                    WhereIsAki();                  // IA se dirige ver le joueur position actuelle

                }

                #endregion WhereIsAki
                // Runs before the state switch, so a sighting changes the state that is handled in
                // this same frame.
                UpdateVState();                 // Etat en relation avec le champ de vision

                #region isHunting
                if (isHunting)       //si l'IA trouve aki ou le repere de remanence
                {
                    // While hunting, speed is 1.2 for up to 2.5 s. Each sighting resets
                    // fTimerHunt, so a visible player keeps the boost indefinitely.
                    agent.speed = 1.2f;                 // booster la vitesse de déplacement
                    fTimerHunt += Time.deltaTime;       // timer de chasse commence à 0 et fini à 2.5

                    if (fTimerHunt >= fTimeToHunt)       // retour état de depart
                    {
                        isHunting = false;
                        fTimerHunt = 0f;            // Remise à 0 du chronomètre hunt
                    }
                }
                else
                {
                    agent.speed = 1f;                   // vitesse de déplacement normal
                }
                #endregion isHunting


                #region StopMonstre
                // si le monstre a les pieds sur terre 
                if (stopTime > 0.0f)
                {

                    // While this timer runs, the else-if below skips off-mesh link handling
                    // entirely.
                    stopTime -= Time.deltaTime;     // stop l'IA et le chronométre commence de 0 à 3  


                    if (stopTime <= 0.0f)
                    {
                        stopTime = 0.0f;            // timer à 0s


                        // Warp moves the agent's internal position to the transform, which
                        // wall-jump teleports or animation may have moved directly.
                        agent.Warp(transform.position);             // monster se repositionne au sol et à l'endroit courant
                        agent.isStopped = false;                            // monster reprend la route
                    }
                }
                #endregion StopMonstre
                #region offMeshlink
                // si le monster passe par un OffMesh Link (transition par magie)
                else if (agent.isOnOffMeshLink)
                {
                    // si bonCeil = true.
                    if (bOnCeil)
                    {
                        monster.animator.Play("JumpToFloor");           // animator Play JumpToFloor

                        bOnCeil = false;        // si les pieds sont sur terre
                        monster.capsule.isTrigger = false;      // set off capsule Collider trigger
                        monster.rb.useGravity = true;               // set off gravity

                        // Holds the agent for 1 s so the landing can play. The stop timer above
                        // then warps and restarts it.
                        agent.isStopped = true;
                        stopTime = 1.0f;                 // IA stop 1 fois le chronomètre
                    }
                    #region Jump
                    else             // l'IA passe par un offMeshLink
                    {
                        // Links are checked in order: Doors tag, WallJump tag, then a PortalScript
                        // on the link's first child, activated once while its completion is
                        // pending. The last check needs the link to have at least one child.
                        OffMeshLink link = agent.currentOffMeshLinkData.offMeshLink;

                        if (link.gameObject.CompareTag("Doors"))
                        {
                            // The door script sits two parents above the link, and its Animator
                            // sits on the link itself. OpenDoor pauses the agent for 0.5 s.
                            OpenDoor(link.transform.parent.parent.GetComponent<DoorScript_2>(), link.GetComponent<Animator>());
                        }
                        else if (link.gameObject.CompareTag("WallJump"))
                        {
                            agent.isStopped = true;

                            // sauter à la position de départ si la distance entre la position actuelle au repere ghost déplacement le plus proche du start transform de la jump Zone est - loin que le end transform
                            if (Vector3.Distance(transform.position, link.startTransform.position)
                                < Vector3.Distance(transform.position, link.endTransform.position))
                            {
                                transform.position = link.startTransform.position;
                                transform.rotation = link.startTransform.rotation;
                            }
                            else          // sinon l'IA saute à la position de fin
                            {
                                transform.position = link.endTransform.position;
                                transform.rotation = link.endTransform.rotation;
                            }
                            // monstre saute d'un espace à un autre
                            monster.capsule.isTrigger = true;
                            monster.rb.useGravity = false;
                            monster.animator.Play("WallJump");
                        }
                        else if (link.transform.GetChild(0).GetComponent<PortalScript>() && !IsInvoking("CompleteOffMeshLink"))
                        {
                            link.transform.GetChild(0).GetComponent<PortalScript>().Activate();
                            agent.isStopped = true;
                            // CompleteOffMeshLink restores the collider and gravity, restarts the
                            // agent and finishes the link 1.5 s after the portal activates.
                            Invoke("CompleteOffMeshLink", 1.5f);
                        }

                    }
                    #endregion Jump
                }
                #endregion offMeshlink
                #region Path_Invalid
                // verifier si le chemin de l'IA est coupé au milieu
                // si l'etat du chemin de l'IA est invalide ou si il est bloqué à un obsctale
                if (agent.pathStatus == NavMeshPathStatus.PathInvalid)
                {
                    // si l'IA a un target
                    if (target != null)
                    {
                        // cas: si target a le tag remanence
                        if (target.CompareTag("Remanence"))
                        {
                            Destroy(target.gameObject);       // destruction de l'objet remanence
                            target = null;                         // chercher d'autre remanence
                            SetState(SFM_STATE.wander);        // IA passe à l'état visionnaire

                        }
                    }
                    // si l'IA a n'est pas un target (elle est visionnaire -> Wander)
                    else if (wanderingTarget != null)
                    {
                        Destroy(wanderingTarget.gameObject);      //destruction de l'objet wandering
                        wanderingTarget = null;                    // chercher d'autre visionnaire
                        SetState(SFM_STATE.wander);            // IA redevient visionnaire
                    }
                }
                #endregion Path_Invalid

                switch (stateSFM)
                {
                    case SFM_STATE.idle:
                        Idle();
                        break;
                    case SFM_STATE.pursuit:         // si l'etat enregistré par le player = chase
                        Pursuit();                      // IA Chase player
                        break;
                    case SFM_STATE.wander:
                        Wander();
                        break;
                    case SFM_STATE.travelto:
                        TravelTo();
                        break;
                    case SFM_STATE.scream:          // si l'etat enregistré par le player = Scream
                        Scream();                       // IA Scream
                        break;
                    case SFM_STATE.search:
                        Search();
                        break;
                }

                // The Vector2 of x and z converts to a Vector3 with z = 0, so the magnitude
                // ignores vertical speed. For example, velocity (0.6, -2, 0.8) gives 1.0.
                Vector3 horizontalVelocity = new Vector2(agent.velocity.x, agent.velocity.z);
                velocity = horizontalVelocity.magnitude;      // vitesse instantannée de la marche de l'IA
            }

            monster.animator.SetFloat("fSpeed", velocity);      // set paramètre animator



        }
    }

    void Search()
    {
        // Set every frame; SetState clears the clip on each transition.
        AS.clip = Sounds[1];

        timesearch += Time.deltaTime;

        //Si une remanence est prés de l'IA
        if (target != null && target.CompareTag("Remanence"))
        {
            SetState(SFM_STATE.pursuit);
            return;     // => je fais rien d'autre, je sort de la méthode
        }


        //Cibler le coffre le plus proche
        // CurrentRoom ne peux pas etre null ici
        target = CurrentRoom.ClosestHidingSpotFrom(transform.position).gameObject;



        if (timesound < Time.time)
        {
            AS.Play();
            timesound = Time.time + Random.Range(3, 6);
        }


        //Si le coffre est le plus proche du joueur
        if (CurrentRoom.ClosestHidingSpotFrom(player.transform.position).gameObject == target)
        {
            print("SOME FRIES MOTHERFUCKER !");

            if (timesearch > 2f)
            {
                player.bCaught = true;
                timesearch = 0f;
            }

        }
        //Sinon
        else
        {
            SetState(SFM_STATE.wander); // L'IA quitte la piece 
        }

    }

    void Scream()
    {
        // Called every frame while in this state, so stopTime is held at 2.4 s and the trigger is
        // set again until UpdateVState picks another state. The countdown then runs out 2.4 s
        // later.
        agent.isStopped = true;              // IA pas de mouvement
        stopTime = 2.4f;                             // le taux du stop est de 2.4 secondes
        monster.animator.SetTrigger("tScream");     // animation du Scream par l IA
        // bIsFreeze is not cleared anywhere in this class.
        player.bIsFreeze = true;                    // le perso joueur est stopé lors du son de l IA. Il revient à la normal auand le cri est fini

    }

    void PlayScream()
    {
        print("ON FLIPPE SA RACE");
        EventSoundManager_Script.PlayOneShot(AC_Scream, null, false, 1, null);

    }

    void Idle() // l'IA ne bouge pas
    {
    }

    void Pursuit()      // IA poursuit joueur
    {
        // Only set when null, which is right after a SetState, so the clip is assigned once per
        // transition.
        if (AS.clip == null)
        {
            AS.clip = Sounds[2];

        }

        if (target != null)     // joueur est donc l IA a un objet cible qui est le joueur normalment
        {

            // The destination is refreshed every frame, so a moving player target is tracked
            // continuously.
            agent.SetDestination(target.transform.position);    // position de l'objet cible qui remplace le mot "target"

            if (timesound < Time.time)
            {
                AS.Play();
                timesound = Time.time + Random.Range(3, 6);
            }


            // Only a remanence target is consumed on arrival within 1 m. A player target is never
            // cleared by this method.
            if (Vector3.Distance(transform.position, target.transform.position) <= 1f && target.CompareTag("Remanence"))        // si distance de cible est plus petit ou égale à 1
            {
                Destroy(target.gameObject);
                target = null;
                SetState(SFM_STATE.wander);
            }

        }


    }

    void Wander()       // Monster Wanders ou il peut marché etape par etape
    {
        if (AS.clip == null)
        {
            AS.clip = Sounds[0];

        }

        NavMeshHit hit;

        // Retries within the same frame until a random point lands within 1 m of the NavMesh. The
        // break leaves as soon as a marker exists.
        while (wanderingTarget == null)
        {
            Vector3 rndPosition = Vector3.zero;         // position aléatoire ou l'IA va se rendre


            if (timesound < Time.time)
            {
                AS.Play();
                timesound = Time.time + Random.Range(3, 6);
            }


            // With no amulets, points are picked within 10 m of the monster. Once any amulet is
            // held, they are picked within 8 m of the player, pulling the wandering toward them.
            if (ChildClass.iAmuletCount == 0)
            {
                rndPosition = transform.position + (Random.insideUnitSphere * 10f);     // La position devant etre deplacer
            }

            else
            {
                //Chaque amulette augmente la range des viisonnaire
                rndPosition = player.transform.position + (Random.insideUnitSphere * 8f);     // La position devant etre deplacer
            }


            if (NavMesh.SamplePosition(rndPosition, out hit, 1.0f, NavMesh.AllAreas))     // Savoir si l'aleatoire est present sur la NavMesh
            {
                wanderingTarget = Instantiate(prefabRemanence, hit.position, Quaternion.identity);    // creation des visionnaires aléatoires sur la NavMesh
                break;                              // pour couper la boucle avant qu'il fait en un while infini
            }
        }

        if (wanderingTarget != null)       // que les visionnaires existent en Monster
        {
            agent.SetDestination(wanderingTarget.transform.position);          // le monstre va vers ses visionnaires

            // On arrival within 0.5 m, the monster pauses 3 s and drops the marker. The next frame
            // spawns a new marker, but the agent stays stopped until stopTime runs out.
            if (Vector3.Distance(transform.position, wanderingTarget.transform.position) <= 0.5f)                      // si l'IA est proche de son objectif
            {
                agent.isStopped = true;
                stopTime = 3.0f;
                Destroy(wanderingTarget.gameObject);        // On detruit l'objet visionnaire
                wanderingTarget = null;                     // Nettoyage = `null`
            }
        }


    }
    public void WhereIsAki()    // en dehors de tout condition
    {

        // Only called while goFindPlayer is true, so the 45 s countdown pauses whenever that flag
        // is false.
        delayaki -= Time.deltaTime;

        if (delayaki <= 0f)     // delayaki attend 45 seconde pour obtenir injection pour position

        {

            print("Aki est à la position : " + player.transform.position); //affichage de la position d'aki
            v3_PosAkiTemp = player.transform.position;                // transmettre variable à valeur Akiposition

            delayaki = 45;     // delayaki a 45 secondes
            // transmettre vectorAki à style de l'IA

            SetState(SFM_STATE.travelto, player.gameObject.transform);    // appel de la fonction travelto

            // Clearing the flag lets Update's random roll start over.
            goFindPlayer = false;       // mettre la valeur goFindplayer à false
        }
    }

    void TravelTo() //rendu de position d'aki
    {
        // position d'Aki
        agent.destination = v3_PosAkiTemp;          // remettre position à jour pour demarer boucle
    }
    #endregion MainMethod


    void SetState(SFM_STATE newState, Transform newTarget = null)
    {
        // Omitting newTarget keeps the current target; it is never cleared here.
        if (newTarget != null)      // contient référence d'objet
        {
            target = newTarget.gameObject;
        }

        if (stateSFM != newState)       // attibue a nouvelle variable
        {
            stateSFM = newState;
            // The clip is cleared on a state change only, so the next state method assigns its
            // own clip and a clip that plays in an unchanged state goes on.
            AS.clip = null;
        }
    }

    #region Etat
    void UpdateVState()     //Etat de l'IA si elle vois ou non son target (dans le chasspo)
    {
        float angle;

        RaycastHit hit;

        //Player

        float currentDistance = 0f;  //varaible "currentDistance" est egal à 0

        Vector3 v3Aim = Vector3.zero;    //vector3 direction visee

        Vector3 vPlayerPos = player.MainCamera.transform.position;

        Vector3 vMonsPos = fov.transform.position;

        // Measured from the fov transform to the player's camera, not to the player's root.
        currentDistance = Vector3.Distance(vPlayerPos, vMonsPos);      //distance entre l'IA et le joueur

        //vector3 joueurpose - vetson monstre donne vector direction

        Vector3 v3direction = vPlayerPos - vMonsPos;    //direction du monstre au joueur

        v3Aim = v3direction.normalized;     //direction du monstre au joueur normaliser

        //ray prend origine joueur, distance de la direction visee normaliser et la multiplier à currentDistance
        Ray ray = new Ray(vMonsPos, v3Aim * currentDistance);       //monstre lance un rayon de direction
        Color lineColor = Color.red;

        //creation layerMask, masque de calque, il prend layerinbeetweengirl "call monde" en nameLayer du unityEngine
        int layerMask = 1 << LayerMask.NameToLayer("InBetweenGirl");
        // After inversion, every layer except InBetweenGirl is hit, so objects on that layer never
        // block sight.
        layerMask = ~layerMask;     //inverse le switch de calque, pour le monstre

        bool playerDetection = false;   // joueur n'a pas le calque

        // The player counts as visible only if the first collider along the line is tagged Player.
        if (Physics.Raycast(ray, out hit, currentDistance, layerMask))         //si le rayonement de la direction touche l'objet le plus proche
        {
            if (hit.collider.tag == "Player")              // si l'objet frapper par la direction a comme tag joueur
            {
                playerDetection = true;
            }
        }

        // Counts down every frame, seen or not, and may go negative.
        fCooldownScream -= Time.deltaTime;

        if (playerDetection)       //si joueur si tage est joueur
        {
            angle = Vector3.Angle(transform.forward, v3Aim);        //angle entre monstre front et son direction de vision normaliser

            // Requires both an angle under 90° and a distance under 20 m. A player 15 m away at
            // 60° off forward is seen; one at 100° or 25 m is not.
            if (angle < viewAngle / 2 && currentDistance < viewDistance)        // si l'angle entre le monstre et sa direction vise est plus petit que viewangle 90 et que currentDistance soit plus petit que viewdistance 20
            {
                //pour debut angle sufisant, currentDistance < viewDistance

                #region suite angle
                //pour suite angle sufisant

                if (target != null)     // si l'IA a repere sa cible
                {
                    // The old marker is destroyed before target is replaced by the player;
                    // otherwise it would be left in the scene.
                    if (target.transform.CompareTag("Remanence"))        //si target a un tag qui s'appele "remanence"
                    {
                        Destroy(target.gameObject);     // on detruit target
                    }
                }

                // remettre objectif à la position de l'object joueur       
                target = player.gameObject;

                // Re-entered on every frame the player is seen; the clip is cleared only when the
                // state changes, so Pursuit assigns Sounds[2] once and lets it play.
                SetState(SFM_STATE.pursuit);           // depart de l'etat pursuit ,pour prendre le joueur pour objectif

                isHunting = true;      // Activer l'état de Chasse
                fTimerHunt = 0f;    // remise à 0s du delai de chasse

                #region AnimationHead

                Quaternion Start_rotation = monster.tHead.rotation;   // var pour animer le head du monster 

                monster.tHead.transform.LookAt(player.transform);
                monster.tHead.transform.Rotate(new Vector3(0f, -90f, -100f));       // regarde cible en 3D axe degré
                Quaternion End_rotation = monster.tHead.rotation; // le repere du monstreren long du player

                // Starts from the pre-LookAt rotation and moves only a fraction of the way, about
                // 3% at 60 fps. The head turns gradually over several frames.
                monster.tHead.rotation = Quaternion.Lerp(Start_rotation, End_rotation, Time.deltaTime * 2f);
                // le chercheur trouve le player en longerant les premisses entre les reperes
                #endregion AnimationHead

                #region Scream
                if (fCooldownScream < 0.0f && Vector3.Angle(player.transform.forward, monster.transform.forward) > 170.0f)
                {
                    Vector3 directioScream = monster.transform.position - player.transform.position;        // monster pose moins joueur pose

                    // si on vois le monstre
                    if (Physics.Raycast(player.transform.position, directioScream.normalized,
                        out hit, RangeDistance))    // faire un rayon du player qui passe par le monster cette range est pour 12m
                    {
                        // The ray from the player must first hit something with this monster's tag
                        // within 12 m. A scream then blocks the next one for 15 s.
                        if (hit.transform.gameObject.tag.Equals(tag))       // si le gamobject que la direction touche à le meme tag que l'IA du script
                        {
                            SetState(SFM_STATE.scream);     // état scream
                            fCooldownScream = 15.0f;                // le cri a un délai de 15s
                        }
                    }
                }
                #endregion Scream

                #region gizmos Direction

                lineColor = Color.green;
                Debug.DrawRay(vMonsPos, v3Aim * currentDistance, lineColor);
                #endregion gizmos Direction
                #region Search

                if (CurrentRoom != null)
                {
                    print("Room: " + CurrentRoom);

                    if (CurrentRoom.IsPepitoInRoom)
                    {
                        print("Pepito? " + CurrentRoom.IsPepitoInRoom);

                        // Set after pursuit and scream, so when IsPepitoInRoom is true, search
                        // wins for this frame.
                        SetState(SFM_STATE.search);
                    }

                }
                #endregion Search
                #endregion suite angle
            }
            #region AngleInsuffisant

            else
            {
                // Outside the view cone the head eases back toward its neutral local rotation.
                monster.tHead.localRotation = Quaternion.Lerp(monster.tHead.localRotation,
                    Quaternion.identity, Time.deltaTime * 2f);

            }
            #endregion AngleInsuffisant
        }
        //else si l'IA ne vois pas le player
        else
        {
            monster.tHead.localRotation = Quaternion.Lerp(monster.tHead.localRotation,
                Quaternion.identity, Time.deltaTime * 2f);
            //si objectif est le joueur
            if (target == player.gameObject || isHunting)        //en monde noir, la remanence cours vers le joueur
            {
                if (target != null && target.gameObject.CompareTag("Remanence"))     //si objectif possède un tag et ce tag s'appele remanance
                {
                    Destroy(target.gameObject); // detruit objectif
                }
                target = Instantiate(prefabRemanence, player.transform.position, Quaternion.identity);  // instantie la remanence par rapport à la position du joueur et ratio rotation de remanence
                isHunting = true;
            }

        }

    }

    #endregion Etat
    #region Methode Interract

    public void CatchPlayer()       // regle l'etat du player lorsqu'il se fait trouvé d'abord en 3e personne puis en 1ere personne
    {
        // Setting bCaught hands control to Update's caught branch from the next frame on.
        player.bCaught = true;
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.GetComponent<CapsuleCollider>().enabled = false;


        player.transform.position = monster.tHandRight.transform.position;

        player.transform.rotation = monster.tHandRight.transform.rotation;

        // Physics and the capsule are disabled first, so parenting makes the player follow the
        // hand without collisions pushing it.
        player.transform.parent = monster.tHandRight;

        // Orientation de la caméra du joueur vers la Tête du monstre
        player.MainCamera.transform.LookAt(monster.tHead);

        agent.isStopped = true;
    }

    public void Blind() // monstre est aveuglé en position
    {
        // The origin is the player's position, so the blind branch in Update moves the monster
        // away from where the player stood.
        blindOrigin = player.transform.position;     // monstre patiente en position d'origine
        bIsBlind = true;                                // monstre a preuve de confusion
        blindTimer = 2f;                        //mode aveugle actif minutée à 2.0f
        agent.isStopped = true;                 //monstre est stoppé
    }

    #endregion

    /// <summary>
    /// Scheduled 1.5 s after a portal activates. It undoes the trigger and gravity changes before
    /// letting the agent finish the link.
    /// </summary>
    void CompleteOffMeshLink()
    {
        monster.capsule.isTrigger = false;
        monster.rb.useGravity = true;

        agent.isStopped = false;
        agent.CompleteOffMeshLink();
    }
    #region Trigger
    private void OnCollisionEnter(Collision coll)
    {
        // Contact with the player only starts the Catch animation here.
        if (player != null && coll.gameObject == player.gameObject)        // si joueur na pas l'etat nul du jeu et le collusioniste est joueur
        {
            monster.animator.Play("Catch");     // animator joue catch

        }
    }
    private void OnTriggerEnter(Collider coll)
    {
        if (coll.gameObject.GetComponent<ItemClass>())
        {
            if (coll.gameObject.GetComponent<ItemClass>().bIsDangerous)
            {
                Blind();
            }
        }

        NavMeshHit hit;

        // A noise becomes the wandering marker, either new or moved, at the nearest NavMesh point
        // within 1 m. A wandering monster then heads there; noises that fail the sample are
        // ignored.
        if (coll.gameObject.layer == LayerMask.NameToLayer("Noise"))
        {
            if (NavMesh.SamplePosition(coll.transform.position, out hit, 1f, NavMesh.AllAreas)) // savoir par rapport à vect de l'objet le plus proche d'un calque() 
            {
                if (wanderingTarget == null)
                {
                    wanderingTarget = Instantiate(prefabRemanence, hit.position, Quaternion.identity);  // deplacer niveau de comportement à position prefabremanance avec ratio
                }
                else // generer une novelle position p/r à sond
                {
                    wanderingTarget.transform.position = hit.position;
                }
            }
        }
    }

    #endregion Trigger

    #region ScriptAnimation

    void OpenDoor(DoorScript_2 door, Animator doorAnimator)
    {
        agent.isStopped = true;         // desactive la navMeshAgent, on va prendre le controle de lIA
        // The restart goes through stopTime in Update, which also warps the agent to its current
        // position.
        stopTime = 0.5f;                        //animaion dure un maximum de 0.5 secondes
        door.Open(doorAnimator);                //ouvrir animator utilisant script animationManager
    }

    #endregion ScriptAnimation

    public void GoTo(Vector3 destination)       // l'IA se rend à la destination, comme vers un bruit
    {
        if (wanderingTarget == null)
        {
            wanderingTarget = Instantiate(prefabRemanence, destination, Quaternion.identity);
        }
        else
        {
            wanderingTarget.transform.position = destination;
        }
        SetState(SFM_STATE.wander);
    }

    void ReturnToMenu()
    {
        // Restores time scale and the cursor before loading scene index 0.
        Time.timeScale = 1;
        Cursor.visible = true;

        SceneManager.LoadScene(0);
    }
}

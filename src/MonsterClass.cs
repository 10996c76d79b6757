/*
 * Sets the monster up as AI-driven or player-driven from GameManager's multiplayer flag. When
 * player-driven, it reads the attached PlayerController each frame to look, move, highlight items
 * and trigger doors or a catch animation. Once the child is caught, it takes over the child's
 * camera and darkens the shared black screen instead. CatchPlayer pins the child to the right
 * hand.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterClass : MonoBehaviour {
    public PlayerController controller;
    public GameObject goTarget;
    public Camera MainCamera;
    public Rigidbody rb;
    public CapsuleCollider capsule;
    public Animator animator;
    public Transform tHandRight;
    public Transform tHead;
    public float fMouseSensitivity = 2.0f;

    float fCameraAngleXMin = -0.6f;
    float fCameraAngleXMax = 0.6f;
    float fWalkSpeed = 1.0f;
    float fRunSpeed = 3.0f;

    // Use this for initialization
    void Awake () {
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody>();
        controller = GetComponent<PlayerController>();
        capsule = GetComponent<CapsuleCollider>();
        // Single-player drops this camera and keeps the AI. Multiplayer removes the AI and
        // navigation agent and enables physics and the controller so a second player steers.
        if (!GameManager.manager.bMultiGame)
            Destroy(MainCamera.gameObject);
        else
        {
            Destroy(GetComponent<AI_Controller>());
            Destroy(GetComponent<UnityEngine.AI.NavMeshAgent>());
            rb.useGravity = true;
            rb.isKinematic = false;
            controller.enabled = true;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The controller is only enabled in multiplayer, so an AI monster skips all of this.
        if (controller.enabled)
        {
            if (PlayerController.child.bCaught)
            {
                //Caméra
                PlayerController.child.MainCamera.transform.LookAt(tHead);
                // Field of view narrows 15 degrees per second, and the screen gains 0.5 alpha per
                // second, reaching opaque from clear in two seconds.
                PlayerController.child.MainCamera.fieldOfView -= Time.deltaTime * 15;
                MenuManager.manager.BlackScreen.color += new Color(0, 0, 0, Time.deltaTime * 0.5f);
                PlayerController.child.Drop();
                tHead.transform.LookAt(PlayerController.child.MainCamera.transform);
                tHead.transform.Rotate(new Vector3(0, -90, -140));
            }
            else
            {
                float fCurrentSpeed = fWalkSpeed;
                if (controller.bRunning == true)
                {
                    fCurrentSpeed = fRunSpeed;
                }
                //raycast
                RaycastHit hit;
                // Only an object within 1.6 units along the camera's view becomes the target.
                if (Physics.Raycast(MainCamera.transform.position, MainCamera.transform.forward, out hit, 1.6f))
                {
                    goTarget = hit.transform.gameObject;
                    if (goTarget.GetComponent<ItemClass>())
                    {
                        goTarget.GetComponent<ItemClass>().Highlight();
                    }
                }
                else
                    goTarget = null;

                if(controller.bActivate && goTarget != null)
                    Action();

                //Caméra
                MainCamera.transform.Rotate(Vector3.right * controller.fCameraV * fMouseSensitivity);
                Quaternion rotation = MainCamera.transform.localRotation;
                // This clamps the quaternion's x component, not an angle: for pure pitch, ±0.6 is
                // about ±74 degrees. The head gets the same limit on z.
                rotation.x = Mathf.Clamp(rotation.x, fCameraAngleXMin, fCameraAngleXMax);
                MainCamera.transform.localRotation = rotation;

                tHead.Rotate(Vector3.forward * -controller.fCameraV * fMouseSensitivity);
                rotation = tHead.localRotation;
                rotation.z = Mathf.Clamp(rotation.z, fCameraAngleXMin, fCameraAngleXMax);
                tHead.localRotation = rotation;

                //Movement
                rb.MovePosition(transform.position + (((transform.forward * Mathf.Clamp(controller.fVertical, -0.8f, 1.0f)) 
                + (transform.right * Mathf.Clamp(controller.fHorizontal, -0.8f, 0.8f))) * fCurrentSpeed * Time.deltaTime));
                transform.Rotate(Vector3.up * controller.fCameraH * fMouseSensitivity);

                animator.SetFloat("fSpeed", Mathf.Clamp(controller.fVertical, -0.8f, 1.0f) * fCurrentSpeed);
            }
        }
    }

    void Action()
    {
        if(goTarget.tag == "Doors")
        {
            if (goTarget.GetComponent<DoorScript>())
            {
                goTarget.GetComponent<DoorScript>().Activate();
            }
        }
        else if(goTarget.tag == "Player")
        {
            animator.Play("Catch");
        }
    }

    public void CatchPlayer()
    {
        // The kinematic body and disabled collider keep physics from pulling the child away once
        // it is parented to the hand.
        PlayerController.child.bCaught = true;
        PlayerController.child.GetComponent<Rigidbody>().isKinematic = true;
        PlayerController.child.GetComponent<CapsuleCollider>().enabled = false;
        // ATTACHING CHILD TO THE HAND//
        PlayerController.child.transform.position = tHandRight.position;
        PlayerController.child.transform.parent = tHandRight;
        PlayerController.child.MainCamera.transform.LookAt(tHead);
        if (GetComponent<UnityEngine.AI.NavMeshAgent>())
        {
            GetComponent<UnityEngine.AI.NavMeshAgent>().Stop();
        }
    }

}

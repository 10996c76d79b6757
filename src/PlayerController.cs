/*
 * Turns keyboard or gamepad input into public fields that MonsterClass reads, choosing the
 * axis-name prefix by whether a joystick is connected. It reports movement, running and crouching
 * transitions once each to the player sound manager. Each instance stays in GameManager's player
 * list while alive and publishes the child and monster through static fields.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    PlayerSoundManager_Script PlayerSndMngr;

    /// <summary>
    /// Either "key" or "joy1", prefixed to axis names such as Run or Vertical.
    /// </summary>
    public string Joystick;
    public static ChildClass child;
    public static AI_Controller monster;
    public bool bRunning;
    public bool bAiming;
    public bool bUsing;
    public bool bSneaking;
    public bool bActivate;
    public float fCameraV;
    public float fCameraH;
    public float fVertical;
    public float fHorizontal;
    public bool JoyConnected;
    bool IsMoving;
    Vector3 OldPos = Vector3.zero;

    public bool LockControl { get; set; }

    // Use this for initialization
    void Awake()
    {
        LockControl = false;
        PlayerSndMngr = PlayerSoundManager_Script.Instance;
        GameManager.manager.players.Add(this);
        if (GetComponent<ChildClass>())
        {
            child = GetComponent<ChildClass>();
        }
        else if (GetComponent<AI_Controller>())
        {
            monster = GetComponent<AI_Controller>();
        }
        OldPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetJoystickNames().Length > 0)
        {
            // An empty first name counts as no pad; the prefix only changes when that result
            // differs from the stored flag.
            if (JoyConnected != (Input.GetJoystickNames()[0].Length > 0))
            {
                if (Input.GetJoystickNames()[0].Length > 0)
                {
                    JoyConnected = true;
                    Joystick = "joy1";
                }
                else
                {
                    JoyConnected = false;
                    Joystick = "key";
                }
            }
        }
        else
        {
            JoyConnected = false;
            Joystick = "key";
        }

        if (PlayerSndMngr == null)
        {
            PlayerSndMngr = PlayerSoundManager_Script.Instance;
        }
        // Based on actual displacement above 0.01 units per frame, and checked before LockControl
        // so sounds follow the body even while input is locked.
        if ((OldPos - transform.position).magnitude > 0.01)
        {
            if (IsMoving == false)
            {
                PlayerSndMngr.StartMoving();
            }
            IsMoving = true;
        }
        else
        {
            if (IsMoving)
            {
                PlayerSndMngr.StopMoving();
            }
            IsMoving = false;
        }
        OldPos = transform.position;
        if (LockControl)
        {
            return;
        }
        // Keyboard: Run held while pushing forward. Gamepad: the joy1Run axis below zero.
        if ((JoyConnected == false) ? Input.GetButton(Joystick + "Run") && Input.GetAxis(Joystick + "Vertical") > 0 : Input.GetAxis("joy1Run") < 0)
        {
            if (bRunning == false)
            {
                PlayerSndMngr.StartRuning();
            }
            bRunning = true;
        }
        else
        {
            if (bRunning)
            {
                PlayerSndMngr.StopRuning();
            }
            bRunning = false;
        }
        if (Input.GetButton(Joystick + "Sneak"))
        {
            if (bSneaking == false)
            {
                PlayerSndMngr.StartCrouching();
            }
            bSneaking = true;
        }
        else
        {
            if (bSneaking)
            {
                PlayerSndMngr.StopCrouching();
            }
            bSneaking = false;
        }
        bAiming = Input.GetButton(Joystick + "Aim");
        bUsing = Input.GetButton(Joystick + "Use");
        if (Input.GetButtonDown(Joystick + "Action"))
        {
            bActivate = true;
        }
        else
        {
            bActivate = false;
        }
        fCameraV = Input.GetAxis(Joystick + "CameraV");
        fCameraH = Input.GetAxis(Joystick + "CameraH");
        fHorizontal = Input.GetAxis(Joystick + "Horizontal");
        fVertical = Input.GetAxis(Joystick + "Vertical");
        // A 0.3 dead zone applies to every axis, and gamepad camera input is doubled: 0.5 becomes
        // 1.0 on a pad, and 0.2 becomes 0.
        fCameraV = (Mathf.Abs(fCameraV) > 0.3) ? fCameraV * ((JoyConnected == false) ? 1 : 2) : 0;
        fCameraH = (Mathf.Abs(fCameraH) > 0.3) ? fCameraH * ((JoyConnected == false) ? 1 : 2) : 0;
        fHorizontal = (Mathf.Abs(fHorizontal) > 0.3) ? fHorizontal : 0;
        fVertical = (Mathf.Abs(fVertical) > 0.3) ? fVertical : 0;
    }

    private void OnDestroy()
    {
        GameManager.manager.players.Remove(this);
    }

    /// <summary>
    /// The zeros last only while LockControl is true; otherwise the next Update reads the axes
    /// again.
    /// </summary>
    public void Stop()
    {
        fHorizontal = 0;
        fVertical = 0;
        fCameraH = 0;
        fCameraV = 0;
    }
}

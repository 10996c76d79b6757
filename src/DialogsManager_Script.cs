/*
 * Shows text dialogs letter by letter in a UI panel, driven by one per-frame delegate that is
 * swapped from step to step. The static CreateDialog passes a text asset to NewDialog, which
 * splits it on '-' into frames and then starts, queues or drops it, depending on the mode and on
 * whether a dialog is already running. Start must run before any CreateDialog call, because it
 * sets Instance and the first delegate. A dialog runs InitDialog, then DisplayDialog adding one
 * letter per Frequency seconds, then WaitForEvent for input or the optional timer, then
 * ChangeFrame, and ends in DeinitDialog, which runs the end callback and takes the next queued
 * dialog.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System;

public class DialogsManager_Script : MonoBehaviour {
	public static DialogsManager_Script Instance { get; private set; }
	public enum EDialogMode {
		NA = -1,
		Ignore, 
		Sequence,
		Cut,
		Size
	};
	[System.Flags]
	public enum EDialogOptionsLayer {
		None = 0,
		WithBackground = 1,
		WithTimer = 2,
		DisplayName = 4
	};
	private enum EDialogState {
		Unactive,
		Displaying,
		Waiting,
		Size
	};

	[SerializeField] private GameObject TextPanel = null;
	[SerializeField] private int DialogSpeed = 15;

	[SerializeField] private Text DialogUi = null;
	[SerializeField] private Image DialogBackground = null;

	/// <summary>
	/// Update runs whatever steps this delegate holds; assigning replaces the step, while += adds
	/// one that runs after the steps already there in the same call.
	/// </summary>
	private Action MainUpdate;
	private Dialog CurrentDialog = new Dialog();
	private Queue<Dialog> Dialogs = new Queue<Dialog>();

	private float Frequency;
	private int LetterIndex, FrameIndex;
	private float Timer;
	private EDialogState DialogState;

	//--------------
	//  CODE
	//--------------

	private void Start() {
		Instance = this;
		// Frequency is seconds per letter: the default speed of 15 gives one letter every 1/15 ≈
		// 0.067 seconds.
		Frequency = 1.0f / DialogSpeed;
		MainUpdate = WaitForEvent;
	}
	
	private void Update() {
		MainUpdate();
	}

	private bool NewDialog(TextAsset NewDialogAsset, EDialogMode Mode, EDialogOptionsLayer Options, Action OnEndDialog = null) {
		//split file in frames
		Dialog NewDialog = new Dialog(NewDialogAsset.text.Split(new char[] { '-' }), Options, OnEndDialog);

		// Ignore drops the new dialog and returns false whenever any dialog is still displaying or
		// waiting.
		if (Mode == EDialogMode.Ignore) {
			if (DialogState != EDialogState.Unactive)
				return false;
			CurrentDialog = NewDialog;
			// += keeps WaitForEvent running this frame; on its first run InitDialog replaces the
			// whole delegate.
			MainUpdate += InitDialog;
		} else if (Mode == EDialogMode.Sequence) {
			if (DialogState != EDialogState.Unactive) {
				Dialogs.Enqueue(NewDialog);
				return true;
			} else {
				CurrentDialog = NewDialog;
				MainUpdate += InitDialog;
			}
		} else if (Mode == EDialogMode.Cut) {
			// Cut makes the next frame end the current dialog, running its callback; the new
			// dialog goes to the back of the queue, so dialogs already queued play before it.
			MainUpdate = DeinitDialog;
			Dialogs.Enqueue(NewDialog);
			return true;
		}
		return true;
	}

	private void WaitForEvent() {
		if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) {
			if (DialogState == EDialogState.Displaying)
				MainUpdate = InstantCompleteDialog;
			else if (DialogState == EDialogState.Waiting) {
				MainUpdate = ChangeFrame;
			}
		}

		// With WithTimer, a finished frame advances without input once Time.time reaches Timer,
		// which was set three seconds after the frame completed.
		if (DialogState == EDialogState.Waiting && (CurrentDialog.Options & EDialogOptionsLayer.WithTimer) == EDialogOptionsLayer.WithTimer && Timer <= Time.time) {
			MainUpdate = ChangeFrame;
		}
	}

	private void InitDialog() {
		TextPanel.SetActive(true);

		Timer = 0;
		FrameIndex = 0;
		LetterIndex = 0;

		DialogUi.text = null;

		DialogBackground.enabled = (CurrentDialog.Options & EDialogOptionsLayer.WithBackground) == EDialogOptionsLayer.WithBackground;

		MainUpdate = WaitForEvent;
		MainUpdate += DisplayDialog;

		DialogState = EDialogState.Displaying;
	}


	private void DisplayDialog() {
		Timer += Time.deltaTime;
		// Subtracting Frequency instead of zeroing keeps the leftover time, but a long frame still
		// adds only one letter.
		if (Timer >= Frequency) {
			Timer -= Frequency;

			DialogUi.text += CurrentDialog.Frames[FrameIndex][LetterIndex++];

			if (LetterIndex >= CurrentDialog.Frames[FrameIndex].Length) {
				MainUpdate = WaitForEvent;
				// From here on Timer holds an absolute time rather than accumulated seconds, and
				// WaitForEvent compares it with Time.time.
				Timer = Time.time + 3;
				DialogState = EDialogState.Waiting;
			}
		}
	}

	private void InstantCompleteDialog() {
		Timer = Time.time + 3;
		// Skipping shows the whole frame at once and then waits as if it had finished typing.
		DialogUi.text = CurrentDialog.Frames[FrameIndex];
		MainUpdate = WaitForEvent;
		DialogState = EDialogState.Waiting;
	}

	private void ChangeFrame() {
		Timer = 0;

		FrameIndex++;
		LetterIndex = 0;
		// With DisplayName, each later frame starts with the text before the first ':' of frame 0,
		// e.g. frame 0 "Ann: hi" makes later frames start with "Ann"; DisplayDialog then appends
		// letters after it.
		DialogUi.text = (CurrentDialog.Options & EDialogOptionsLayer.DisplayName) == EDialogOptionsLayer.DisplayName ? CurrentDialog.Frames[0].Split(':')[0] : null;

		// After the last frame the dialog closes on the next Update.
		if (FrameIndex < CurrentDialog.Frames.Length) {
			MainUpdate = WaitForEvent;
			MainUpdate += DisplayDialog;
			DialogState = EDialogState.Displaying;
		} else {
			MainUpdate = DeinitDialog;
		}
	}

	private void DeinitDialog() {
		TextPanel.SetActive(false);

		if (CurrentDialog.OnEndDialogCallback != null)
			CurrentDialog.OnEndDialogCallback();

		if (Dialogs.Count > 0) {
			CurrentDialog = Dialogs.Dequeue();
			MainUpdate = InitDialog;
		} else {
			// The reset is the default Dialog, with null frames and no options.
			CurrentDialog = new Dialog();
			MainUpdate = WaitForEvent;
			DialogState = EDialogState.Unactive;
		}
	}

	public static bool CreateDialog(TextAsset DialogAsset, EDialogMode Mode, EDialogOptionsLayer Options = EDialogOptionsLayer.None, Action OnEndDialog = null) {
		return Instance.NewDialog(DialogAsset, Mode, Options, OnEndDialog);
	}

	/// <summary>
	/// Uses the same seconds-per-letter formula as Start, but leaves DialogSpeed unchanged.
	/// </summary>
	public static void SetDialogSpeed(int NewSpeed) {
		Instance.Frequency = 1.0f / NewSpeed;
	}
}

/// <summary>
/// A struct, but copies share the same frames array, because arrays are reference types.
/// </summary>
struct Dialog {
	public string[] Frames { get; private set; }
	public DialogsManager_Script.EDialogOptionsLayer Options { get; private set; }
	public Action OnEndDialogCallback { get; private set; }

	public Dialog(string[] NewFrames, DialogsManager_Script.EDialogOptionsLayer NewOptions, Action OnEndDialog = null) {
		Frames = NewFrames;
		Options = NewOptions;
		OnEndDialogCallback = OnEndDialog;
	}

	/// <summary>
	/// Writing through the copied WantedDialog changes the frames seen by every copy, CurrentDialog
	/// included, because they share one array.
	/// </summary>
	public static void SetFrameTo(Dialog WantedDialog, int FrameIndex, string ToSet) {
		WantedDialog.Frames[FrameIndex] = ToSet;
	}
}

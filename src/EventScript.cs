/*
 * Fires a UnityEvent when an object tagged "Player" enters or leaves this trigger, depending on
 * the EventType flags. Each firing happens with Prob percent chance and after a delay of Timer
 * seconds. With Oote set, the object is destroyed after the first firing. The public methods are
 * targets for the event: they play sounds through EventSoundManager_Script or spawn a prefab for
 * EventDuration seconds.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventScript : MonoBehaviour {
	[SerializeField, Tooltip("Only One Time Event")] private bool Oote = false;
	[SerializeField] private float Timer = 0.0f;
	[SerializeField] private float EventDuration = 0.0f;
	[SerializeField] private EEventType EventType;
	[SerializeField] private UnityEvent NewEvent = null;
	[SerializeField, Range(0, 100)] private int Prob = 100;

	[System.Flags]
	private enum EEventType {
		/// <summary>
		/// Flags, so a value with both bits set fires on entry and on exit.
		/// </summary>
		NA = 0,
		TriggerEnter = 1,
		TriggerExit = 2
	}

	private void Start() {

	}

	private void Update() {

	}

	private void DelayedEvent() {
		NewEvent.Invoke();
		if (Oote)
			Destroy(gameObject);
	}

	private void OnTriggerEnter(Collider Other) {
		if (Other.tag.Equals("Player")) {
			// Integer Random.Range(0, 100) gives 0 to 99, so Prob 100 always passes and Prob 0
			// never does.
			if ((EventType & EEventType.TriggerEnter) == EEventType.TriggerEnter && Random.Range(0, 100) < Prob) {
				// Invoke schedules by method name, so a second trigger before the delay ends
				// schedules a second call.
				Invoke("DelayedEvent", Timer);
			}
		}
	}

	private void OnTriggerExit(Collider Other) {
		if (Other.tag.Equals("Player")) {
			if ((EventType & EEventType.TriggerExit) == EEventType.TriggerExit && Random.Range(0, 100) < Prob) {
				Invoke("DelayedEvent", Timer);
			}
		}
	}

	public void PlayLocalisedSound(AudioClip ToPlay) {
		EventSoundManager_Script.PlayOneShot(ToPlay, transform.position, true);
	}

	public void PlayUnlocalisedSound(AudioClip ToPlay) {
		EventSoundManager_Script.PlayOneShot(ToPlay, transform.position, false);
	}

	public void InstanciatePrefab(GameObject ToInstanciate) {
		Destroy(Instantiate(ToInstanciate, transform.position, transform.rotation), EventDuration);
	}
}

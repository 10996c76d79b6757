/*
 * Plays one-shot clips from AudioSource objects grouped under this object. Start builds a jagged
 * array from the hierarchy: each child of this object is a group and each grandchild an emitter.
 * Enum order ties group 0 to Spatial and group 1 to Global.
 */
using UnityEngine;

public class EventSoundManager_Script : MonoBehaviour {
	private enum EmitterType { None = -1, Spatial, Global, Size }
	GameObject this[EmitterType Type, int Index] {
		get {
			return Emitters[(int)Type][Index];
		}
	}

	private GameObject[][] Emitters;
	private static EventSoundManager_Script MainInstance;

	//--------------
	//  CODE
	//--------------

	void Start() {
		MainInstance = this;
		Emitters = new GameObject[transform.childCount][];

		int i = 0;
		foreach (Transform CurEmitter in transform) {
			int j = 0;
			Emitters[i] = new GameObject[CurEmitter.childCount];
			foreach (Transform CurSource in CurEmitter) {
				Emitters[i][j++] = CurSource.gameObject;
			}
			i++;
		}
	}

	public static void PlayOneShot(AudioClip Sound, Vector3? NewSourcePosition = null, bool SpatialBlend = false, int? EmitterIndex = null, float? Volume = null) {
		// Spatial playback needs a position; without one, the global group is used.
		SpatialBlend &= NewSourcePosition != null;

		var Source = MainInstance[SpatialBlend ?
			EmitterType.Spatial
			:
			EmitterType.Global, EmitterIndex == null ? 0 : (int)EmitterIndex];

		if (SpatialBlend)
			Source.transform.position = NewSourcePosition == null ? MainInstance.transform.position : (Vector3)NewSourcePosition;


		// Volume defaults to 1 when none is given.
		Source.GetComponent<AudioSource>().PlayOneShot(Sound, Volume == null ? 1.0f : (float)Volume);
	}
}

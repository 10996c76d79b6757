/*
 * Drains the charge while Use is called and scales the effect's width with it; Update hides the
 * effect on any frame where the charge did not change.
 */
using UnityEngine;

public class MirrorScript : MonoBehaviour {

    public GameObject goMirrorFX;
    public float fPreviousCharge;
    public float fCharge = 1.0f;
    float FXOriginSize;

    // Use this for initialization
    private void Start () {
        FXOriginSize = goMirrorFX.transform.localScale.x;
        goMirrorFX.SetActive(false);
    }
	
	// Update is called once per frame
	private void Update () {
		if (fPreviousCharge == fCharge)
        {
            goMirrorFX.SetActive(false);
        }
        fPreviousCharge = fCharge;
    }

    public void Use()
    {
        if (fCharge > 0)
        {
            goMirrorFX.SetActive(true);
            fCharge -= Time.deltaTime;
            // A charge of 0.5 gives half the original X and Z scale.
            goMirrorFX.transform.localScale = new Vector3(FXOriginSize * fCharge, goMirrorFX.transform.localScale.y, FXOriginSize * fCharge);
        }
    }
}

/*
 * When the foot's trigger touches a collider whose physic material name contains tatami or wood,
 * spawns a footstep effect and a noise sphere. Both use the foot's x and z and the parent's
 * height, so they sit at floor level under the foot.
 */
using UnityEngine;

public class FeetScript : MonoBehaviour
{
    public GameObject Parent;

    public GameObject FX_FootStep;
    public SphereCollider NoiseArea;
    private Animator parentAnimator;

    // Start is called before the first frame update
    void Start()
    {
        parentAnimator = Parent.GetComponent<Animator>();   
    }

    private void OnTriggerEnter(Collider coll)
    {
        PhysicMaterial material = coll.material;

        if(material.name.Contains("physMat_Tatami") || material.name.Contains("physMat_Wood"))
        {
            if (FX_FootStep != null)
            {
                // The effect is turned 90 degrees on y from the foot's facing.
                Instantiate(FX_FootStep, new Vector3(this.transform.position.x, Parent.transform.position.y, this.transform.position.z), Quaternion.Euler(0, this.transform.eulerAngles.y + 90f, 0));
            }
            if (NoiseArea != null)
            {
                SphereCollider instance = Instantiate(NoiseArea, new Vector3(this.transform.position.x, Parent.transform.position.y, this.transform.position.z), Quaternion.identity);
                // Noise radius grows with the parent's "fSpeed", e.g. speed 2 gives 3.4, and Abs
                // keeps the radius positive for negative speeds.
                instance.radius = Mathf.Abs(parentAnimator.GetFloat("fSpeed") * 1.7f);
            }
        }
    }
}

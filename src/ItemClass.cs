/*
 * Handles pickable items according to their category. A mirror's Use drains charge by frame time
 * while showing an effect that shrinks with it, and Update hides the effect on any frame where the
 * charge did not change. Amulets add to the menu's count of amulets to find. Highlight lights the
 * item, and CancelHighlight checks again every 0.2 seconds while the child still targets it.
 * Collisions blind the AI while the item is dangerous, and otherwise spawn a noise sphere.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class ItemClass : MonoBehaviour
{
    public enum eItemCategory { Amulet, Lantern, Mirror, Throwable };
    public eItemCategory ItemCategory;
    public GameObject goFX;
    public GameObject goHighlight;
    public SphereCollider NoiseArea;
    public float fNoisePower;
    private float fPreviousCharge;
    private float fCharge = 1.0f;
    private float FXOriginSize;
    public bool bIsDangerous = true;
    // Start is called before the first frame update
    void Start()
    {
        if (ItemCategory == eItemCategory.Mirror)
        {
            FXOriginSize = goFX.transform.localScale.x;
            goFX.SetActive(false);
        }
        else if(ItemCategory == eItemCategory.Amulet && MenuManager.manager != null)
        {
            MenuManager.manager.iAmuletToFind++;
        }
        if (goHighlight != null)
        {
            CancelHighlight();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (ItemCategory == eItemCategory.Mirror)
        {
            // Use must be called every frame to keep the effect visible; a single frame without it
            // hides the effect.
            if (fPreviousCharge == fCharge)
            {
                goFX.SetActive(false);
            }
            fPreviousCharge = fCharge;
        }
    }

    public void Use()
    {
        if (fCharge > 0 && ItemCategory == eItemCategory.Mirror)
        {
            goFX.SetActive(true);
            fCharge -= Time.deltaTime;
            // Width follows the remaining charge, e.g. charge 0.5 gives half the original x and z
            // scale; since charge starts at 1, about one second of use drains it.
            goFX.transform.localScale = new Vector3(FXOriginSize * fCharge, goFX.transform.localScale.y, FXOriginSize * fCharge);
        }
    }

    public void Highlight()
    {
        if (goHighlight != null)
        {
            goHighlight.SetActive(true);
        }
        else
        {
            // Without a highlight object, the emission takes the material's base color, making the
            // item glow.
            GetComponent<Renderer>().material.SetColor("_EmissionColor", GetComponent<Renderer>().material.GetColor("_Color"));
        }
        Invoke("CancelHighlight", 0.2f);
    }

    void CancelHighlight()
    {
        if (PlayerController.child.goTarget != gameObject)
        {
            if (goHighlight != null)
            {
                goHighlight.SetActive(false);
            }
            else
            {
                GetComponent<Renderer>().material.SetColor("_EmissionColor", Color.black);
            }
        }
        else
        {
            Invoke("CancelHighlight", 0.2f);
        }
    }

    void OnCollisionEnter(Collision coll)
    {
        if (AI_Controller.controller && coll.gameObject == AI_Controller.controller.gameObject && bIsDangerous)
        {
            AI_Controller.controller.Blind();
        }
        else if (NoiseArea != null)
        {
            PhysicMaterial material = coll.collider.material;
            float power = fNoisePower;

            if (material.name.Contains("physMat_Tatami"))
            {
                // Tatami halves the noise, e.g. fNoisePower 4 gives radius 2; wood and every other
                // material keep the full power.
                power *= 0.5f;
            }
            else if (material.name.Contains("physMat_Wood"))
            {
                power *= 1.0f;
            }

            SphereCollider instance = Instantiate(NoiseArea, transform.position, Quaternion.identity);
            instance.radius = power;
        }
        // After its first collision the item is no longer dangerous, so a thrown item blinds at
        // most once.
        bIsDangerous = false;
    }
}

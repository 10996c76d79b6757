/*
 * Destroys its own GameObject fLifeTime seconds after Start.
 */
using UnityEngine;

public class Autodestruct : MonoBehaviour
{
    public float fLifeTime;

    void Start()
    {
        Invoke("Autodestroy", fLifeTime);
    }

    void Autodestroy()
    {
        Destroy(gameObject);    // l'objet se detruit
    }
}

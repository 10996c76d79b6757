using UnityEngine;

public class Trigger_Visual : MonoBehaviour
{
    public Transform spawn;
    public Transform direction;
    public Transform theVoid;
    public AI_Controller bibiche;

    //AI état
    public bool _activate;
    public bool _ToTheVoid;

    // Use this for initialization
    void Start()
    {
        theVoid = GameObject.FindGameObjectWithTag("TheVoid").transform;
        bibiche = AI_Controller.controller;
    }

    // Update is called once per frame
    void Update()
    {
        if (GetComponent<Renderer>().IsVisibleFrom(Camera.main))
        {
            IsVisible();
        }
    }


    private void IsVisible()
    {
        if (!_activate)
        {
            // Active l'IA

            // Permet d'éviter que l'IA apparaisse dans un mur
            bibiche.agent.enabled = false;
            bibiche.transform.position = spawn.position;
            bibiche.agent.enabled = true;

            // Choisit la direction de l'IA
            if (_ToTheVoid == true)
            {
                bibiche.GoTo(theVoid.position);
            }
            else
            {
                bibiche.GoTo(direction.position);
            }

            _activate = true;
        }
    }
}

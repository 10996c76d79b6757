using UnityEngine;

public class TestVisible : MonoBehaviour
{
    public bool Visible;

    // Update is called once per frame
    void Update()
    {
        Visible = GetComponent<Renderer>().isVisible;
        Debug.Log("Visible " + Visible);
    }
}

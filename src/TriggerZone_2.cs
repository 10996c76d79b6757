/*
 * On the first player entry, raises Event on the parent's TutoManager_Script, then deactivates its
 * own GameObject so it fires only once.
 */
using UnityEngine;

public class TriggerZone_2 : MonoBehaviour
{
    private TutoManager_Script Tuto;

    // Use this for initialization
    void Start()
    {
        Tuto = transform.parent.GetComponent<TutoManager_Script>();
    }

    private void OnTriggerEnter(Collider _coll)
    {
        if (_coll.tag.Equals("Player"))
        {
            Tuto.Event = true;
            gameObject.SetActive(false);
        }
    }
}

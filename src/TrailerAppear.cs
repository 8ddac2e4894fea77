/*
 * Activates the assigned object when any collider enters this trigger.
 */
using UnityEngine;

public class TrailerAppear : MonoBehaviour
{
    public GameObject obj;

    void OnTriggerEnter()
    {
        obj.SetActive(true);
    }
}

/*
 * Turns off the partner's distance messages at scene start and turns them back on once the
 * player's root object leaves this trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using Fungus;

public class GrandmaDistanceDialogTrigger : MonoBehaviour
{
	void Start()
	{
		FindObjectOfType<Grandma>().TriggerDistanceMessages = false;
	}

    void OnTriggerExit(Collider col)
    {
        if (col.transform.root.tag == "Player")
        {
            FindObjectOfType<Grandma>().TriggerDistanceMessages = true;
        }
    }


}

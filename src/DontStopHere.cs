/*
 * While a collider stays inside this trigger, caches the Grandma component from a root tagged
 * Partner, then keeps clearing its WaitForPlayer flag.
 */
using UnityEngine;

public class DontStopHere : MonoBehaviour
{
    Grandma grandma;

    void OnTriggerStay(Collider col)
    {
        // The clear only takes effect from the stay call after the one that cached the reference.
        if (grandma != null && grandma.WaitForPlayer)
        {
            grandma.WaitForPlayer = false;
        }

        if(grandma == null && col.transform.root.gameObject.tag == "Partner")
        {
            grandma = col.transform.root.gameObject.GetComponent<Grandma>();
        }
    }
}

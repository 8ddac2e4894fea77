/*
 * Selects this object's button while the named input is held and clicks it when the input is
 * released.
 */
using UnityEngine;
using UnityEngine.UI;


public class TriggerButton : MonoBehaviour {
	public string ButtonName = "LeftChoice";
	// Update is called once per frame
	void Update () {

		// Selection on press gives visual feedback, and the click happens only on release.
		if (Input.GetButtonDown(ButtonName)) {
			GetComponent<Button> ().Select ();
		}
		
		if (Input.GetButtonUp(ButtonName)) {
			GetComponent<Button> ().onClick.Invoke ();
		}
	}
}

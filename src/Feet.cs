/*
 * Holds footstep clips and the two foot objects; Update does nothing.
 */
using UnityEngine;

public class Feet : MonoBehaviour {

    public AudioClip[] FootstepSounds;
    public GameObject LeftFoot;
    public GameObject RightFoot;

	void Update () {
		
	}

}

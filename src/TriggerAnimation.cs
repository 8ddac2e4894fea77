/*
 * Sets the animator bool true when a collider enters this trigger and false when one leaves;
 * EnableOnStart first jumps straight to a named state on layer 0.
 */
using UnityEngine;

public class TriggerAnimation : MonoBehaviour
{
    public bool EnableOnStart = false;
    public Animator animator;
    public string BoolName = "bool";
    public string StateToActivateName = "stateName";

    void Start()
    {
        if (EnableOnStart)
        {
            animator.Play(StateToActivateName, 0);
            animator.SetBool(BoolName, true);
        }
    }

    void OnTriggerEnter()
    {
        animator.SetBool(BoolName, true);
    }

    void OnTriggerExit()
    {
        animator.SetBool(BoolName, false);
    }
}

/*
 * Fungus flowchart command that plays a named Animator state on a chosen layer from a given start
 * time, then continues the flow. The editor summary and button color describe the command in the
 * flowchart view.
 */
using UnityEngine;

namespace Fungus
{
    [CommandInfo("Animation",
                 "Play Anim State",
                 "Plays a state of an animator according to the state name")]
    [AddComponentMenu("")]
    public class PlayAnimState : Command
    {
        [Tooltip("Reference to an Animator component in a game object")]
        public AnimatorData animator;

        [Tooltip("Name of the state you want to play")]
        public StringData stateName;

        /// <summary>
        /// The default of -1 lets Animator.Play pick the first state with the matching name on any
        /// layer.
        /// </summary>
        [Tooltip("Layer to play animation on")]
        public IntegerData layer = new IntegerData(-1);

        /// <summary>
        /// Passed to Animator.Play as a normalized time, so 0 starts the state from its beginning.
        /// </summary>
        [Tooltip("Start time of animation")]
        public FloatData time = new FloatData(0f);

        public override void OnEnter()
        {
            // With no animator assigned, nothing plays, but Continue still runs so the flowchart
            // does not stall.
            if (animator.Value != null)
            {
                animator.Value.Play(stateName.Value, layer.Value, time.Value);
            }

            Continue();
        }

        public override string GetSummary()
        {
            if (animator.Value == null)
            {
                // Flags the missing reference in the editor before the command is run.
                return "Error: No animator selected";
            }

            // For example, an animator named Door and state Open give the summary "Door (Open)".
            return animator.Value.name + " (" + stateName.Value + ")";
        }

        public override Color GetButtonColor()
        {
            return new Color32(170, 204, 169, 255);
        }
    }
}

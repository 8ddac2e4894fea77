/*
 * Fungus flowchart command that writes an integer into a named Animator parameter, then continues
 * the flow. The hidden legacy fields hold values serialized under the older field names, and
 * OnEnable moves them into the current data fields once.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Fungus
{
    /// <summary>
    /// Sets an integer parameter on an Animator component to control a Unity animation.
    /// </summary>
    [CommandInfo("Animation",
                 "Set Anim Integer",
                 "Sets an integer parameter on an Animator component to control a Unity animation")]
    [ExecuteInEditMode]
    [AddComponentMenu("")]
    public class SetAnimInteger : Command
    {
        [Tooltip("Reference to an Animator component in a game object")]
        public AnimatorData _animator;

        [Tooltip("Name of the integer Animator parameter that will have its value changed")]
        public StringData _parameterName;

        [Tooltip("The integer value to set the parameter to")]
        public IntegerData value;

        /// <summary>
        /// Hidden fields that receive data stored under the old names animator and parameterName,
        /// so older scenes still load their values.
        /// </summary>
        [HideInInspector][FormerlySerializedAs("animator")]
        public Animator animatorOLD;
        [HideInInspector][FormerlySerializedAs("parameterName")]
        public string parameterNameOLD = string.Empty;

        //
        // OBSOLETE
        //
        // In Fungus 3.0 the animator variable type was changed from Animator to AnimatorData
        //

        #region Backwards compatibility

        protected virtual void OnEnable()
        {
            // Copies the legacy animator into the new field and clears the old one, so the move
            // happens once and cannot later overwrite edits.
            if (animatorOLD != null)
            {
                _animator.Value = animatorOLD;
                animatorOLD = null;
            }

            // An empty string marks the legacy name as already moved or never set, so the current
            // parameter name is left unchanged.
            if (parameterNameOLD != string.Empty)
            {
                _parameterName.Value = parameterNameOLD;
                parameterNameOLD = string.Empty;
            }
        }

        #endregion Backwards compatibility

        public override void OnEnter()
        {
            // Without an animator the parameter is not set, but the flowchart still moves on to
            // its next command.
            if (_animator.Value != null)
            {
                // SetInteger takes the parameter by name, so a name the controller lacks changes
                // no parameter.
                _animator.Value.SetInteger(_parameterName.Value, value.Value);
            }

            Continue();
        }

        public override string GetSummary()
        {
            if (_animator.Value == null)
            {
                // Shows the missing reference in the flowchart view before the command runs.
                return "Error: No animator selected";
            }

            // The summary shows the animator and parameter names, for example "Player (Speed)";
            // the integer value is not shown.
            return _animator.Value.name + " (" + _parameterName.Value + ")";
        }

        public override Color GetButtonColor()
        {
            // Same button color as the other animation commands, which groups them visually in the
            // flowchart.
            return new Color32(170, 204, 169, 255);
        }
    }
}

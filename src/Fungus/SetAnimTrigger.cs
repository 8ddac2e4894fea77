/*
 * Fungus flowchart command that fires a named trigger parameter on an Animator, then continues the
 * flow. Values saved under the older field names land in hidden fields, and OnEnable carries them
 * over into the current data fields.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace Fungus
{
    /// <summary>
    /// Sets a trigger parameter on an Animator component to control a Unity animation.
    /// </summary>
    [CommandInfo("Animation",
                 "Set Anim Trigger",
                 "Sets a trigger parameter on an Animator component to control a Unity animation")]
    [ExecuteInEditMode]
    [AddComponentMenu("")]
    public class SetAnimTrigger : Command
    {
        [Tooltip("Reference to an Animator component in a game object")]
        public AnimatorData _animator;

        [Tooltip("Name of the trigger Animator parameter that will have its value changed")]
        public StringData _parameterName;

        /// <summary>
        /// These hidden fields take data serialized under the old names animator and parameterName.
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
            // The legacy animator is copied over and then nulled, so later enables do not
            // overwrite edits made since.
            if (animatorOLD != null)
            {
                _animator.Value = animatorOLD;
                animatorOLD = null;
            }

            // An empty legacy name means there is nothing left to carry over.
            if (parameterNameOLD != string.Empty)
            {
                _parameterName.Value = parameterNameOLD;
                parameterNameOLD = string.Empty;
            }
        }

        #endregion Backwards compatibility

        public override void OnEnter()
        {
            // A missing animator skips the trigger, yet Continue still runs so execution proceeds.
            if (_animator.Value != null)
            {
                // Only the trigger named by the parameter field is set.
                _animator.Value.SetTrigger(_parameterName.Value);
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

            // For example, an animator named Gate and trigger Open give the summary "Gate (Open)".
            return _animator.Value.name + " (" + _parameterName.Value + ")";
        }

        public override Color GetButtonColor()
        {
            return new Color32(170, 204, 169, 255);
        }
    }
}

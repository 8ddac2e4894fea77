using UnityEngine;

namespace Fungus
{
    [EventHandlerInfo("", 
                      "Trigger Letter", 
                      "Start the letter when this trigger is entered.")]
	public class LetterTrigger : EventHandler 
	{
		public enum TriggerType
		{
			TriggerEnter,
			TriggerExit,
			TriggerStay
		}
		/// <summary>
		/// The type of trigger event to trigger on.
		/// </summary>
		[Tooltip("The type of trigger event to trigger on")]
		public TriggerType triggerType;
		
		
		/// <summary>
		/// Each handler runs the block only for its own trigger type, when the player's root object
		/// enters, exits or stays.
		/// </summary>
		protected virtual void OnTriggerEnter(Collider col)
		{
			if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerEnter)
			{
				Invoke("DoEvent", 0f);
			}
		}
		
		
		protected virtual void OnTriggerExit(Collider col)
		{
			if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerExit)
			{
				Invoke("DoEvent", 0f);
			}
		}
		
		
		/// <summary>
		/// This fires on every physics step while the player remains inside the zone.
		/// </summary>
		protected virtual void OnTriggerStay(Collider col)
		{
			if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerStay)
			{
				Invoke("DoEvent", 0f);
			}
		}

        protected virtual void DoEvent()
		{
			ExecuteBlock();
		}
	}
}

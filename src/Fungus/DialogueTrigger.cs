/*
 * Fungus event handler that runs its block when the player's root object enters, exits or stays in
 * this trigger. When a "Partner" object exists, it also requires that partner to be within
 * MinDistance of the player. DoEvent can hold the block back while any flowchart is executing.
 * LateUpdate polls that chart until it goes idle and then retries DoEvent. EventDone makes the
 * stay variant fire once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Fungus
{
    [EventHandlerInfo("",
                      "Trigger Dialogue",
                      "Start the conversation when this trigger is entered.")]
    public class DialogueTrigger : EventHandler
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
        /// Largest player-to-partner distance, in world units, that still lets the event fire.
        /// </summary>
        public float MinDistance = 3;
        public bool WaitForOtherFlowchartsToEnd = true;
        GameObject grandma;
        GameObject Child;
        bool WaitToEnableDialog;
        Flowchart CurrentlyActiveChart;
        Block[] currentBlocks;
        bool EventDone;
        float timer;

        private void Start()
        {
            Child = GameObject.FindGameObjectWithTag("Player");
            // Either tag lookup can return null; a missing partner switches every handler to the
            // player-only branch.
            grandma = GameObject.FindGameObjectWithTag("Partner");
        }

        protected virtual void OnTriggerEnter(Collider col)
        {
            if (grandma == null)
            {
                if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerEnter)
                {
                    Invoke("DoEvent", 0f);
                }
            }
            else if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerEnter)
            {
                // Fires only if the partner is close enough at the moment of entry; entering alone
                // does nothing and needs a new entry.
                if (Vector3.Distance(Child.transform.position, grandma.transform.position) <= MinDistance)
                {
                    Invoke("DoEvent", 0f);
                }
            }
        }


        protected virtual void OnTriggerExit(Collider col)
        {
            if (grandma == null)
            {
                if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerExit)
                {
                    Invoke("DoEvent", 0f);
                }
            }
            else if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerExit)
            {
                if (Vector3.Distance(Child.transform.position, grandma.transform.position) <= MinDistance)
                {
                    Invoke("DoEvent", 0f);
                }
            }
        }


        protected virtual void OnTriggerStay(Collider col)
        {
            if (grandma == null)
            {
                if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerStay && !EventDone)
                {
                    EventDone = true;
                    Invoke("DoEvent", 0f);
                }
            }
            else if (col.transform.root.tag == "Player" && triggerType == TriggerType.TriggerStay && !EventDone)
            {
                // With a partner present, the player must stay for more than one second of
                // accumulated time before distance is checked.
                timer += Time.deltaTime;
                if (timer > 1)
                {
                    if (Vector3.Distance(Child.transform.position, grandma.transform.position) <= MinDistance)
                    {
                        EventDone = true;
                        Invoke("DoEvent", 0f);
                    }
                    else
                    {
                        // If the partner is too far, the timer restarts, so another full second
                        // must pass before the next distance check.
                        timer = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Demo function to show how to use an SendMessage to trigger a block.
        /// </summary>
        /// <param name="message">Message.</param>
        public void OnSendFungusMessage(string message)
        {
            // Only this exact message string runs the block, and it skips the distance and waiting
            // checks.
            if (message == "TriggerImportantEvent")
            {
                ExecuteBlock();
            }
        }

        private void LateUpdate()
        {
            if (WaitToEnableDialog)
            {
                // Re-runs DoEvent once the chart is idle, which scans all charts again and may
                // start waiting on a different one.
                if (!CurrentlyActiveChart.HasExecutingBlocks(currentBlocks))
                {
                    Invoke("DoEvent", 0f);
                    WaitToEnableDialog = false;
                }
            }
        }

        protected virtual void DoEvent()
        {

            if (WaitForOtherFlowchartsToEnd)
            {
                Flowchart[] foundCharts = FindObjectsOfType<Flowchart>();

                foreach (Flowchart chart in foundCharts)
                {
                    // If several charts are busy, the last one found is the one waited on, using
                    // its current blocks.
                    if (chart.HasExecutingBlocks(chart.GetCurrentBlocks()))
                    {
                        WaitToEnableDialog = true;
                        CurrentlyActiveChart = chart;
                        currentBlocks = null;
                        currentBlocks = chart.GetCurrentBlocks();
                    }
                }
            }

            if (!WaitToEnableDialog)
            {
                ExecuteBlock();
            }
            // Set even when waiting, so the stay variant cannot queue the event a second time.
            EventDone = true;
        }
    }
}

// A replacement for Fungus: flowcharts, blocks, commands and event handlers, all components on the flowchart's GameObject.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Fungus
{
    public class Flowchart : MonoBehaviour
    {
        public Block selectedBlock;

        public Block[] GetCurrentBlocks()
        {
            return GetComponents<Block>();
        }

        public bool HasExecutingBlocks(Block[] blocks)
        {
            foreach (Block block in blocks)
            {
                if (block != null && block.GetFlowchart() == this && block.IsExecuting())
                {
                    return true;
                }
            }
            return false;
        }

        // Starts the block unless it is already running.
        public bool ExecuteBlock(Block block)
        {
            // A null or already running block is refused silently with false here; Fungus logs an
            // error or warning before returning false.
            if (block == null || block.IsExecuting())
            {
                return false;
            }
            selectedBlock = block;
            block.StartExecution();
            return true;
        }

        // Every handler here with an OnSendFungusMessage(string) method hears the message.
        public void SendFungusMessage(string message)
        {
            foreach (EventHandler handler in GetComponents<EventHandler>())
            {
                MethodInfo method = handler.GetType().GetMethod("OnSendFungusMessage",
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
                if (method != null)
                {
                    method.Invoke(handler, new object[] { message });
                }
            }
        }

        public void SetIntegerVariable(string key, int value)
        {
            foreach (IntegerVariable variable in GetComponents<IntegerVariable>())
            {
                if (variable.key == key)
                {
                    variable.value = value;
                }
            }
        }
    }

    // Runs its commands in order; a command holds the block until it calls Continue().
    public class Block : MonoBehaviour
    {
        public string BlockName = "New Block";
        public List<Command> CommandList = new List<Command>();
        bool executing, running;
        int index;

        public Flowchart GetFlowchart()
        {
            return GetComponent<Flowchart>();
        }

        public bool IsExecuting()
        {
            return executing;
        }

        public Command ActiveCommand
        {
            get { return executing && index < CommandList.Count ? CommandList[index] : null; }
        }

        public void StartExecution()
        {
            executing = true;
            index = -1;
            Next();
        }

        public void Stop()
        {
            // Only clears the flag: Next stops and ActiveCommand turns null, so a late Continue
            // from the old command does nothing; Fungus also calls the active command's
            // OnStopExecuting.
            executing = false;
        }

        internal void Continue(Command command)
        {
            if (command == ActiveCommand)
            {
                Next();
            }
        }

        // A Continue() inside OnEnter only flags the loop below, so long chains do not recurse.
        void Next()
        {
            if (running)
            {
                index++;
                return;
            }
            running = true;
            index++;
            while (executing && index < CommandList.Count)
            {
                int current = index;
                Command command = CommandList[index];
                command.ParentBlock = this;
                command.OnEnter();
                if (index == current)
                {
                    break;
                }
            }
            if (index >= CommandList.Count)
            {
                executing = false;
            }
            running = false;
        }
    }

    public class Command : MonoBehaviour
    {
        public Block ParentBlock;

        // A command that does nothing passes straight on.
        public virtual void OnEnter()
        {
            Continue();
        }

        public virtual void Continue()
        {
            if (ParentBlock != null)
            {
                ParentBlock.Continue(this);
            }
        }

        public virtual string GetSummary()
        {
            return "";
        }

        public virtual Color GetButtonColor()
        {
            return Color.white;
        }

        public Flowchart GetFlowchart()
        {
            return GetComponent<Flowchart>();
        }
    }

    public class EventHandler : MonoBehaviour
    {
        public Block ParentBlock;

        public virtual bool ExecuteBlock()
        {
            // A parent block with no Flowchart beside it throws here; Fungus returns false when
            // the flowchart is missing or not active and enabled.
            return ParentBlock != null && ParentBlock.GetFlowchart().ExecuteBlock(ParentBlock);
        }
    }

    [EventHandlerInfo("Flow", "Message Received", "The block executes when the named message is sent.")]
    public class MessageReceived : EventHandler
    {
        public string message = "";

        void OnSendFungusMessage(string sent)
        {
            if (sent == message)
            {
                ExecuteBlock();
            }
        }
    }
}

// A replacement for Fungus: the editor attributes, flowchart variables and the value holders of commands.
using System;
using UnityEngine;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandInfoAttribute : Attribute
    {
        public string Category { get; }
        public string CommandName { get; }
        public string HelpText { get; }
        public int Priority { get; }

        public CommandInfoAttribute(string category, string commandName, string helpText, int priority = 0)
        {
            Category = category;
            CommandName = commandName;
            HelpText = helpText;
            Priority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EventHandlerInfoAttribute : Attribute
    {
        public string Category { get; }
        public string EventHandlerName { get; }
        public string HelpText { get; }

        public EventHandlerInfoAttribute(string category, string eventHandlerName, string helpText)
        {
            Category = category;
            EventHandlerName = eventHandlerName;
            HelpText = helpText;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class VariablePropertyAttribute : Attribute
    {
        public Type[] VariableTypes { get; }

        public VariablePropertyAttribute(params Type[] variableTypes)
        {
            VariableTypes = variableTypes;
        }
    }

    // Variables are components on the flowchart's GameObject, found by key.
    public abstract class Variable : MonoBehaviour
    {
        public string key = "";
    }

    public abstract class VariableBase<T> : Variable
    {
        public T value;
    }

    public class BooleanVariable : VariableBase<bool> { }

    public class IntegerVariable : VariableBase<int> { }

    public class FloatVariable : VariableBase<float> { }

    public class StringVariable : VariableBase<string> { }

    public struct AnimatorData
    {
        public Animator Value;
    }

    public struct StringData
    {
        public string Value;
    }

    /// <summary>
    /// Holds only a literal; Fungus's IntegerData can also reference an IntegerVariable and then
    /// reads that variable's value.
    /// </summary>
    public struct IntegerData
    {
        public int Value;

        public IntegerData(int v)
        {
            Value = v;
        }
    }

    /// <summary>
    /// Likewise a literal only, with no FloatVariable reference as in Fungus.
    /// </summary>
    public struct FloatData
    {
        public float Value;

        public FloatData(float v)
        {
            Value = v;
        }
    }
}

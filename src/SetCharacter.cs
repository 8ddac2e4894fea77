using UnityEngine;
using Fungus;

[CommandInfo("Custom",
             "Change Character",
             "change the character above which the text should float.")]
public class SetCharacter : Command
{
    public enum WhichCharacter
    {
        Grandma,
        Child
    }

    public WhichCharacter Character;

    public override void OnEnter()
    {
        // SetCharacter index 1 targets the child and 0 targets the grandma.
        if (Character == WhichCharacter.Child)
        {
            SayDialog.GetSayDialog().GetComponent<UI_FollowTarget>().SetCharacter(1);
        }
        else
        {
            SayDialog.GetSayDialog().GetComponent<UI_FollowTarget>().SetCharacter(0);
        }

        Continue();
    }
}

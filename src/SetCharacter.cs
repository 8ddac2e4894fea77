/*
 * Fungus command that tells the say dialog's bubble aligner which character to float above and
 * then re-aligns it.
 */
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
        // Child true targets the child and false targets the grandma.
        if (Character == WhichCharacter.Child)
        {
            SayDialog.GetSayDialog().GetComponent<AlignTextBubbles>().Child = true;
        }
        else
        {
            SayDialog.GetSayDialog().GetComponent<AlignTextBubbles>().Child = false;
        }
        // Runs after the flag is set so the re-alignment uses the chosen character.
        SayDialog.GetSayDialog().GetComponent<AlignTextBubbles>().SetCharacter();

        Continue();
    }
}

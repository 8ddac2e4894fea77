/*
 * Xunit tests of foraging and dialogue in scene 1. They cover the mushroom counts kept on
 * FoundItems, shown in UI Text and stored in PlayerPrefs, and the analysis that converts unknown
 * finds and grants the MUSHROOM_GET achievement. They also cover the conversation and letter
 * flowcharts with their triggers. The helpers look objects up through Play.Get on each use, check
 * blocks with Runs and achievements with Held, and Place moves both characters at once. Each test
 * begins with Play.Scene(1), and many then set PlayerPrefs, positions or component fields directly
 * before driving input, so a case is reached in a few steps.
 */
using System;
using System.IO;
using System.Linq;
using Fungus;
using Steamworks;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class DialogueTests
{
    /// <summary>
    /// Each use calls Play.Get again instead of caching a reference, including after a load step.
    /// </summary>
    static PlayerMovement Child => Play.Get<PlayerMovement>();
    static Grandma Oma => Play.Get<Grandma>();
    static FoundItems Items => Play.Get<FoundItems>();

    static string Shown(string name) => Play.Get<UnityEngine.UI.Text>(name).text;

    /// <summary>
    /// Single throws when the chart has no block of that name or more than one, so a renamed block
    /// fails the test instead of reading as idle.
    /// </summary>
    static bool Runs(string chart, string block) =>
        Play.Get<Flowchart>(chart).GetCurrentBlocks().Single(b => b.BlockName == block).IsExecuting();

    static void Place(Vector3 child, Vector3 oma)
    {
        Child.transform.position = child;
        Oma.transform.position = oma;
    }

    /// <summary>
    /// True only when the query succeeds and the achievement is set; a failed call counts as not
    /// held.
    /// </summary>
    static bool Held(string name) => SteamUserStats.GetAchievement(name, out var held) && held;

    /// <summary>
    /// Checks the Search flag right after E, then waits 70 steps so the roughly one-second search
    /// has finished before the caller asserts.
    /// </summary>
    static void Forage()
    {
        Play.Input("E 1");
        Assert.True(Child.GetComponent<Animator>().GetBool("Search"));
        Play.Input("wait 70");
    }

    [Fact]
    public void ForagingAddsAMushroomAndRemovesTheSpot()
    {
        Play.Scene(1);
        Play.Input("W 120");
        Play.Get<Flowchart>("DialogueZone").SendFungusMessage("TriggerImportantEvent");
        // While the conversation runs, E does not forage: the count text stays empty and the
        // bolete spot is still there.
        Play.Input("E 1", "wait 70");
        Assert.Equal("", Shown("UnknownCount"));
        Assert.NotNull(GameObject.Find("BoleteSpot"));
        // The search holds the child for its second while the DialogueZone's chart is idle.
        var at = Child.transform.position;
        // The second E forages. For the first 30 steps the child is busy and W moves it less than
        // 0.01.
        Play.Input("E 1", "W 30");
        Assert.True(Child.IsBusy && Vector3.Distance(at, Child.transform.position) < 0.01f);
        Play.Input("wait 40");
        Assert.False(Child.GetComponent<Animator>().GetBool("Found"));
        // The find counts as unknown, not as a bolete: Unknown and the stored UnknownCount become
        // 1, the text shows 1 and the spot is removed. A second find at (3, 0, 10) raises all of
        // them to 2.
        Assert.Equal((0, 1, "1", 1), (Items.Boletes, Items.Unknown, Shown("UnknownCount"), PlayerPrefs.GetInt("UnknownCount")));
        Assert.Null(GameObject.Find("BoleteSpot"));
        Child.transform.position = new Vector3(3, 0, 10);
        Play.Input("E 1", "wait 70");
        Assert.Equal(("2", 2), (Shown("UnknownCount"), PlayerPrefs.GetInt("UnknownCount")));
        Assert.Null(GameObject.Find("UnknownSpot"));
    }

    [Fact]
    public void CountsLoadInTheNextSceneAndABoleteCountsAsOne()
    {
        Play.Scene(1);
        PlayerPrefs.SetInt("BoleteCount", 1);
        // A stored UnknownCount of -1 must load as 0 alongside the stored bolete, and
        // FirstMushroom must stay false.
        PlayerPrefs.SetInt("UnknownCount", -1);
        Play.Input("load 1");
        Assert.Equal((1, 0, false), (Items.Boletes, Items.Unknown, Items.FirstMushroom));
        Play.Input("W 120");
        // With a bolete already counted, the next find raises Boletes, its text and its preference
        // from 1 to 2. The FoundMushroomChart's Boletes variable later reads 2 as well.
        Forage();
        Assert.Equal((2, "2", 2), (Items.Boletes, Shown("BoleteCount"), PlayerPrefs.GetInt("BoleteCount")));
        Play.Input("W 120", "W 120", "W 120", "W 60");
        Assert.Equal(2, Play.Get<Flowchart>("FoundMushroomChart").GetComponents<IntegerVariable>().Single(v => v.key == "Boletes").value);
    }

    [Fact]
    public void FirstAnalysisConvertsTheUnknownAndGetsTheAchievement()
    {
        Play.Scene(1);
        Play.Input("W 120");
        Forage();
        Assert.True(Items.FirstMushroom);
        // Walking on after the first find grants MUSHROOM_GET, sets the unknown count to 0
        // everywhere, sets MoveAnyway on the grandmother and frees both characters. The bolete
        // count reaches 1 only 110 steps later, with OldBoletes at 1.
        Play.Input("W 120", "W 120", "W 120", "W 60");
        Assert.True(Held("MUSHROOM_GET"));
        Assert.Equal((0, false, "0", 0, "0"), (Items.Unknown, Items.FirstMushroom, Shown("UnknownCount"), PlayerPrefs.GetInt("UnknownCount"), Shown("BoleteCount")));
        Assert.True(Oma.MoveAnyway);
        Assert.False(Child.IsBusy || Oma.isBusy);
        Play.Input("wait 110");
        Assert.Equal((1, "1", 1, 1), (Items.Boletes, Shown("BoleteCount"), PlayerPrefs.GetInt("BoleteCount"), Play.Get<AnalyzeMushrooms>().OldBoletes));
    }

    [Fact]
    public void AnalysisWaitsForARunningConversation()
    {
        Play.Scene(1);
        Play.Input("W 120");
        Forage();
        Play.Input("load 1");
        // After the reload the unknown find is still held while FirstMushroom is false. Setting
        // the stored count to 0 afterwards does not change Items.Unknown.
        Assert.Equal((1, false), (Items.Unknown, Items.FirstMushroom));
        PlayerPrefs.SetInt("UnknownCount", 0);
        Play.Get<Flowchart>("DialogueZone").SendFungusMessage("TriggerImportantEvent");
        Place(new Vector3(0, 0, 14), new Vector3(1, 0, 14));
        Play.Input("wait 5");
        Assert.True(Runs("DialogueZone", "Conversation"));
        // While the conversation runs, the unknown find is not yet converted.
        Assert.Equal(1, Items.Unknown);
        Play.Input("E 1", "wait 1");
        // Ending the conversation with E converts it one step later, without the achievement,
        // since FirstMushroom is false. The bolete text follows 110 steps after that.
        Assert.Equal((0, "0", 0, false), (Items.Unknown, Shown("UnknownCount"), PlayerPrefs.GetInt("UnknownCount"), Held("MUSHROOM_GET")));
        Play.Input("wait 110");
        Assert.Equal("1", Shown("BoleteCount"));
    }

    [Fact]
    public void ConversationRunsWithThePairCloseAndWaitsForThePhone()
    {
        Play.Scene(1);
        // Walking far ahead reaches the pair's conversation. Sixty steps in, the phone plays while
        // the conversation still runs and MoveAnyway is off.
        Play.Input("W 800");
        Assert.True(Runs("DialogueZone", "Conversation"));
        Assert.True(Child.IsBusy && Oma.isBusy);
        Play.Input("wait 60");
        var phone = Play.Get<AudioSource>("Phone");
        Assert.True(Runs("DialogueZone", "Conversation") && phone.isPlaying);
        Assert.False(Oma.MoveAnyway);
        // Placing the grandmother 4 units to the child's right turns the child to face +x on the
        // next step.
        Oma.transform.position = Child.transform.position + new Vector3(4, 0, 0);
        Play.Input("wait 1");
        Assert.True(Vector3.Distance(Child.transform.forward, Vector3.right) < 0.01f);
        // E ends the conversation, stops the phone, frees both characters and turns on WalkAndTalk
        // for both. Busy flags set by hand afterwards stay set across a step.
        Play.Input("E 1");
        Assert.False(Runs("DialogueZone", "Conversation") || phone.isPlaying || Child.IsBusy || Oma.isBusy);
        Assert.True(Child.WalkAndTalk && Oma.WalkAndTalk);
        Play.Input("wait 1");
        Child.IsBusy = Oma.isBusy = true;
        Play.Input("wait 1");
        Assert.True(Child.IsBusy && Oma.isBusy);
        // A second conversation with the pair apart freezes them again.
        Child.IsBusy = Oma.isBusy = false;
        Place(new Vector3(0, 0, 10), new Vector3(1, 0, 10));
        Play.Input("wait 2");
        // After the pair moves on to z = 20, the conversation holds them again. With her 4 units
        // to the left, the child turns to -x, and E then releases them.
        Place(new Vector3(0, 0, 20), new Vector3(1, 0, 20));
        Play.Input("wait 60");
        Oma.transform.position = Child.transform.position + new Vector3(-4, 0, 0);
        Play.Input("wait 1");
        Assert.True(Child.IsBusy && Oma.isBusy && Vector3.Distance(Child.transform.forward, -Vector3.right) < 0.01f);
        Play.Input("E 1", "wait 1");
        Assert.False(Runs("DialogueZone", "Conversation") || Child.IsBusy || Oma.isBusy);
    }

    [Fact]
    public void DialogueNeedsThePairCloseAndWaitsForOtherCharts()
    {
        Play.Scene(1);
        // Five units apart at z = 20, the conversation does not start.
        Place(new Vector3(0, 0, 20), new Vector3(0, 0, 25));
        Play.Input("wait 2");
        Assert.False(Runs("DialogueZone", "Conversation"));
        // Standing at the letter spot starts Read. Moving the pair close together at z = 20 while
        // Read runs does not start the conversation.
        Place(new Vector3(-4, 0, 6), new Vector3(-3, 0, 6));
        Play.Input("wait 2");
        Place(new Vector3(0, 0, 20), new Vector3(1, 0, 20));
        Play.Input("wait 2");
        Assert.True(Runs("LetterZone", "Read"));
        Assert.False(Runs("DialogueZone", "Conversation"));
        // Closing the letter with E lets the waiting conversation start, with the grandmother's
        // agent sent to the child. The next E returns the agent to her current waypoint.
        Play.Input("E 1", "wait 1");
        Assert.False(Runs("LetterZone", "Read"));
        Assert.True(Runs("DialogueZone", "Conversation") && Oma.MoveAnyway);
        var agent = Oma.GetComponent<NavMeshAgent>();
        Assert.Equal(Child.transform.position, agent.destination);
        Play.Input("E 1");
        Assert.Equal(Oma.Waypoints[Oma.CurrWaypoint].position, agent.destination);
    }

    [Fact]
    public void StayTriggerRunsAfterASecond()
    {
        Play.Scene(1);
        Play.Get<DialogueTrigger>().triggerType = DialogueTrigger.TriggerType.TriggerStay;
        Place(new Vector3(0, 0, 20), new Vector3(1, 0, 20));
        // The block is not running after 55 steps but is running after 65, so the stay trigger
        // fires around the 60-step, one-second mark.
        Play.Input("wait 55");
        Assert.False(Runs("DialogueZone", "Conversation"));
        Play.Input("wait 10");
        Assert.True(Runs("DialogueZone", "Conversation"));
    }

    [Fact]
    public void LetterOpensOnItsTriggerTypeGoesToReadAndIsDeletedWhenThePairSplits()
    {
        Play.Scene(1);
        Place(new Vector3(-4, 0, 6), new Vector3(-3, 0, 6));
        Play.Input("wait 2");
        var anim = Play.Get<Animator>("LetterZone");
        // Entering starts Read directly instead of Open, and the letter animator has played Open
        // with Page 1 and the Read flag set.
        Assert.True(Runs("LetterZone", "Read") && !Runs("LetterZone", "Open"));
        Assert.Equal(("Open", 1, true), (anim.PlayedState, anim.GetInteger("Page"), anim.GetBool("Read")));
        Play.Input("E 1", "wait 5");
        Assert.False(Runs("LetterZone", "Read"));
        Play.Get<LetterTrigger>().triggerType = LetterTrigger.TriggerType.TriggerExit;
        Child.transform.position = new Vector3(-4, 0, 3);
        Play.Input("wait 2");
        // Leaving again while Read runs starts Open once more, which leaves Read running.
        Child.transform.position = new Vector3(-4, 0, 6);
        Play.Input("wait 2");
        Child.transform.position = new Vector3(-4, 0, 3);
        Play.Input("wait 2");
        var read = Play.Get<Flowchart>("LetterZone").GetCurrentBlocks().Single(b => b.BlockName == "Read");
        // Read is still executing although the chart's selected block is a different one.
        Assert.True(read.IsExecuting() && Play.Get<Flowchart>("LetterZone").selectedBlock != read);
        // Moving the grandmother away splits the pair: Read stops and the LetterZone object is
        // gone.
        Oma.transform.position = new Vector3(5, 0, 3);
        Play.Input("wait 2");
        Assert.False(read.IsExecuting());
        Assert.Null(GameObject.Find("LetterZone"));
    }

    [Fact]
    public void AnimCommandsTakeOldFieldsAndSummarise()
    {
        Play.Scene(1);
        var anim = Play.Get<Animator>("Grandma");
        var i = Play.Get<SetAnimInteger>();
        var t = Play.Get<SetAnimTrigger>();
        // Disabling and enabling the commands empties the OLD fields, and the summaries then name
        // the Grandma animator and the Old parameter.
        i.animatorOLD = t.animatorOLD = anim;
        i.parameterNameOLD = t.parameterNameOLD = "Old";
        i.enabled = t.enabled = false;
        i.enabled = t.enabled = true;
        Assert.Equal((null, "", "Grandma (Old)"), (i.animatorOLD, i.parameterNameOLD, i.GetSummary()));
        Assert.Equal((null, "", "Grandma (Old)"), (t.animatorOLD, t.parameterNameOLD, t.GetSummary()));
        var p = Play.Get<PlayAnimState>();
        // PlayAnimState's summary names the animator's object and the state, and reports an error
        // once its animator is cleared.
        Assert.Equal("LetterZone (Open)", p.GetSummary());
        p.animator.Value = null;
        Assert.Equal("Error: No animator selected", p.GetSummary());
        // All three commands share the same button colour, (170, 204, 169, 255).
        Assert.True(p.GetButtonColor() == new Color32(170, 204, 169, 255) && i.GetButtonColor() == t.GetButtonColor() && t.GetButtonColor() == p.GetButtonColor());
    }

    [Fact]
    public void LoadMushroomCountFillsEachVariableType()
    {
        Play.Scene(1);
        var chart = Play.Get<Flowchart>("FoundMushroomChart");
        var load = Play.Get<LoadMushroomCount>();
        PlayerPrefs.SetInt("BoleteCount", 1);
        PlayerPrefs.SetFloat("F", 2.5f);
        PlayerPrefs.SetString("S", "x");
        var b = chart.gameObject.AddComponent<BooleanVariable>();
        var f = chart.gameObject.AddComponent<FloatVariable>();
        var s = chart.gameObject.AddComponent<StringVariable>();
        // Each pass points the command at one variable and key and runs it through the chart's "No
        // unknowns" message. A stored int of 1 becomes true for the boolean, and the final pass,
        // with an empty key, must leave the string at "x".
        foreach (var (v, key) in new (Variable, string)[] { (b, "BoleteCount"), (f, "F"), (s, "S"), (s, "") })
        {
            load.variable = v;
            load.key = key;
            chart.SendFungusMessage("No unknowns");
        }
        Assert.Equal((true, 2.5f, "x"), (b.value, f.value, s.value));
    }

    [Fact]
    public void ClosenessAchievementOnlyWhenSheStayedAndNotSetTwice()
    {
        Play.Scene(1);
        var steam = Play.Get<LieveOmaSteamThings>();
        // Leaving the grandmother before finishing withholds CLOSE_TO_GRANDMA, while a fresh scene
        // finished without leaving her grants it.
        steam.LeftGrandma();
        steam.GameFinished();
        Assert.False(Held("CLOSE_TO_GRANDMA"));
        Play.Scene(1);
        Play.Get<LieveOmaSteamThings>().GameFinished();
        Assert.True(Held("CLOSE_TO_GRANDMA"));
        Play.Input("load 1");
        // Debug output in these stubs goes to Console.Error, so swapping it for a StringWriter
        // captures what the repeated GameFinished writes, which must include "Already got".
        var err = Console.Error;
        var log = new StringWriter();
        Console.SetError(log);
        UnityEngine.Object.FindObjectsOfType<LieveOmaSteamThings>().Last().GameFinished();
        Console.SetError(err);
        Assert.Contains("Already got", log.ToString());
    }
}

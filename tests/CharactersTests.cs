/*
 * Xunit tests that load scene 1 through Play, feed it scripted input steps and check how the child
 * (PlayerMovement), the grandmother (Grandma), the camera rig, the lens correction and the speech
 * bubbles respond. Each step pairs inputs with a count, and the stay-trigger test in DialogueTests
 * treats 60 as one second. Small helpers turn component state into numbers: Pace reads the
 * Animator's movement speed, Yaw gives the heading in degrees, and Along and Near compare
 * directions and positions. Each test begins with Play.Scene(1). Several tests set fields such as
 * IsAdult, WalkAndTalk or IsBusy directly to reach a case without playing up to it.
 */
using System;
using System.Linq;
using Fungus;
using InControl;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class CharactersTests
{
    /// <summary>
    /// The walking tests compare this against fixed levels: 0.5 for walking, 0.95 for a child's run
    /// and 0.675 for an adult's run.
    /// </summary>
    static float Pace(Component c) => c.GetComponent<Animator>().GetFloat("MovementSpeed");

    /// <summary>
    /// Heading in degrees about the vertical axis, taken from the x and z of forward: forward (0,
    /// 0, 1) gives 0 and (1, 0, 0) gives 90.
    /// </summary>
    static float Yaw(Component c) => (float)(Math.Atan2(c.transform.forward.x, c.transform.forward.z) * 180 / Math.PI);

    /// <summary>
    /// True when the directions are within about 2.6 degrees of each other, since acos(0.999) is
    /// about 0.045 radians; the vectors' lengths do not matter.
    /// </summary>
    static bool Along(Vector3 a, Vector3 b) => Vector3.Dot(a.normalized, b.normalized) > 0.999f;

    /// <summary>
    /// Inclusive: a distance of exactly d counts as near.
    /// </summary>
    static bool Near(Vector3 a, Vector3 b, float d) => Vector3.Distance(a, b) <= d;

    // The conversation's block starts as its "TriggerImportantEvent" message starts it.
    static void Talk() => Play.Get<Flowchart>("DialogueZone").SendFungusMessage("TriggerImportantEvent");

    [Fact]
    public void WalkingByKeysAndGamepad()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        Play.Input("W 60");
        // Sixty steps of W move the child between 1.2 and 1.6 units along z at the walking pace.
        Assert.InRange(p.transform.position.z, 1.2f, 1.6f);
        Assert.Equal(0.5f, Pace(p), 0.01f);
        Play.Input("W+LeftShift 60");
        Assert.Equal(0.95f, Pace(p), 0.01f);
        // After the mouse turns the camera, W walks along the camera's flattened forward. A dot
        // below 0.7 means that heading has turned more than about 46 degrees away from world
        // forward.
        Play.Input("mousex 1 60", "wait 60", "W 60");
        var ahead = Vector3.Scale(Camera.main.transform.forward, new Vector3(1, 0, 1));
        Assert.True(Vector3.Dot(ahead.normalized, Vector3.forward) < 0.7f && Along(ahead, p.transform.forward));
        // The gamepad control is set and cleared by hand around the wait, so the stick is held for
        // exactly those steps, and the child ends up facing the camera's right.
        InputManager.Gamepad.SetControl(InputControlType.LeftStickRight, 1);
        Play.Input("wait 60");
        InputManager.Gamepad.SetControl(InputControlType.LeftStickRight, 0);
        Assert.True(Along(Camera.main.transform.right, p.transform.forward));
        p.IsAdult = true;
        Play.Input("W+LeftShift 60");
        // An adult runs slower than a child: 0.675 against 0.95.
        Assert.Equal(0.675f, Pace(p), 0.01f);
        Play.Input("wait 60");
        Talk();
        var at = p.transform.position;
        Play.Input("W 60");
        // Once the conversation has started, W neither moves the child nor raises the pace, and
        // IsBusy reads true.
        Assert.True(p.IsBusy && Near(at, p.transform.position, 0.01f) && Pace(p) < 0.01f);
    }

    [Fact]
    public void RunningOffAndWalkAndTalkPaceByDistance()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        // With the child placed at z = -12, running away with S leaves CanRun false and a pace of
        // 0.6, while running back with W restores the full 0.95.
        p.transform.position = new Vector3(0, 0, -12);
        Play.Input("S+LeftShift 60");
        Assert.False(p.CanRun);
        Assert.Equal(0.6f, Pace(p), 0.01f);
        Play.Input("W+LeftShift 60");
        Assert.Equal(0.95f, Pace(p), 0.01f);
        // As an adult, the backward run keeps the adult pace of 0.675. With WalkAndTalk on,
        // walking forward gives 0.5 and walking back gives 0.165.
        p.IsAdult = true;
        Play.Input("S+LeftShift 60");
        Assert.Equal(0.675f, Pace(p), 0.01f);
        p.WalkAndTalk = true;
        Play.Input("W 60");
        Assert.Equal(0.5f, Pace(p), 0.01f);
        Play.Input("S 60");
        Assert.Equal(0.165f, Pace(p), 0.01f);
    }

    [Fact]
    public void PointAndClickWalksToTheMarkerAndRuns()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        var m = p.ClickToMoveCircle;
        // The Escape pair brackets the setting change. The click at (960, 700) is centred on the
        // 1920-wide screen and must put the marker on the ground more than 5 units ahead, as the
        // agent's destination.
        Play.Input("Escape 1", "set PointAndClick on", "Escape 1", "mouse 960 700", "mouse0 30");
        Assert.True(p.clickToMove && m.activeSelf && p.IsMoving);
        Assert.Equal(m.transform.position, p.GetComponent<NavMeshAgent>().destination);
        Assert.True(Math.Abs(m.transform.position.y) < 0.01f && m.transform.position.z > 5);
        // After 240 steps the child stands within 0.3 of the marker, the marker is hidden and
        // IsMoving is false.
        Play.Input("wait 240");
        Assert.False(m.activeSelf || p.IsMoving);
        Assert.True(Near(p.transform.position, m.transform.position, 0.3f) && Pace(p) < 0.01f);
        // Holding the button instead of tapping it is expected to give a running pace above 0.9.
        Play.Input("mouse0 240");
        Assert.True(Pace(p) > 0.9f);
    }

    [Fact]
    public void WalkAndTalkClickSlowsWhenWalkingAway()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        p.WalkAndTalk = true;
        // With WalkAndTalk on, a click at the far left edge sets a walk away, which is expected at
        // the slow 0.165 pace. A click ahead afterwards gives 0.5.
        Play.Input("Escape 1", "set PointAndClick on", "Escape 1", "wait 300", "mouse 0 100", "mouse0 20", "wait 90");
        Assert.Equal(0.165f, Pace(p), 0.01f);
        Play.Input("mouse 960 700", "mouse0 20", "wait 30");
        Assert.Equal(0.5f, Pace(p), 0.01f);
    }

    [Fact]
    public void GrandmotherWalksHerWaypointsWaitsAndEnds()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        var g = Play.Get<Grandma>();
        Talk();
        Play.Input("wait 120");
        // After the conversation starts she stays beside the child (within 0.6) without
        // MoveAnyway, yet her agent already holds the first waypoint.
        Assert.True(!g.MoveAnyway && Near(g.transform.position, p.transform.position, 0.6f));
        Assert.Equal(g.Waypoints[0].position, g.GetComponent<NavMeshAgent>().destination);
        // E followed by a 360-step wait brings her to waypoint 0, where CurrWaypoint has moved on
        // to 1 and she waits for the player.
        Play.Input("E 1", "wait 360");
        Assert.True(g.CurrWaypoint == 1 && g.WaitForPlayer && Near(g.transform.position, g.Waypoints[0].position, 0.5f));
        // Teleporting the child far ahead lets her carry on. At waypoint 3 she stays still over 30
        // more steps with zero pace, facing positive x.
        p.transform.position = new Vector3(3, 0, 34);
        Play.Input("wait 1100");
        var at = g.transform.position;
        Play.Input("wait 30");
        Assert.True(g.CurrWaypoint == 3 && Near(at, g.Waypoints[3].position, 0.5f) && Pace(g) == 0);
        Assert.Equal(at, g.transform.position);
        Assert.True(g.transform.forward.x > 0.3f);
    }

    [Fact]
    public void GrandmotherRemarksOnTheDistance()
    {
        Play.Scene(1);
        var g = Play.Get<Grandma>();
        var far = Play.Get<Flowchart>("TooFarFlowchart");
        // The name of the block TooFarFlowchart has selected, or null while none is selected.
        Func<string> said = () => far.selectedBlock?.BlockName;
        Assert.False(g.TriggerDistanceMessages);
        // No remark comes before the child moves: TriggerDistanceMessages is still false and
        // nothing is selected after 760 steps.
        Play.Input("wait 760");
        Assert.Null(said());
        Play.Input("W 200");
        Assert.True(g.TriggerDistanceMessages);
        Assert.Equal("HeyYoureBack", said());
        // Walking back and waiting, reading the letter and walking ahead, and a search followed by
        // a short walk back all keep the remark at HeyYoureBack. Only the second S 40 switches it
        // to DontGoTooFarOkay, which then stays when walking forward again.
        Play.Input("S 80", "wait 900");
        Assert.Equal("HeyYoureBack", said());
        var letter = Play.Get<Flowchart>("LetterZone");
        letter.ExecuteBlock(letter.GetCurrentBlocks().First(b => b.BlockName == "Read"));
        Play.Input("W 80");
        Assert.Equal("HeyYoureBack", said());
        Play.Input("E 1", "wait 70", "S 40");
        Assert.Equal("HeyYoureBack", said());
        Play.Input("S 40");
        Assert.Equal("DontGoTooFarOkay", said());
        Play.Input("W 80");
        Assert.Equal("DontGoTooFarOkay", said());
    }

    [Fact]
    public void DontStopHereReleasesHerWait()
    {
        Play.Scene(1);
        var g = Play.Get<Grandma>();
        // Walking ahead leaves her waiting beyond z = 15. Walking again for 40 steps must move her
        // more than 0.5 further along z.
        Play.Input("wait 300", "W 360", "W 150", "wait 180");
        var at = g.transform.position.z;
        Assert.True(g.WaitForPlayer && at > 15);
        Play.Input("W 40", "wait 60");
        Assert.True(g.transform.position.z > at + 0.5f);
    }

    [Fact]
    public void CameraFollowsThePairOrTheChildAndSetsTheCursor()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        var g = Play.Get<Grandma>();
        var rig = Play.Get<CameraDirector>().transform;
        Play.Input("wait 300");
        // With the pair together, the rig sits at their midpoint within 0.05 and the cursor is
        // locked.
        Assert.True(Near(rig.position, (p.transform.position + g.transform.position) / 2, 0.05f));
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Play.Input("S+LeftShift 240", "wait 60");
        Assert.False(p.CanRun);
        // Once running is no longer allowed, the rig follows only the child, one unit ahead along
        // the child's forward.
        Assert.True(Near(rig.position, p.transform.position + p.transform.forward, 0.05f));
        // Escape switches the cursor to Confined and back to Locked.
        Play.Input("Escape 1");
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
        Play.Input("Escape 1");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // A stored PointAndClick preference is read when the scene loads again, which leaves the
        // cursor Confined.
        PlayerPrefs.SetInt("PointAndClick", 1);
        Play.Input("load 1");
        Assert.Equal(CursorLockMode.Confined, Cursor.lockState);
    }

    [Fact]
    public void MouseTurnsTheCameraEasedAtTheSavedSpeed()
    {
        Play.Scene(1);
        var rig = Play.Get<SimpleMouseRotator>();
        Play.Input("mousex 1 10");
        // Ten steps of mouse x turn the rig between 4.1 and 4.2 degrees.
        Assert.InRange(Yaw(rig), 4.1f, 4.2f);
        Play.Input("Escape 1");
        var at = Yaw(rig);
        // Mouse movement after Escape leaves the heading unchanged. The speed is changed at that
        // point and takes effect after the second Escape and a 120-step wait.
        Play.Input("mousex 1 30", "set CameraRotationSpeed 2");
        Assert.Equal(at, Yaw(rig));
        Play.Input("Escape 1", "wait 120");
        at = Yaw(rig);
        Play.Input("mousex 1 10");
        // At speed 2 the same ten steps turn between 6.45 and 6.6 degrees. That is less than twice
        // the first turn, which would be at least 8.2.
        Assert.InRange(Yaw(rig) - at, 6.45f, 6.6f);
    }

    [Fact]
    public void LensTiltAndShiftReachTheProjection()
    {
        Play.Scene(1);
        var lens = Play.Get<CameraCorrection>();
        var before = Camera.main.projectionMatrix;
        lens.LensTilt = new Vector2(0.1f, -0.2f);
        lens.LensShift = new Vector2(0.25f, 0.5f);
        Play.Input("wait 1");
        var m = Camera.main.projectionMatrix;
        // Tilt lands unchanged in the bottom row (0.1, -0.2). Shift is doubled into the third
        // column, 0.25 becoming 0.5 and 0.5 becoming 1, while the diagonal scale terms stay as
        // they were.
        Assert.Equal(new[] { 0.1f, -0.2f, 0.5f, 1f }, new[] { m.m30, m.m31, m.m02, m.m12 });
        Assert.Equal(new[] { before.m00, before.m11, before.m22 }, new[] { m.m00, m.m11, m.m22 });
    }

    [Fact]
    public void SpeechBubblesFollowTheSpeaker()
    {
        Play.Scene(1);
        var p = Play.Get<PlayerMovement>();
        var g = Play.Get<Grandma>();
        var bubble = Play.Get<AlignTextBubbles>().Bubble;
        // The character's screen point raised by k screen heights: at k = 0.2 on the default
        // 1080-pixel screen that is 216 pixels.
        Func<Component, float, Vector2> above = (c, k) =>
        {
            var s = Camera.main.WorldToScreenPoint(c.transform.position);
            return new Vector2(s.x, s.y + k * Screen.height);
        };
        Talk();
        Play.Input("wait 120");
        // During the conversation the bubble sits above the child. One step after the HeyYoureBack
        // message it moves above the grandmother.
        Assert.Equal(above(p, 0.2f), bubble.anchoredPosition);
        Play.Get<Flowchart>("TooFarFlowchart").SendFungusMessage("HeyYoureBack");
        Play.Input("wait 1");
        Assert.Equal(above(g, 0.2f), bubble.anchoredPosition);
        // With both freed and the child facing right, a new MenuSelector with its own bubble makes
        // both busy again within 30 steps. It also turns the child to face her and places its
        // bubble 0.15 screen heights above the child.
        p.IsBusy = g.isBusy = false;
        p.transform.forward = Vector3.right;
        var menu = new GameObject("Choices").AddComponent<MenuSelector>();
        menu.Bubble = new GameObject("Bubble").AddComponent<RectTransform>();
        Play.Input("wait 30");
        Assert.True(p.IsBusy && g.isBusy);
        Assert.True(Along(p.transform.forward, g.transform.position - p.transform.position));
        Assert.Equal(above(p, 0.15f), menu.Bubble.anchoredPosition);
    }
}

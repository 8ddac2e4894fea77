/*
 * Saving a changed binding from one PlayerMovement makes the PlayerMovement in a freshly loaded
 * scene start with it: a single device binding for Left.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void SavedBindingsLoadIntoTheNextPlayerMovement()
    {
        Play.Scene(1);
        var movement = Play.Get<PlayerMovement>();
        movement.playerBindings.Left.ClearBindings();
        movement.playerBindings.Left.AddDefaultBinding(InControl.InputControlType.Action1);
        movement.SaveBindings();
        EngineLoop.LoadSceneNow(1);
        EngineLoop.Step(Program.FrameTime);
        var names = Play.Get<PlayerMovement>().playerBindings.Left.Bindings;
        Assert.Single(names);
        Assert.Equal(InControl.BindingSourceType.DeviceBindingSource, names[0].BindingSourceType);
    }
}

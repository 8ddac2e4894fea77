/*
 * Drives the main menu, options panel, pause menu, credits scene and kiosk idle timer through
 * Play, which loads a scene and feeds host input lines, then checks animator flags, the selected
 * UI object, PlayerPrefs, mixer levels, screen state and the active scene. Several tests save
 * settings in one scene and read them back after a "load" line, so the order of the input lines
 * carries the meaning. Small helpers read the selection, animator bools, label text and the camera
 * heading.
 */
using System.Linq;
using Fungus;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenusTests
{
    /// <summary>
    /// The UI object the event system has selected, or null when nothing is; tests read its name to
    /// check keyboard and pad focus.
    /// </summary>
    static GameObject Sel => EventSystem.current.currentSelectedGameObject;
    /// <summary>
    /// Reads a bool parameter from the Animator on the GameObject with the given name; Play.Get
    /// throws through First if no such object exists.
    /// </summary>
    static bool Flag(string go, string name) => Play.Get<Animator>(go).GetBool(name);
    static string Label(string name) => Play.Get<Text>(name).text;
    /// <summary>
    /// Heading of the mouse rotator around the vertical axis in degrees: Atan2(x, z) is 0 facing +z
    /// and 90 when forward is (1, 0, 0), so a turn toward +x shows as a positive change.
    /// </summary>
    static float Yaw { get { var f = Play.Get<SimpleMouseRotator>().transform.forward; return (float)(System.Math.Atan2(f.x, f.z) * 180 / System.Math.PI); } }
    /// <summary>
    /// Sets a control on InputManager.Gamepad; tests set it, step a frame, then set it back to 0 to
    /// make a single press.
    /// </summary>
    static void Pad(InputControlType c, float v) => InputManager.Gamepad.SetControl(c, v);
    static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    [Fact]
    public void OptionsPanelFlipsSelectsAndQuits()
    {
        Play.Scene(0);
        Play.Input("click Options");
        // Clicking Options raises the Options flag on the Menu animator and moves focus to Back;
        // Back clears it and returns focus to Start.
        Assert.True(Flag("Menu", "Options"));
        Assert.Equal("Back", Sel.name);
        Play.Input("click Back");
        Assert.False(Flag("Menu", "Options"));
        Assert.Equal("Start", Sel.name);
        Play.Input("click Quit");
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void SavedSettingsShownAtStart()
    {
        Play.Scene(0);
        // Settings are written before the menu is loaded again with "load 0", so the checks show
        // the options panel reads them on start.
        PlayerPrefs.SetInt("InvertedCam", 1);
        PlayerPrefs.SetInt("PointAndClick", 1);
        PlayerPrefs.SetFloat("RotationSpeed", 1.5f);
        PlayerPrefs.SetFloat("MusicVolume", 0f);
        PlayerPrefs.SetFloat("SfxVolume", 0.5f);
        PlayerPrefs.SetInt("Resolution", 9);
        PlayerPrefs.SetInt("Fullscreen", 0);
        // Starting from 800x600 fullscreen lets the later check show that loading applied the
        // saved screen settings: width 1920 and windowed from Fullscreen 0.
        Screen.SetResolution(800, 600, true);
        Play.Input("load 0");
        var o = Play.Get<OptionsSetter>();
        Assert.True(o.InvertCam.isOn && o.PointAndClick.isOn && !o.Fullscreen.isOn);
        Assert.Equal((1.5f, 0f, 0.5f), (o.CameraRotationSpeed.value, o.MusicVolume.value, o.SfxVolume.value));
        Assert.Equal(("A, LeftArrow", "LeftShift", "E"), (Label("LeftKey"), Label("RunKey"), Label("InteractKey")));
        // The saved Resolution 9 does not appear as index 9; the dropdown ends on 2.
        Assert.Equal(2, o.Dropdown_Resolutions.value);
        Assert.Equal((1920, false), (Screen.width, Screen.fullScreen));
        o.Mixer.GetFloat("Music_Vol", out var music);
        o.Mixer.GetFloat("SFX_Vol", out var sfx);
        // A saved volume of 0 gives the mixer -144, and 0.5 gives -6.02, which equals
        // 20·log10(0.5).
        Assert.Equal(-144f, music);
        Assert.Equal(-6.02f, sfx, 2);
    }

    [Fact]
    public void ChangedSettingsAreAppliedAndSaved()
    {
        Play.Scene(0);
        // Each "set" line changes one options control; the checks below show each change reaches
        // the mixer, the screen and PlayerPrefs without leaving the panel.
        Play.Input("click Options", "set MusicVolume 0.5", "set SfxVolume 0", "set CameraRotationSpeed 2",
            "set PointAndClick on", "set Fullscreen off", "set Resolutions 1", "set InvertCam on");
        var o = Play.Get<OptionsSetter>();
        o.Mixer.GetFloat("Music_Vol", out var music);
        o.Mixer.GetFloat("SFX_Vol", out var sfx);
        Assert.Equal((-6.02f, -144f), ((float)System.Math.Round(music, 2), sfx));
        // Resolution index 1 gives 1600x900, and Fullscreen off makes it windowed.
        Assert.Equal((1600, 900, false), (Screen.width, Screen.height, Screen.fullScreen));
        Assert.Equal((0.5f, 0f, 2f), (PlayerPrefs.GetFloat("MusicVolume"), PlayerPrefs.GetFloat("SfxVolume"), PlayerPrefs.GetFloat("RotationSpeed")));
        Assert.Equal((1, 0, 1, 1), (PlayerPrefs.GetInt("PointAndClick"), PlayerPrefs.GetInt("Fullscreen"), PlayerPrefs.GetInt("Resolution"), PlayerPrefs.GetInt("InvertedCam")));
        // After one frame of mouse x 1 with speed 2 and inversion on, the heading moves to about
        // -0.3 degrees.
        Play.Input("load 1", "mousex 1 1");
        Assert.InRange(Yaw, -0.31f, -0.3f);
        Play.Input("wait 60");
        var turn = Yaw;
        // Escape opens the pause menu, speed 1 and inversion off are set there, and a second
        // Escape resumes; the same mouse frame then turns between 0.15 and 0.17 degrees, the
        // opposite sign and about half the first turn, so both settings reached the rotator.
        Play.Input("Escape 1", "set CameraRotationSpeed 1", "set InvertCam off", "Escape 1", "mousex 1 1");
        Assert.InRange(Yaw - turn, 0.15f, 0.17f);
        // Changes made from the pause menu are saved as well.
        Assert.Equal((1f, 0), (PlayerPrefs.GetFloat("RotationSpeed"), PlayerPrefs.GetInt("InvertedCam")));
    }

    [Fact]
    public void RebindingAKeySavesAndLoadsIt()
    {
        Play.Scene(0);
        Play.Input("click Options", "click AssignLeft");
        // AssignLeft raises the Listen flag until the next key, J, ends it and becomes the left
        // binding.
        Assert.True(Flag("Listening", "Listen"));
        Play.Input("J 1");
        Assert.False(Flag("Listening", "Listen"));
        Assert.Equal("J", Label("LeftKey"));
        // The pad binding stays while J takes the place of both keyboard defaults, A and
        // LeftArrow.
        Assert.Equal(new[] { "LeftStickLeft", "J" }, Play.Get<OptionsSetter>().playerBindings.Left.Bindings.Select(b => b.Name));
        // Holding J for 30 frames in scene 1 moves the player past x -0.3, so the saved binding
        // reaches PlayerMovement.
        Play.Input("load 1", "J 30");
        Assert.True(Play.Get<PlayerMovement>().transform.position.x < -0.3f);
        Play.Input("Escape 1");
        Assert.Equal("J", Label("LeftKey"));
        Play.Input("click AssignRun", "K 1");
        Assert.Equal("K", Label("RunKey"));
        Play.Input("click ResetBindings");
        Assert.Equal(("A, LeftArrow", "LeftShift"), (Label("LeftKey"), Label("RunKey")));
        // Only Run is rebound this time; after reloading the menu Left shows its default and Run
        // shows K, so an assignment is saved at once.
        Play.Input("click AssignRun", "K 1", "load 0");
        Assert.Equal(("A, LeftArrow", "K"), (Label("LeftKey"), Label("RunKey")));
        // A reset followed by a reload shows the default, so the reset is saved too.
        Play.Input("click ResetBindings", "load 0");
        Assert.Equal("LeftShift", Label("RunKey"));
    }

    [Fact]
    public void PauseMenuOpensAndCloses()
    {
        Play.Scene(1);
        Play.Input("wait 40");
        var canvas = Play.Get<Canvas>("PauseMenu");
        var player = Play.Get<PlayerMovement>();
        Assert.False(canvas.enabled);
        // A Command press held one frame and released the next opens the pause menu with time
        // stopped and Resume selected.
        Pad(InputControlType.Command, 1);
        Play.Input("wait 1");
        Pad(InputControlType.Command, 0);
        Play.Input("wait 1");
        Assert.Equal((0f, "Resume"), (Time.timeScale, Sel.name));
        // While paused, 30 frames of W leave the player at the origin, and the camera director and
        // mouse rotator both report the pause.
        Play.Input("set PointAndClick on", "W 30");
        Assert.True(Flag("PauseMenu", "Options") && canvas.enabled && player.IsBusy);
        Assert.True(Play.Get<CameraDirector>().GamePaused && Play.Get<SimpleMouseRotator>().GamePaused);
        Assert.Equal(Vector3.zero, player.transform.position);
        Play.Input("Escape 1");
        // Escape resumes at once and applies the PointAndClick choice, but the canvas stays
        // enabled and is only off 30 frames later.
        Assert.Equal((1f, true, true), (Time.timeScale, player.clickToMove, canvas.enabled));
        Play.Input("wait 30");
        Assert.False(canvas.enabled);
        // After Escape with IsBusy forced on and Escape during the letter block, the game still
        // runs with the canvas off; after E, Escape pauses again.
        player.IsBusy = true;
        Play.Input("Escape 1");
        player.IsBusy = false;
        RunLetter();
        Play.Input("Escape 1");
        Assert.Equal((1f, false), (Time.timeScale, canvas.enabled));
        Play.Input("E 1", "Escape 1");
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void PausePointerFollowsLastInput()
    {
        Play.Scene(1);
        // Pausing with Escape shows the software cursor, allows mouse input and selects nothing.
        Play.Input("wait 40", "Escape 1");
        var cursor = Play.Get<CursorAnimation>().gameObject;
        var module = Play.Get<InControlInputModule>();
        Assert.True(cursor.activeSelf && module.allowMouseInput);
        Assert.Null(Sel);
        // One frame of the left stick hides the cursor, blocks mouse input and selects Resume; a
        // mouse move switches back.
        Pad(InputControlType.LeftStickLeft, 1);
        Play.Input("wait 1");
        Pad(InputControlType.LeftStickLeft, 0);
        Assert.False(cursor.activeSelf || module.allowMouseInput);
        Assert.Equal("Resume", Sel.name);
        Play.Input("mousex 1 1");
        Assert.True(cursor.activeSelf && module.allowMouseInput);
        Assert.Null(Sel);
    }

    [Fact]
    public void BackToMenuFadesThenLoadsMenu()
    {
        Play.Scene(1);
        // BackToMenu restores normal time and clears the sound manager's DonotDestroyOnLoad flag
        // at once, and the manager and its channels are gone once the menu loads.
        Play.Input("wait 40", "Escape 1", "click BackToMenu");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Play.Get<SoundManager>().DonotDestroyOnLoad);
        // At 85 frames the forest is still active with the fade past 0.3 alpha; the menu is active
        // 7 frames later.
        Play.Input("wait 85");
        Assert.Equal("Forest", Scene);
        Assert.True(Play.Get<CameraController>().fadeAlpha > 0.3f);
        Play.Input("wait 7");
        Assert.Equal("MainMenu", Scene);
        Assert.Empty(Object.FindObjectsOfType<SoundManager>());
        Assert.Null(GameObject.Find("Channel_0"));
    }

    [Fact]
    public void CreditsFadeOnInputThenMenu()
    {
        Play.Scene(2);
        // Fog is moved off its credits value first, so the check shows the credits scene sets the
        // end distance to 40 and the colour.
        RenderSettings.fogEndDistance = 1;
        Play.Input("wait 30");
        Assert.Equal(40f, RenderSettings.fogEndDistance);
        Assert.Equal(new Color(0.1f, 0.1f, 0.2f, 1), RenderSettings.fogColor);
        Assert.False(Flag("Credits", "FadeOut"));
        // Space raises FadeOut, and the menu loads within 125 frames.
        Play.Input("Space 1");
        Assert.True(Flag("Credits", "FadeOut"));
        Play.Input("wait 125");
        Assert.Equal("MainMenu", Scene);
    }

    static void Kiosk()
    {
        // Builds a FestivalInterface with a one-second idle limit; the Animator on the same object
        // gives Flag a Paused bool to read.
        var go = new GameObject("Kiosk");
        go.AddComponent<Animator>();
        go.AddComponent<FestivalInterface>().SecondsBeforePaused = 1;
    }

    static void RunLetter()
    {
        // Starts the Read block of the LetterZone flowchart directly, so tests can check pausing
        // while the letter runs.
        var chart = Play.Get<Flowchart>("LetterZone");
        chart.ExecuteBlock(chart.GetCurrentBlocks().First(b => b.BlockName == "Read"));
    }

    [Fact]
    public void KioskIdlePausesThenReturnsToMenu()
    {
        Play.Scene(1);
        Kiosk();
        // With a one-second limit the kiosk is not paused after 50 idle frames but is after 65;
        // one W frame clears it and 70 idle frames set it again.
        Play.Input("wait 50");
        Assert.False(Flag("Kiosk", "Paused"));
        Play.Input("wait 15");
        Assert.True(Flag("Kiosk", "Paused"));
        Play.Input("W 1");
        Assert.False(Flag("Kiosk", "Paused"));
        Play.Input("wait 70");
        Assert.True(Flag("Kiosk", "Paused"));
        // After 600 more paused frames the forest is still active; the menu follows within 100
        // frames of the fade check.
        Play.Input("wait 600");
        Assert.Equal("Forest", Scene);
        // One fade runs to black; no new one starts each frame.
        var fade = CameraController.GetInstance().screenFadeTexture;
        Play.Input("wait 1");
        Assert.Same(fade, CameraController.GetInstance().screenFadeTexture);
        Play.Input("wait 100");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void KioskPauseHeldOverThreeSecondsGoesToMenu()
    {
        Play.Scene(1);
        Kiosk();
        // With the letter running and the kiosk paused, Escape held for 200 frames leads back to
        // the menu within 80 further frames.
        RunLetter();
        Play.Input("wait 65", "Escape 200");
        Assert.Equal("Forest", Scene);
        Play.Input("wait 80");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void CursorFollowsMouseAndTriggerButtonClicks()
    {
        Play.Scene(1);
        // The software cursor sits at the mouse position offset by (8, -8), here (300, 200) to
        // (308, 192), and the system cursor is hidden.
        Play.Input("wait 40", "Escape 1", "mouse 300 200");
        Assert.Equal(new Vector3(308, 192, 0), Play.Get<CursorAnimation>().transform.position);
        Assert.False(Cursor.visible);
        Play.Input("load 0");
        // A TriggerButton on Options selects it while LeftChoice is held and clicks it only on
        // release, which is when the Options flag rises.
        Play.Get<Button>("Options").gameObject.AddComponent<TriggerButton>();
        Input.SetButton("LeftChoice", true);
        Play.Input("wait 1");
        Assert.Equal("Options", Sel.name);
        Assert.False(Flag("Menu", "Options"));
        Input.SetButton("LeftChoice", false);
        Play.Input("wait 1");
        Assert.True(Flag("Menu", "Options"));
    }

    [Fact]
    public void DeletePlayerPrefsWipesSettings()
    {
        Play.Scene(0);
        // A volume and a rebound key are saved first, so the wipe has both kinds of key to remove
        // in its one frame.
        Play.Input("set MusicVolume 0.2", "click Options", "click AssignLeft", "J 1");
        new GameObject("Wipe").AddComponent<DeletePlayerPrefs>();
        Play.Input("wait 1");
        Assert.False(PlayerPrefs.HasKey("MusicVolume") || PlayerPrefs.HasKey("lieve oma Bindings"));
        Play.Input("load 0");
        // After the wipe a reload shows the slider default 0.69 and the default left keys.
        Assert.Equal((0.69f, "A, LeftArrow"), (Play.Get<Slider>("MusicVolume").value, Label("LeftKey")));
    }
}

/*
 * Checks music queueing through SoundManager channels, footstep sounds and fading footprints,
 * brook particles, reflection cameras and their fog, leaf animation while paused, window settings
 * saved on quit, water scrolling, the gate and scene preview, and the frame-time label with slow
 * motion. Queue wraps one QueueMusic command in a one-block Fungus flowchart and runs it, as a
 * chart in a scene would. Music state is read from GameObjects named Channel_N and Channel_N_OLD,
 * the latter holding a replaced clip while it plays out.
 */
using System.Linq;
using Fungus;
using UnityEngine;
using Xunit;

public class SoundTests
{
    // A Fungus block holding one QueueMusic, run as a flowchart runs it.
    static void Queue(AudioClip clip, int channel, bool disable = false)
    {
        var go = new GameObject("Chart");
        var q = go.AddComponent<QueueMusic>();
        q.Clip = clip;
        q.Channel = channel;
        q.DisableDontDestroyOnLoad = disable;
        var block = go.AddComponent<Block>();
        // The command goes into the block's list before ExecuteBlock, which runs the block's
        // commands.
        block.CommandList.Add(q);
        go.AddComponent<Flowchart>().ExecuteBlock(block);
    }

    /// <summary>
    /// Finds a channel by GameObject name and gives null when no such object exists, which tests
    /// use to check a channel was removed.
    /// </summary>
    static AudioSource Ch(string name) => GameObject.Find(name)?.GetComponent<AudioSource>();

    static FadeFootprint[] Prints() => Object.FindObjectsOfType<FadeFootprint>();

    /// <summary>
    /// Records the global fog settings as its camera starts rendering, showing the fog a camera
    /// renders with even after the scene values are restored.
    /// </summary>
    class Fog : MonoBehaviour
    {
        public float end;
        public bool on;
        void OnPreRender() => (end, on) = (RenderSettings.fogEndDistance, RenderSettings.fog);
    }

    [Fact]
    public void QueuedClipsWaitForTheLoopPointAndOldOnesPlayOut()
    {
        Play.Scene(1);
        // After 120 frames channel 0 plays the forest theme; then Night goes to channel 1 and Day
        // to channel 0.
        Play.Input("wait 120");
        Assert.Equal("ForestTheme", Ch("Channel_0").clip.name);
        Queue(Scenes.Tone("Night", 4f, 150f), 1);
        Queue(Scenes.Tone("Day", 6f, 300f), 0);
        // After 350 frames the replaced theme plays out unlooped on Channel_0_OLD while both new
        // channels wait at time 0; 20 frames later the old channel is gone, Day loops and channel
        // 1 runs at channel 0's time.
        Play.Input("wait 350");
        var old = Ch("Channel_0_OLD");
        Assert.True(old.isPlaying && !old.loop && Ch("Channel_0").time == 0 && Ch("Channel_1").time == 0);
        Play.Input("wait 20");
        var day = Ch("Channel_0");
        Assert.True(!old && day.isPlaying && day.loop && day.time > 0 && Ch("Channel_1").time == day.time);
        // Queuing null on channel 1 moves its clip to Channel_1_OLD and leaves no Channel_1; the
        // old one is gone within 240 frames.
        Queue(null, 1);
        Assert.True(Ch("Channel_1_OLD").isPlaying && Ch("Channel_1") == null);
        Play.Input("wait 240");
        Assert.Null(Ch("Channel_1_OLD"));
        Play.Input("load 0");
        Assert.Empty(Object.FindObjectsOfType<SoundManager>());
        Assert.Null(Ch("Channel_0"));
    }

    [Fact]
    public void QueueMusicMakesAManagerThatCanStayBehind()
    {
        Play.Scene(2);
        // A channel above 0 queued twice with no channel 0 waits for its own old pass.
        Queue(Scenes.Tone("Birds", 2f, 500f), 1);
        Queue(Scenes.Tone("Wind", 2f, 600f), 1);
        // The second clip on channel 1 sends the first to Channel_1_OLD at once and Wind becomes
        // current.
        Assert.True(Ch("Channel_1_OLD").isPlaying && Ch("Channel_1").clip.name == "Wind");
        Queue(Scenes.Tone("Credits", 2f, 200f), 0, true);
        Play.Input("wait 10");
        Assert.True(Ch("Channel_0").isPlaying && GameObject.Find("SoundManager"));
        // After loading scene 1 no object is named SoundManager, yet a SoundManager plays the
        // forest theme, and a second load keeps that same single manager.
        Play.Input("load 1");
        Assert.Null(GameObject.Find("SoundManager"));
        var music = Play.Get<SoundManager>();
        Assert.Equal("ForestTheme", Ch("Channel_0").clip.name);
        Play.Input("load 1");
        Assert.True(music && Play.Get<SoundManager>() == music && Object.FindObjectsOfType<SoundManager>().Length == 1);
        // Turning it off after the manager has been kept still leaves it behind.
        Queue(Scenes.Tone("Credits", 2f, 200f), 0, true);
        // Scene 2 then has no manager, and the menu has no audio playing.
        Play.Input("load 2");
        Assert.Empty(Object.FindObjectsOfType<SoundManager>());
        Play.Input("load 0");
        Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying);
    }

    [Fact]
    public void StepsSoundAndLeaveTenPrintsThatFadeAway()
    {
        Play.Scene(1);
        var feet = Play.Get<Footsteps>();
        // FadeTime 5 goes on the footprint prefab, so prints spawned afterwards use it.
        feet.Footstep.GetComponentsInChildren<FadeFootprint>(true)[0].FadeTime = 5;
        Play.Input("W 24");
        // Within 24 frames of walking a fully 3D step sound plays on the SFX group, with its
        // single print 0.091 below the sound.
        var step = Play.Get<AudioSource>("TempAudio");
        var print = Prints().Single().transform.parent;
        Assert.True(step.isPlaying && step.outputAudioMixerGroup.name == "SFX" && step.spatialBlend == 1f);
        Assert.True(print.position == step.transform.position + new Vector3(0, -0.091f, 0));
        // 276 more frames leave 14 prints; 900 idle frames bring that to 10, and 600 more remove
        // the rest.
        Play.Input("W 276");
        Assert.Equal(14, Prints().Length);
        Play.Input("wait 900");
        Assert.Equal(10, Prints().Length);
        Play.Input("wait 600");
        Assert.Empty(Prints());
        // The kept prints faded out by themselves; walking on hands them over all the same.
        Play.Input("S 300", "wait 900");
        Assert.Equal(10, Prints().Length);
    }

    [Fact]
    public void NoStepWhenSlowCoolingDownOrOffTheGround()
    {
        Play.Scene(1);
        var player = Play.Get<Footsteps>().gameObject;
        // A footstep event while standing leaves no print; after walking one does, and 60 frames
        // of walking 2 units above the ground add none.
        player.SendMessage("LeftFootstep");
        Assert.Empty(Prints());
        Play.Input("W 24");
        player.SendMessage("RightFootstep");
        Assert.Single(Prints());
        player.transform.position += Vector3.up * 2;
        Play.Input("W 60");
        Assert.Single(Prints());
    }

    [Fact]
    public void BrookEmitsParticlesWhileItSounds()
    {
        Play.Scene(1);
        var brook = Play.Get<AudioSource>("Brook");
        var particles = brook.GetComponent<ParticleSystem>();
        // Particles appear within 10 frames while the brook plays and are all gone 310 frames
        // after it stops.
        Play.Input("wait 10");
        Assert.True(particles.particleCount > 0);
        brook.Stop();
        Play.Input("wait 310");
        Assert.Equal(0, particles.particleCount);
    }

    [Fact]
    public void ReflectionsRenderWithTheirOwnFog()
    {
        Play.Scene(1);
        var mirror = Play.Get<ReflectionCamera>();
        var tex = mirror.GetComponent<Camera>().targetTexture;
        // Each reflection camera renders into a 960x540 clamped texture that is also its
        // material's main texture.
        Assert.True(tex.width == 960 && tex.height == 540 && tex.wrapMode == TextureWrapMode.Clamp && tex.IsCreated());
        Assert.Same(tex, mirror.ReflectionMaterial.mainTexture);
        var winter = Play.Get<ReflectionCamera_Winter>();
        Assert.True(winter.GetComponent<Camera>().targetTexture == winter.renderTexture && winter.ReflectionMaterial.mainTexture == winter.renderTexture);
        Assert.True(RenderSettings.fogColor == new Color(0.8f, 0.85f, 0.9f, 1) && RenderSettings.fogStartDistance == 5 && RenderSettings.fogEndDistance == 60);
        var a = mirror.gameObject.AddComponent<Fog>();
        var b = winter.gameObject.AddComponent<Fog>();
        // The global end distance is set to 99 before 30 mouse frames; while rendering, the mirror
        // sees fog on to 20 and the winter one to 10, and afterwards global fog is off with 99
        // kept.
        RenderSettings.fogEndDistance = 99;
        Play.Input("mousex 1 30");
        Assert.True(a.on && a.end == 20 && b.on && b.end == 10);
        Assert.True(!RenderSettings.fog && RenderSettings.fogEndDistance == 99);
        // The winter camera faces the main camera's direction mirrored about the up axis.
        Assert.True(winter.transform.forward == Vector3.Reflect(Camera.main.transform.forward, Vector3.up));
    }

    [Fact]
    public void LeavesFlickerWhilePausedAndQuitSavesASmallWindow()
    {
        Play.Scene(1);
        var leaves = Play.Get<VertexDeformFramerate>().FauxFixeMaterial;
        // Time stops in the pause menu; over 48 frames _TimeOffset_x is recorded only when it
        // changes.
        Play.Input("Escape 1", "wait 8");
        Assert.Equal(0f, Time.timeScale);
        var seen = new System.Collections.Generic.List<float>();
        for (var i = 0; i < 48; i++)
        {
            Play.Input("wait 1");
            var x = leaves.GetFloat("_TimeOffset_x");
            if (seen.Count == 0 || seen[^1] != x)
            {
                seen.Add(x);
            }
        }
        // The recorded values cycle through exactly three, each equal to the one three steps
        // earlier, so the leaves keep changing with time stopped.
        Assert.True(seen.Count >= 6 && seen.Distinct().Count() == 3 && seen.Skip(3).Select((x, i) => x == seen[i]).All(b => b));
        // Quitting stores a 300x300 windowed screen; the default 1 for the fullscreen key makes
        // the check fail if the key is absent.
        Application.Quit();
        Assert.True(PlayerPrefs.GetInt("Screenmanager Resolution Width") == 300 && PlayerPrefs.GetInt("Screenmanager Resolution Height") == 300);
        Assert.Equal(0, PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 1));
    }

    [Fact]
    public void WaterScrollsAndWraps()
    {
        Play.Scene(1);
        Play.Input("wait 660");
        var offset = Play.Get<TextureScroller>().material.mainTextureOffset;
        Assert.InRange(offset.x, 0.05f, 0.15f);
        Assert.InRange(offset.y, 0.5f, 0.6f);
    }

    [Fact]
    public void GateOpensTrailerShowsAndPreviewSeesTheNewScene()
    {
        Play.Scene(1);
        // From z 26, walking opens the gate within 60 frames, closes it within 120 more, and shows
        // the trailer within 180 more.
        Play.Get<PlayerMovement>().transform.position = new Vector3(0, 0, 26);
        var gate = GameObject.Find("Gate").GetComponent<Animator>();
        Assert.False(gate.GetBool("Open") || GameObject.Find("Trailer"));
        Play.Input("W 60");
        Assert.True(gate.GetBool("Open"));
        Play.Input("W 120");
        Assert.False(gate.GetBool("Open"));
        Play.Input("W 180");
        Assert.True(GameObject.Find("Trailer"));
        var preview = Play.Get<PreviewScript>().GetComponent<Animator>();
        Assert.False(preview.GetBool("NewScene"));
        // A door set to play Opened on start is added before loading scene 2; after the load it
        // has played Opened with its bool set, and the preview reports NewScene.
        var door = new GameObject("Door").AddComponent<Animator>();
        var start = door.gameObject.AddComponent<TriggerAnimation>();
        (start.animator, start.EnableOnStart, start.StateToActivateName) = (door, true, "Opened");
        Play.Input("load 2");
        Assert.True(preview.GetBool("NewScene") && door.PlayedState == "Opened" && door.GetBool("bool"));
    }

    [Fact]
    public void FpsShownAndGTogglesSlowMotion()
    {
        Play.Scene(1);
        Play.Input("wait 120");
        // At 16.7 ms a frame the label reads 60 fps; after two G presses time runs at 0.05, and a
        // third restores 1.
        Assert.Contains("16.7 ms (60 fps)", GUI.DrawnLabels);
        Play.Input("G 1", "G 1");
        Assert.Equal(0.05f, Time.timeScale);
        Play.Input("G 1");
        Assert.Equal(1f, Time.timeScale);
    }
}

// The start's scenes, built in code as a Unity scene would hold them: 0 the main menu, 1 the
// forest, 2 the credits. No art: clips are made from plain tones and noise.
using System;
using System.Collections.Generic;
using Fungus;
using InControl;
using Steamworks;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene in code when EngineLoop loads it. Make collects every new object inactive in
/// built, the scene method sets fields and wires events, and Finish switches the objects on
/// together.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The objects made since the last Finish, shared by Make and Finish. A scene method must end
    /// with Finish, or its objects stay inactive and remain in the list for the next scene.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();

    public static void Register()
    {
        // These indices are the numbers used by Main's argument and the script's "load" command.
        EngineLoop.RegisterScene(0, "MainMenu", MainMenu);
        EngineLoop.RegisterScene(1, "Forest", Forest);
        EngineLoop.RegisterScene(2, "Credits", Credits);
    }

    /// <summary>Objects are made inactive and switched on when the scene is complete, so Awake
    /// sees the fields set, as a loaded scene's objects do.</summary>
    static GameObject Make(string name, Vector3 position, GameObject parent = null, string tag = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        go.transform.position = position;
        if (tag != null)
        {
            go.tag = tag;
        }
        // Recorded so Finish can activate the object once the scene method has set every field.
        built.Add(go);
        return go;
    }

    static void Finish(params GameObject[] keepHidden)
    {
        // Every built object is switched on except those passed in keepHidden; the forest uses
        // this to keep the click marker and the trailer hidden.
        foreach (var go in built)
        {
            if (Array.IndexOf(keepHidden, go) < 0)
            {
                go.SetActive(true);
            }
        }
        built.Clear();
    }

    public static AudioClip Tone(string name, float seconds, float pitch, float noise = 0f, int frequency = 8000)
    {
        // The length is seconds times frequency, e.g. 0.2 s at 8000 Hz gives 1600 samples.
        var samples = new float[(int)(seconds * frequency)];
        // Seeding with the name's length makes the same name give the same clip on every run.
        var random = new System.Random(name.Length);
        for (var i = 0; i < samples.Length; i++)
        {
            // A sine of amplitude 0.5 plus noise spread over plus or minus half of noise. With
            // pitch 0 the sine term is always 0, so the footstep clips are pure noise.
            samples[i] = 0.5f * (float)Math.Sin(2 * Math.PI * pitch * i / frequency) + noise * (float)(random.NextDouble() - 0.5);
        }
        // Mono and not streamed, filled at once from the sample array.
        var clip = AudioClip.Create(name, samples.Length, 1, frequency, false);
        clip.SetData(samples, 0);
        return clip;
    }

    static BoxCollider Zone(GameObject go, Vector3 size, bool trigger = true)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        // Zones are triggers by default; the ground and the two bodies pass false to get solid
        // boxes.
        box.isTrigger = trigger;
        return box;
    }

    static T Ui<T>(string name, GameObject parent) where T : Component
    {
        return Make(name, Vector3.zero, parent).AddComponent<T>();
    }

    static Slider NewSlider(string name, GameObject parent, float max, UnityEngine.Events.UnityAction changed)
    {
        var slider = Ui<Slider>(name, parent);
        slider.minValue = 0f;
        slider.maxValue = max;
        // The listener drops the slider's new value, so changed takes no argument. NewToggle does
        // the same for toggles.
        slider.onValueChanged.AddListener(v => changed());
        return slider;
    }

    static Toggle NewToggle(string name, GameObject parent, UnityEngine.Events.UnityAction changed)
    {
        var toggle = Ui<Toggle>(name, parent);
        toggle.onValueChanged.AddListener(v => changed());
        return toggle;
    }

    static Button NewButton(string name, GameObject parent, UnityEngine.Events.UnityAction clicked)
    {
        var button = Ui<Button>(name, parent);
        button.onClick.AddListener(clicked);
        return button;
    }

    static Block NewBlock(GameObject chart, string name, params Command[] commands)
    {
        // Commands run in the order given, and NewBlock appends them to the block's command list.
        var block = chart.AddComponent<Block>();
        block.BlockName = name;
        block.CommandList.AddRange(commands);
        return block;
    }

    static Block OnMessage(GameObject chart, string message, params Command[] commands)
    {
        var block = NewBlock(chart, message, commands);
        // The block is named after the message, and a MessageReceived handler on the same
        // flowchart object points at it.
        var handler = chart.AddComponent<MessageReceived>();
        handler.message = message;
        handler.ParentBlock = block;
        return block;
    }

    static T Cmd<T>(GameObject chart, Action<T> set = null) where T : Command
    {
        var command = chart.AddComponent<T>();
        // set configures the command right after it is added, while the scene's objects are still
        // inactive.
        set?.Invoke(command);
        return command;
    }

    static EventSystem NewEventSystem()
    {
        var go = Make("EventSystem", Vector3.zero);
        // The forest and the main menu each call this once, so each has one event system with the
        // InControl input module beside it.
        go.AddComponent<InControlInputModule>();
        return go.AddComponent<EventSystem>();
    }

    /// <summary>The settings and key-binding UI that both menus hold, wired to their methods by
    /// name as the scenes' persistent UI events are.</summary>
    static void OptionsUi(MonoBehaviour options, GameObject menu)
    {
        // Fields and handler methods are found by name at run time. Renaming a field or method on
        // OptionsSetter or InGameOptions still compiles but fails when the scene is built.
        void Field(string name, object value) => options.GetType().GetField(name).SetValue(options, value);
        UnityEngine.Events.UnityAction Method(string name) =>
            (UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), options, name);
        Field("MusicVolume", NewSlider("MusicVolume", menu, 1f, Method("Set_MusicVolume")));
        Field("SfxVolume", NewSlider("SfxVolume", menu, 1f, Method("Set_SfxVolume")));
        // Camera rotation runs from 0 to 2, while both volume sliders run from 0 to 1.
        Field("CameraRotationSpeed", NewSlider("CameraRotationSpeed", menu, 2f, Method("Set_CameraRotation")));
        Field("InvertCam", NewToggle("InvertCam", menu, Method("InvertCamera")));
        Field("PointAndClick", NewToggle("PointAndClick", menu, Method("Set_PointAndClick")));
        foreach (var key in new[] { "Left", "Right", "Up", "Down", "Interact", "Run" })
        {
            Field(key, Ui<Text>(key + "Key", menu));
            // "Up" gives a Text "UpKey" stored in field Up and a button "AssignUp" calling
            // Assign_Move_Up. Interact and Run call Assign_Interact and Assign_Run instead.
            NewButton("Assign" + key, menu, Method(key == "Interact" || key == "Run" ? "Assign_" + key : "Assign_Move_" + key));
        }
        NewButton("ResetBindings", menu, Method("ResetBindings"));
        Field("ListeningForBindingAnimator", Ui<Animator>("Listening", menu));
    }

    static void MainMenu()
    {
        NewEventSystem();
        // Each scene gets its own new mixer, shared by that scene's options script.
        var mixer = new AudioMixer();
        var menu = Make("Menu", Vector3.zero);
        menu.AddComponent<Canvas>();
        menu.AddComponent<Animator>();
        var options = menu.AddComponent<OptionsSetter>();
        var goToOptions = menu.AddComponent<GoToOptions>();
        options.Mixer = mixer;
        var start = NewButton("Start", menu, () => SceneManager.LoadScene(1));
        NewButton("Options", menu, goToOptions.Options);
        NewButton("Quit", menu, goToOptions.QuitGame);
        // Options and Back share the same handler, and their objects become FirstStartMenuBtn's
        // partner FirstOptionsBtn below.
        var back = NewButton("Back", menu, goToOptions.Options);
        goToOptions.FirstStartMenuBtn = start.gameObject;
        goToOptions.FirstOptionsBtn = back.gameObject;
        OptionsUi(options, menu);
        // Full screen and resolution exist only in the main menu; the pause menu gets just the
        // shared OptionsUi set.
        options.Fullscreen = NewToggle("Fullscreen", menu, options.Set_Fullscreen);
        options.Dropdown_Resolutions = Ui<Dropdown>("Resolutions", menu);
        options.Dropdown_Resolutions.onValueChanged.AddListener(v => options.Set_Resolution());
        Finish();
    }

    static void Forest()
    {
        var mixer = new AudioMixer();
        var musicGroup = new AudioMixerGroup();
        musicGroup.name = "Music";
        var sfxGroup = new AudioMixerGroup();
        sfxGroup.name = "SFX";

        // Centred at y -0.5 with height 1, the solid ground spans y -1 to 0, so its top is the
        // walking plane, 200 by 200 around z 10.
        var ground = Make("Ground", new Vector3(0, -0.5f, 10));
        Zone(ground, new Vector3(200, 1, 200), false);

        // The child: keys or clicks move her, the walk clip's root motion (RootMotion) carries her.
        var player = Make("Player", Vector3.zero, null, "Player");
        // The centre at y 1 makes the 1.8 m box span y 0.1 to 1.9.
        Zone(player, new Vector3(0.4f, 1.8f, 0.4f), false).center = new Vector3(0, 1f, 0);
        // The child stops within 0.1 of a destination; the grandmother stops within 0.5.
        player.AddComponent<NavMeshAgent>().stoppingDistance = 0.1f;
        player.AddComponent<Animator>();
        var movement = player.AddComponent<PlayerMovement>();
        player.AddComponent<RootMotion>();
        // The click marker is a child of the player and stays hidden through Finish.
        movement.ClickToMoveCircle = Make("ClickMarker", Vector3.zero, player);
        var footsteps = player.AddComponent<Footsteps>();
        footsteps.MixerGroup = sfxGroup;
        footsteps.LeftFoot = Make("LeftFoot", new Vector3(-0.1f, 0.005f, 0), player).transform;
        footsteps.RightFoot = Make("RightFoot", new Vector3(0.1f, 0.005f, 0), player).transform;
        // Pitch 0 makes both steps pure noise, at noise levels 1 and 0.8.
        footsteps.FootstepSounds = new[] { Tone("Step1", 0.2f, 0f, 1f), Tone("Step2", 0.2f, 0f, 0.8f) };
        // Built with new GameObject rather than Make, so it is not in built and Finish never
        // switches it on; Footsteps gets it through its Footstep field.
        var print = new GameObject("Footprint");
        var sprite = new GameObject("Print");
        sprite.transform.parent = print.transform;
        var fade = sprite.AddComponent<FadeFootprint>();
        fade.sprite = sprite.AddComponent<SpriteRenderer>();
        EngineLoop.MarkPrefab(print);
        footsteps.Footstep = print;

        // The grandmother walks her waypoints and remarks on the child's distance.
        var grandma = Make("Grandma", new Vector3(1, 0, 1), null, "Partner");
        Zone(grandma, new Vector3(0.4f, 1.7f, 0.4f), false).center = new Vector3(0, 1f, 0);
        grandma.AddComponent<NavMeshAgent>().stoppingDistance = 0.5f;
        grandma.AddComponent<Animator>();
        grandma.AddComponent<RootMotion>();
        var oma = grandma.AddComponent<Grandma>();
        var waypoints = new List<Transform>();
        for (var i = 0; i < 4; i++)
        {
            // Four waypoints along the path at z 8, 16, 24 and 32.
            waypoints.Add(Make("Waypoint" + i, new Vector3(0, 0, 8 * (i + 1))).transform);
        }
        oma.Waypoints = waypoints.ToArray();
        var tooFar = Make("TooFarFlowchart", Vector3.zero);
        oma.TooFarFlowchart = tooFar.AddComponent<Flowchart>();
        // Each of the two remarks is a block that sets the speaking character to Grandma.
        OnMessage(tooFar, "DontGoTooFarOkay", Cmd<SetCharacter>(tooFar, c => c.Character = SetCharacter.WhichCharacter.Grandma));
        OnMessage(tooFar, "HeyYoureBack", Cmd<SetCharacter>(tooFar, c => c.Character = SetCharacter.WhichCharacter.Grandma));
        var grandmaZone = Make("GrandmaZone", Vector3.zero);
        // An 8 by 8 trigger around the origin, the start of the path.
        Zone(grandmaZone, new Vector3(8, 2, 8));
        grandmaZone.AddComponent<GrandmaDistanceDialogTrigger>();
        // Placed on the second waypoint at z 16, a 2 m cube trigger.
        Zone(Make("DontStopHere", waypoints[1].position), new Vector3(2, 2, 2)).gameObject.AddComponent<DontStopHere>();

        // The camera rig eases between the pair and turns with the mouse; the camera looks down on it.
        var rig = Make("CameraRig", Vector3.zero);
        rig.AddComponent<CameraDirector>();
        rig.AddComponent<SimpleMouseRotator>();
        // Six up and seven behind the rig, pitched 35 degrees down to look at the pair.
        var cameraObject = Make("Main Camera", new Vector3(0, 6, -7), rig, "MainCamera");
        cameraObject.transform.rotation = Quaternion.Euler(35, 0, 0);
        cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CameraCorrection>();

        // The pause menu.
        NewEventSystem();
        var pause = Make("PauseMenu", Vector3.zero);
        pause.AddComponent<Canvas>();
        pause.AddComponent<GraphicRaycaster>();
        pause.AddComponent<Animator>();
        var options = pause.AddComponent<InGameOptions>();
        options.Mixer = mixer;
        // Resume is the first selected button of the pause menu and calls the same Options
        // handler.
        options.FirstOptionsBtn = NewButton("Resume", pause, options.Options).gameObject;
        NewButton("BackToMenu", pause, options.BackToMenu);
        OptionsUi(options, pause);
        var cursor = Make("Cursor", Vector3.zero, pause);
        cursor.AddComponent<Image>();
        cursor.AddComponent<CursorAnimation>().offset = new Vector2(-8, 8);

        // Mushrooms: the inventory, its counter and two spots on the path.
        Make("Inventory", Vector3.zero).AddComponent<FoundItems>();
        var hud = Make("Hud", Vector3.zero);
        hud.AddComponent<Canvas>();
        var counter = hud.AddComponent<DisplayMushroomCount>();
        counter.BoleteText = Ui<Text>("BoleteCount", hud);
        counter.UnknownText = Ui<Text>("UnknownCount", hud);
        // The bolete spot lies on the path at z 4; the unknown spot lies off it at x 3, z 10.
        Make("BoleteSpot", new Vector3(0, 0, 4)).AddComponent<VolumeDetector>().mushroomType = VolumeDetector.MushroomType.Bolete;
        Make("UnknownSpot", new Vector3(3, 0, 10)).AddComponent<LookForMushrooms>().mushroomType = LookForMushrooms.MushroomType.Unknown;

        // The analysis with the grandmother.
        var found = Make("FoundMushroomChart", Vector3.zero);
        // The analysis zone at z 14 raises one of the three message blocks below through
        // FoundMushroomChart.
        var analyze = Make("AnalyzeZone", new Vector3(0, 0, 14)).AddComponent<AnalyzeMushrooms>();
        analyze.FoundMushroomChart = found.AddComponent<Flowchart>();
        var amount = found.AddComponent<IntegerVariable>();
        // Fungus looks the variable up by this key, so the key must match the name the commands
        // use.
        amount.key = "AmountOfMushroomsToCheck";
        OnMessage(found, "First time analyzing",
            Cmd<LookAtEachOther>(found, c => { c.StartLooking = true; c.GoToPlayer = true; }),
            Cmd<UnknownMushroomHandler>(found, c => c.AddToMushroomCounter = true),
            Cmd<ShowMushroomCounter>(found),
            Cmd<LookAtEachOther>(found, c => c.WaitForPlayer = true));
        OnMessage(found, "Has unknown mushrooms",
            Cmd<LookAtEachOther>(found, c => c.StartLooking = true),
            Cmd<UnknownMushroomHandler>(found, c => c.AddToMushroomCounter = true),
            Cmd<LookAtEachOther>(found));
        var boletes = found.AddComponent<IntegerVariable>();
        boletes.key = "Boletes";
        // Only this block reads the Boletes variable, through LoadMushroomCount.
        OnMessage(found, "No unknowns",
            Cmd<LoadMushroomCount>(found, c => c.variable = boletes),
            Cmd<LookAtEachOther>(found));

        // A conversation on the path: the phone rings until the child answers it.
        var phone = Make("Phone", new Vector3(0, 0, 21)).AddComponent<AudioSource>();
        // A one-second 440 Hz tone looped, so it rings until something stops the source.
        phone.clip = Tone("Ringing", 1f, 440f);
        phone.loop = true;
        phone.outputAudioMixerGroup = sfxGroup;
        var talk = Make("DialogueZone", new Vector3(0, 0, 20));
        // A 6 by 2 by 2 trigger across the path at z 20, one metre before the phone.
        Zone(talk, new Vector3(6, 2, 2));
        talk.AddComponent<Flowchart>();
        talk.AddComponent<WaitIfTooFar>();
        var trigger = talk.AddComponent<DialogueTrigger>();
        // DialogueTrigger starts this block; its commands run in order, from walking to the other
        // character to walking on together.
        trigger.ParentBlock = NewBlock(talk, "Conversation",
            Cmd<WalkToCharacter>(talk),
            Cmd<SetCharacter>(talk, c => c.Character = SetCharacter.WhichCharacter.Child),
            Cmd<QueueMusic>(talk, c => { c.Clip = Tone("Conversation", 4f, 330f); c.Channel = 0; }),
            Cmd<PickUpPhone>(talk, c => c.audioSource = phone),
            Cmd<LookAtEachOther>(talk),
            Cmd<WalkTogether>(talk));

        // A letter beside the path, with its own animator.
        var letter = Make("LetterZone", new Vector3(-4, 0, 6));
        Zone(letter, new Vector3(2, 2, 2));
        var letterAnim = letter.AddComponent<Animator>();
        letter.AddComponent<Flowchart>();
        letter.AddComponent<DeleteIfTooFar>();
        var rustle = letter.AddComponent<AudioSource>();
        rustle.clip = Tone("Rustle", 1f, 0f, 0.5f);
        rustle.loop = true;
        // The letter's Read block reuses PickUpPhone, aimed at the rustle source instead of a
        // phone.
        var read = NewBlock(letter, "Read", Cmd<PickUpPhone>(letter, c => c.audioSource = rustle));
        // Open plays the animator's "Open" state, sets "Page" to 1, fires "Read" and then jumps to
        // the Read block.
        letter.AddComponent<LetterTrigger>().ParentBlock = NewBlock(letter, "Open",
            Cmd<PlayAnimState>(letter, c => { c.animator.Value = letterAnim; c.stateName.Value = "Open"; }),
            Cmd<SetAnimInteger>(letter, c => { c._animator.Value = letterAnim; c._parameterName.Value = "Page"; c.value.Value = 1; }),
            Cmd<SetAnimTrigger>(letter, c => { c._animator.Value = letterAnim; c._parameterName.Value = "Read"; }),
            Cmd<GoToBlock>(letter, c => c.BlockToExecute = read));

        // The say dialog's bubble follows whoever speaks.
        var dialog = Make("SayDialog", Vector3.zero);
        dialog.AddComponent<Canvas>();
        dialog.AddComponent<SayDialog>();
        var bubbles = dialog.AddComponent<AlignTextBubbles>();
        bubbles.Bubble = Make("Bubble", Vector3.zero, dialog).AddComponent<RectTransform>();
        bubbles.TextOffset = 0.2f;

        // Music, Steam and the looks of the forest.
        var music = Make("Music", Vector3.zero).AddComponent<SoundManager>();
        music.clip = Tone("ForestTheme", 8f, 220f);
        music.TargetGroup = musicGroup;
        music.TriggerChange = true;
        Make("SteamManager", Vector3.zero).AddComponent<SteamManager>();
        Make("SteamThings", Vector3.zero).AddComponent<LieveOmaSteamThings>();
        var brook = Make("Brook", new Vector3(5, 0, 12)).AddComponent<AudioSource>();
        brook.clip = Tone("Brook", 2f, 60f, 0.6f);
        brook.loop = true;
        brook.gameObject.AddComponent<ParticleSystem>();
        brook.gameObject.AddComponent<EmitOnSoundVolume>().aSource = brook;
        // This one material instance is given to both ReflectionCamera and TextureScroller, so
        // both act on the same material.
        var water = new Material(Shader.Find("Water"));
        var reflection = Make("ReflectionCamera", new Vector3(0, -1, 0));
        reflection.AddComponent<Camera>();
        var mirror = reflection.AddComponent<ReflectionCamera>();
        mirror.ReflectionMaterial = water;
        mirror.RenderTextureSize = new Vector2(0.5f, 0.5f);
        mirror.NewDistances = new Vector2(2, 20);
        mirror.NewColor = new Color(0.2f, 0.3f, 0.4f, 1);
        var winter = Make("WinterCamera", new Vector3(0, -1, 0));
        winter.AddComponent<Camera>();
        var winterMirror = winter.AddComponent<ReflectionCamera_Winter>();
        winterMirror.ReflectionMaterial = new Material(Shader.Find("Ice"));
        // A fixed 256 by 256 render texture with a 16-bit depth buffer.
        winterMirror.renderTexture = new RenderTexture(256, 256, 16);
        winterMirror.NewDistances = new Vector2(1, 10);
        winterMirror.NewColor = Color.white;
        var settings = Make("Winter", Vector3.zero).AddComponent<WinterSettings>();
        settings.fogcolor = new Color(0.8f, 0.85f, 0.9f, 1);
        settings.fogDistance = new Vector2(5, 60);
        var scroller = Make("Water", new Vector3(5, 0, 12)).AddComponent<TextureScroller>();
        scroller.material = water;
        scroller.Direction = new Vector2(0.1f, 0.05f);
        Make("Trees", Vector3.zero).AddComponent<VertexDeformFramerate>().FauxFixeMaterial = new Material(Shader.Find("Leaves"));
        // Raised to y 1.1, the 2 m tall trigger spans y 0.1 to 2.1. Its animator's "Open" bool
        // appears in Snapshot's flags.
        var gate = Make("Gate", new Vector3(0, 1.1f, 28));
        Zone(gate, new Vector3(4, 2, 1));
        var gateAnimation = gate.AddComponent<TriggerAnimation>();
        gateAnimation.animator = gate.AddComponent<Animator>();
        gateAnimation.BoolName = "Open";
        var trailer = Make("Trailer", new Vector3(0, 0, 34));
        var trailerZone = Make("TrailerZone", new Vector3(0, 1.1f, 32));
        Zone(trailerZone, new Vector3(4, 2, 1));
        // The trailer at z 34 starts hidden, and this zone two metres before it holds it as obj;
        // Snapshot reports it only once it can be found.
        trailerZone.AddComponent<TrailerAppear>().obj = trailer;
        var preview = Make("Preview", Vector3.zero);
        preview.AddComponent<Animator>();
        preview.AddComponent<PreviewScript>();
        Make("FPS", Vector3.zero).AddComponent<FPSDisplay>();
        Finish(movement.ClickToMoveCircle, trailer);
        // Play comes after Finish because both sources' objects are inactive until then.
        phone.Play();
        brook.Play();
    }

    static void Credits()
    {
        var credits = Make("Credits", Vector3.zero);
        credits.AddComponent<Canvas>();
        credits.AddComponent<Animator>();
        var fog = credits.AddComponent<global::Credits>();
        // The fog closes in at 40 with a dark blue colour.
        fog.FogEnd = 40f;
        fog.FogColor = new Color(0.1f, 0.1f, 0.2f, 1);
        Ui<Text>("CreditsText", credits).text = "Thank you for playing";
        Make("Roll", Vector3.zero, credits).AddComponent<FadeCredits>();
        // Sits on the same object as the Animator and reaches FadeCredits on the child "Roll"
        // through GetComponentInChildren.
        credits.AddComponent<FadeAnimationEvents>();
        Finish();
    }
}

/// <summary>
/// The host's part of the walk clip: root motion forward at the animator's MovementSpeed, and the
/// clip's footstep events. Runs after the scripts' Update, before OnAnimatorMove.
/// </summary>
[DefaultExecutionOrder(1000)]
public class RootMotion : MonoBehaviour
{
    public float MetresPerSecond = 3f;
    public float StepInterval = 0.35f;
    float stepTime;
    bool left;

    void Update()
    {
        var anim = GetComponent<Animator>();
        var pace = anim.GetFloat("MovementSpeed");
        // At pace 1 the object moves 3 m/s forward, which is 0.05 m per 1/60 s frame.
        anim.deltaPosition = transform.forward * pace * MetresPerSecond * Time.deltaTime;
        // The timer also runs while standing, so the first step after starting to walk can come on
        // the very first frame above 0.15.
        stepTime += Time.deltaTime;
        if (pace > 0.15f && stepTime >= StepInterval)
        {
            stepTime = 0f;
            // Steps alternate right and left, starting with the right. DontRequireReceiver lets
            // the grandmother, who has no Footsteps, carry this too.
            SendMessage(left ? "LeftFootstep" : "RightFootstep", SendMessageOptions.DontRequireReceiver);
            left = !left;
        }
    }
}

/// <summary>
/// The host's part of the credits' fade clip: two seconds after "FadeOut" is set, its closing
/// event calls FadeCredits.BackToMenu.
/// </summary>
public class FadeAnimationEvents : MonoBehaviour
{
    float fading;

    void Update()
    {
        if (GetComponent<Animator>().GetBool("FadeOut"))
        {
            // The time adds up only while "FadeOut" is true and is not reset when it turns false.
            fading += Time.deltaTime;
            if (fading >= 2f)
            {
                // Negative infinity never reaches 2 again, so BackToMenu is called only once.
                fading = float.NegativeInfinity;
                GetComponentInChildren<FadeCredits>().BackToMenu();
            }
        }
    }
}

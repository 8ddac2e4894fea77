/*
 * Runs the in-game pause and options menu. Start loads saved settings from PlayerPrefs into the
 * sliders and toggles, and fills one text label per movement action with its keyboard keys. Each
 * frame, CheckOptions lets the Pause action call Options, which flips an Animator bool and then
 * freezes or resumes play: it sets the time scale, raises or clears pause flags on the player,
 * camera director and mouse rotator, and shows or later hides the canvas. While paused, Update
 * switches between mouse-cursor and controller navigation, and watches an InControl rebind until
 * it ends so it can refresh that label and save. BackToMenu only sets a flag; Update then runs the
 * fade and loads scene 0.
 */
using System.Collections.Generic;
using Fungus;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class InGameOptions : MonoBehaviour
{
    /// <summary>
    /// Public, but Start replaces it with the PlayerMovement's bindings, so any value set in the
    /// Inspector is not kept.
    /// </summary>
    public ControlBindings playerBindings;

    PlayerMovement playerMovement;

    public GameObject FirstOptionsBtn;
    /// <summary>
    /// Name of the bool parameter on ListeningForBindingAnimator that stays true while a rebind
    /// listen is in progress.
    /// </summary>
    const string listen = "Listen";
    /// <summary>
    /// Name of the bool parameter on this object's own Animator that Options flips; its value after
    /// the flip decides whether the menu opens or closes.
    /// </summary>
    const string BoolToSwitch = "Options";
    /// <summary>
    /// Written only by Options; Update and CheckOptions read it to choose between paused and
    /// unpaused behaviour.
    /// </summary>
    [HideInInspector]
    public bool GamePaused = false;
    public Slider MusicVolume;
    public Slider SfxVolume;
    public Slider CameraRotationSpeed;
    public Toggle InvertCam;
    public Toggle PointAndClick;
    public Animator ListeningForBindingAnimator;
    /// <summary>
    /// The action whose rebind listen Update is tracking, or null when none is being tracked; it is
    /// set when an action starts listening and cleared once that action's label is refreshed.
    /// </summary>
    PlayerAction CurrentlyListeningToAction = null;


    public Text Left;
    public Text Right;
    public Text Up;
    public Text Down;
    public Text Interact;
    public Text Run;

    public UnityEngine.Audio.AudioMixer Mixer;

    /// <summary>
    /// Set by BackToMenu; while it is true, each Update call runs DoFadeOut, until the fade
    /// callback clears it.
    /// </summary>
    bool FadeOut = false;

    public CursorAnimation cursor;
    private Canvas canvas;
    private GraphicRaycaster raycaster;
    private InControlInputModule inputModule;
    private CameraController cameraController;
    /// <summary>
    /// Blocks reported by the flowcharts at Start; CheckOptions will not open the menu while any of
    /// them is executing.
    /// </summary>
    private List<Block> blocks = new List<Block>();
    Flowchart[] charts;

    void Start()
    {
        cameraController = CameraController.GetInstance();
        // Flowcharts are found once here, so any flowchart created later is not checked by
        // CheckOptions.
        charts = FindObjectsOfType<Flowchart>();

        foreach (var flowchart in charts)
        {
            var b = flowchart.GetCurrentBlocks();
            blocks.AddRange(b);
        }

        inputModule = FindObjectOfType<InControlInputModule>();
        canvas = GetComponent<Canvas>();
        raycaster = GetComponent<GraphicRaycaster>();

        // Hides the menu half a second after start. Invoke finds the method by its string name, so
        // renaming DisableCanvasEtc breaks this without any compile error.
        Invoke("DisableCanvasEtc", 0.5f);
        playerMovement = FindObjectOfType<PlayerMovement>();
        // Needs a PlayerMovement in the scene; without one, this line throws and the rest of Start
        // does not run.
        playerBindings = playerMovement.playerBindings;
        // A stored 0, or no stored value, means the camera is not inverted; any other stored int
        // turns the toggle on.
        if (PlayerPrefs.GetInt("InvertedCam", 0) == 0)
            InvertCam.isOn = false;
        else
            InvertCam.isOn = true;

        // PointAndClick is optional, so its toggle is only set when it is assigned.
        if (PointAndClick != null)
        {
            if (PlayerPrefs.GetInt("PointAndClick", 0) == 0)
                PointAndClick.isOn = false;
            else
                PointAndClick.isOn = true;
        }

        // When nothing has been saved yet, music starts at 0.69 and effects at 0.4 on the sliders.
        MusicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 0.69f);
        SfxVolume.value = PlayerPrefs.GetFloat("SfxVolume", 0.4f);

        // The saved rotation speed defaults to 1.
        CameraRotationSpeed.value = PlayerPrefs.GetFloat("RotationSpeed", 1);

        // Each label lists only the action's keyboard bindings, joined by ", ". For example,
        // bindings [LeftStickLeft, A, LeftArrow] skip the stick and give "A", then "A, LeftArrow".
        // The same loop appears for every action here, in Update and in ResetBindings.
        Left.text = string.Empty;
        for (var i = 0; i < playerBindings.Left.Bindings.Count; i++)
        {
            if (playerBindings.Left.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Left.text != string.Empty)
                    Left.text += ", ";
                Left.text += playerBindings.Left.Bindings[i].Name;
            }

        }

        Right.text = string.Empty;
        for (var i = 0; i < playerBindings.Right.Bindings.Count; i++)
        {

            if (playerBindings.Right.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Right.text != string.Empty)
                    Right.text += ", ";
                Right.text += playerBindings.Right.Bindings[i].Name;
            }

        }

        Up.text = string.Empty;
        for (var i = 0; i < playerBindings.Up.Bindings.Count; i++)

        {
            if (playerBindings.Up.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Up.text != string.Empty)
                    Up.text += ", ";
                Up.text += playerBindings.Up.Bindings[i].Name;
            }

        }

        Down.text = string.Empty;
        for (var i = 0; i < playerBindings.Down.Bindings.Count; i++)

        {


            if (playerBindings.Down.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Down.text != string.Empty)
                    Down.text += ", ";
                Down.text += playerBindings.Down.Bindings[i].Name;
            }
        }

        Interact.text = string.Empty;

        for (var i = 0; i < playerBindings.Interact.Bindings.Count; i++)

        {


            if (playerBindings.Interact.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Interact.text != string.Empty)
                    Interact.text += ", ";
                Interact.text += playerBindings.Interact.Bindings[i].Name;
            }
        }

        Run.text = string.Empty;

        for (var i = 0; i < playerBindings.Run.Bindings.Count; i++)

        {

            if (playerBindings.Run.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Run.text != string.Empty)
                    Run.text += ", ";
                Run.text += playerBindings.Run.Bindings[i].Name;
            }
        }
        
        // Rebind listening ignores controllers, so a listen can only capture non-controller input.
        // The Assign_ methods re-add the gamepad defaults by hand for this reason.
        playerBindings.ListenOptions.IncludeControllers = false;

        // Replaces the Inspector value with the first CursorAnimation found in the scene.
        cursor = FindObjectOfType<CursorAnimation>();
    }


    /// <summary>
    /// The value 0 freezes scaled time, which includes pending Invoke calls; Update still runs at
    /// that value.
    /// </summary>
    void SetTimeScale(float t)
    {
        Time.timeScale = t;
    }

    void Update()
    {
        // Cursor handling and rebind tracking happen only while the menu is open.
        if (GamePaused)
        {
            // If the last input came from the mouse or keyboard, the cursor is shown and the UI
            // selection is cleared. Otherwise the cursor is hidden and FirstOptionsBtn is selected
            // so a controller can navigate. The activeSelf checks make each switch happen once,
            // not every frame.
            if (playerBindings.LastInputType == BindingSourceType.MouseBindingSource ||
                playerBindings.LastInputType == BindingSourceType.KeyBindingSource)
            {
                if (!cursor.gameObject.activeSelf)
                {
                    Debug.Log("enabling cursor");
                    EventSystem.current.SetSelectedGameObject(null);
                    inputModule.allowMouseInput = true;
                    cursor.gameObject.SetActive(true);
                }
            }
            else
            {
                if (cursor.gameObject.activeSelf)
                {
                    Debug.Log("disabling cursor");
                    inputModule.allowMouseInput = false;
                    cursor.gameObject.SetActive(false);
                    EventSystem.current.SetSelectedGameObject(FirstOptionsBtn);
                }
            }
            // The loop has no break, so if several actions are listening, the one found last is
            // the one tracked.
            if (CurrentlyListeningToAction == null)
            {
                foreach (var action in playerBindings.Actions)
                {
                    if (action.IsListeningForBinding)
                    {
                        ListeningForBindingAnimator.SetBool(listen, true);
                        CurrentlyListeningToAction = action;
                    }
                }
            }
            else
            {
                // A listen has ended, either because a key was captured or because it was
                // cancelled. The animator bool makes the label refresh happen only once.
                if (!CurrentlyListeningToAction.IsListeningForBinding)
                {
                    if (ListeningForBindingAnimator.GetBool(listen))
                    {
                        ListeningForBindingAnimator.SetBool(listen, false);
                        // There is one branch for each of the six labelled actions. Each branch
                        // rebuilds its label, stops tracking, saves the bindings, and returns
                        // early, so CheckOptions and the fade are skipped for that frame.
                        if (CurrentlyListeningToAction == playerBindings.Left)
                        {
                            Left.text = string.Empty;
                            for (var i = 0; i < playerBindings.Left.Bindings.Count; i++)
                            {
                                if (playerBindings.Left.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
                                {
                                    if (Left.text != string.Empty)
                                        Left.text += ", ";
                                    Left.text += playerBindings.Left.Bindings[i].Name;
                                }
                            }
                            CurrentlyListeningToAction = null;
                            playerMovement.SaveBindings();
                            return;
                        }
                        if (CurrentlyListeningToAction == playerBindings.Right)
                        {
                            Right.text = string.Empty;
                            for (var i = 0; i < playerBindings.Right.Bindings.Count; i++)
                            {
                                if (playerBindings.Right.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
                                {
                                    if (Right.text != string.Empty)
                                        Right.text += ", ";
                                    Right.text += playerBindings.Right.Bindings[i].Name;
                                }
                            }
                            CurrentlyListeningToAction = null;
                            playerMovement.SaveBindings();
                            return;
                        }
                        if (CurrentlyListeningToAction == playerBindings.Up)
                        {
                            Up.text = string.Empty;
                            for (var i = 0; i < playerBindings.Up.Bindings.Count; i++)
                            {
                                if (playerBindings.Up.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
                                {
                                    if (Up.text != string.Empty)
                                        Up.text += ", ";
                                    Up.text += playerBindings.Up.Bindings[i].Name;
                                }
                            }
                            CurrentlyListeningToAction = null;
                            playerMovement.SaveBindings();
                            return;
                        }
                        if (CurrentlyListeningToAction == playerBindings.Down)
                        {
                            Down.text = string.Empty;
                            for (var i = 0; i < playerBindings.Down.Bindings.Count; i++)
                            {
                                if (playerBindings.Down.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
                                {
                                    if (Down.text != string.Empty)
                                        Down.text += ", ";
                                    Down.text += playerBindings.Down.Bindings[i].Name;
                                }
                            }
                            CurrentlyListeningToAction = null;
                            playerMovement.SaveBindings();
                            return;
                        }
                        if (CurrentlyListeningToAction == playerBindings.Run)
                        {
                            Run.text = string.Empty;
                            for (var i = 0; i < playerBindings.Run.Bindings.Count; i++)
                            {
                                if (playerBindings.Run.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
                                {
                                    if (Run.text != string.Empty)
                                        Run.text += ", ";
                                    Run.text += playerBindings.Run.Bindings[i].Name;
                                }
                            }
                            CurrentlyListeningToAction = null;
                            playerMovement.SaveBindings();
                            return;
                        }
                        if (CurrentlyListeningToAction == playerBindings.Interact)
                        {
                            Interact.text = string.Empty;
                            for (var i = 0; i < playerBindings.Interact.Bindings.Count; i++)
                            {
                                if (playerBindings.Interact.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
                                {
                                    if (Interact.text != string.Empty)
                                        Interact.text += ", ";
                                    Interact.text += playerBindings.Interact.Bindings[i].Name;
                                }
                            }
                            CurrentlyListeningToAction = null;
                            playerMovement.SaveBindings();
                            return;
                        }
                    }
                }
            }
        }
        // Runs every frame, paused or not, so the Pause action can both open and close the menu.
        CheckOptions();
        if (FadeOut)
            DoFadeOut();
    }

    /// <summary>
    /// Marks the camera as waiting and sets a black 32×32 texture as the fade texture. Fade is
    /// called with 1 and 1.5, and its callback clears waiting, loads build index 0 and resets
    /// FadeOut.
    /// </summary>
    void DoFadeOut()
    {
        cameraController.waiting = true;
        cameraController.screenFadeTexture = CameraController.CreateColorTexture(Color.black, 32, 32);
        cameraController.Fade(1f, 1.5f, () =>
        {
            cameraController.waiting = false;
            SceneManager.LoadScene(0);
            FadeOut = false;
        });
    }

    void CheckOptions()
    {
        // Opening the menu needs the Pause action pressed, the player not busy, and no tracked
        // Fungus block executing. An executing block makes the method return without opening.
        if (!GamePaused && playerMovement.playerBindings.Pause.WasPressed && !playerMovement.IsBusy)
        {
            foreach (var flowchart in charts)

            {
                if (flowchart.HasExecutingBlocks(blocks.ToArray()))
                    return;

            }
            Options();
        }
        else
        {
            // Closing needs only the Pause press. Options sets IsBusy to true while paused, so
            // IsBusy cannot be used as a check here.
            if (GamePaused && playerMovement.playerBindings.Pause.WasPressed)
            {
                Options();
            }
        }
    }

    public void Options()
    {

        // Flips the bool first and then reads it back. The two ifs below test opposite values of
        // the same bool, so exactly one of them runs per call.
        GetComponent<Animator>().SetBool(BoolToSwitch, !GetComponent<Animator>().GetBool(BoolToSwitch));
        if (GetComponent<Animator>().GetBool(BoolToSwitch))
        {
            // GetComponentInChildren<Transform> returns this object's own Transform, and
            // enumerating a Transform visits its direct children. So this turns on every direct
            // child except the cursor, whose visibility Update controls.
            foreach (Transform item in GetComponentInChildren<Transform>())
            {
                if (item.gameObject != cursor.gameObject)
                    item.gameObject.SetActive(true);
            }
            if (!canvas.enabled)
            {
                canvas.enabled = raycaster.enabled = true;
            }
            var Rotator = FindObjectOfType<SimpleMouseRotator>();
            var CamDirector = FindObjectOfType<CameraDirector>();

            // This chained assignment sets all four pause flags to true. It throws if there is no
            // SimpleMouseRotator or CameraDirector in the scene.
            playerMovement.IsBusy = GamePaused = CamDirector.GamePaused = Rotator.GamePaused = true;

            // Selects the first button so a controller can navigate the menu straight away.
            FindObjectOfType<EventSystem>().SetSelectedGameObject(FirstOptionsBtn);
            SetTimeScale(0f);
        }
        if (!GetComponent<Animator>().GetBool(BoolToSwitch))
        {

            var Rotator = FindObjectOfType<SimpleMouseRotator>();
            var CamDirector = FindObjectOfType<CameraDirector>();

            playerMovement.IsBusy = GamePaused = CamDirector.GamePaused = Rotator.GamePaused = false;

            if (PointAndClick != null)
            {
                // Click-to-move is applied to the player only when the menu closes;
                // Set_PointAndClick just stores the preference.
                playerMovement.clickToMove = PointAndClick.isOn;
            }
            // The canvas is hidden half a second later. Invoke uses scaled time, so this delay
            // only passes because the time scale is set to 1 on the next line.
            Invoke("DisableCanvasEtc", 0.5f);
            SetTimeScale(1f);
        }
    }

    /// <summary>
    /// Turns off every direct child, including the cursor, then clears the UI selection and
    /// disables the canvas and raycaster so the hidden menu stops receiving clicks.
    /// </summary>
    void DisableCanvasEtc()
    {
        foreach (Transform item in GetComponentInChildren<Transform>())
        {
            item.gameObject.SetActive(false);
        }
        FindObjectOfType<EventSystem>().SetSelectedGameObject(null);
        if (canvas.enabled)
            canvas.enabled = raycaster.enabled = false;
    }

    /// <summary>
    /// Resets all actions to their defaults, rebuilds all six labels from the result, and saves.
    /// </summary>
    public void ResetBindings()
    {
        playerBindings.Reset();
        Left.text = string.Empty;
        for (var i = 0; i < playerBindings.Left.Bindings.Count; i++)
        {
            if (playerBindings.Left.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Left.text != string.Empty)
                    Left.text += ", ";
                Left.text += playerBindings.Left.Bindings[i].Name;
            }
        }
        Right.text = string.Empty;
        for (var i = 0; i < playerBindings.Right.Bindings.Count; i++)
        {
            if (playerBindings.Right.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Right.text != string.Empty)
                    Right.text += ", ";
                Right.text += playerBindings.Right.Bindings[i].Name;
            }
        }
        Up.text = string.Empty;
        for (var i = 0; i < playerBindings.Up.Bindings.Count; i++)
        {
            if (playerBindings.Up.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Up.text != string.Empty)
                    Up.text += ", ";
                Up.text += playerBindings.Up.Bindings[i].Name;
            }
        }
        Down.text = string.Empty;
        for (var i = 0; i < playerBindings.Down.Bindings.Count; i++)
        {
            if (playerBindings.Down.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Down.text != string.Empty)
                    Down.text += ", ";
                Down.text += playerBindings.Down.Bindings[i].Name;
            }
        }
        Interact.text = string.Empty;
        for (var i = 0; i < playerBindings.Interact.Bindings.Count; i++)
        {
            if (playerBindings.Interact.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Interact.text != string.Empty)
                    Interact.text += ", ";
                Interact.text += playerBindings.Interact.Bindings[i].Name;
            }
        }
        Run.text = string.Empty;
        for (var i = 0; i < playerBindings.Run.Bindings.Count; i++)
        {
            if (playerBindings.Run.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource)
            {
                if (Run.text != string.Empty)
                    Run.text += ", ";
                Run.text += playerBindings.Run.Bindings[i].Name;
            }
        }

        playerMovement.SaveBindings();
    }

    /// <summary>
    /// Each Assign_ method clears the action, starts a listen, and then adds back its gamepad
    /// default. Because the listen excludes controllers, only that default keeps the action on a
    /// controller. Update notices the listen and saves when it ends.
    /// </summary>
    public void Assign_Move_Left()
    {
        playerBindings.Left.ClearBindings();
        playerBindings.Left.ListenForBinding();
        playerBindings.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
    }
    public void Assign_Move_Right()
    {

        playerBindings.Right.ClearBindings();
        playerBindings.Right.ListenForBinding();
        playerBindings.Right.AddDefaultBinding(InputControlType.LeftStickRight);
    }
    public void Assign_Move_Up()
    {
        playerBindings.Up.ClearBindings();
        playerBindings.Up.ListenForBinding();
        playerBindings.Up.AddDefaultBinding(InputControlType.LeftStickUp);
    }
    public void Assign_Move_Down()
    {
        playerBindings.Down.ClearBindings();

        playerBindings.Down.ListenForBinding();
        playerBindings.Down.AddDefaultBinding(InputControlType.LeftStickDown);
    }
    public void Assign_Run()
    {
        playerBindings.Run.ClearBindings();
        playerBindings.Run.ListenForBinding();
        playerBindings.Run.AddDefaultBinding(InputControlType.LeftTrigger);
        // Run gets both triggers as its gamepad defaults.
        playerBindings.Run.AddDefaultBinding(InputControlType.RightTrigger);
    }
    public void Assign_Interact()
    {
        playerBindings.Interact.ClearBindings();

        playerBindings.Interact.ListenForBinding();
        // Interact gets all four face buttons as its gamepad defaults.
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action1);
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action2);
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action3);
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action4);

    }

    /// <summary>
    /// Saves the slider value to the "RotationSpeed" pref first, then calls SetRotationSpeed, which
    /// takes no argument, on the first SimpleMouseRotator found.
    /// </summary>
    public void Set_CameraRotation()
    {
        PlayerPrefs.SetFloat("RotationSpeed", CameraRotationSpeed.value);
        FindObjectOfType<SimpleMouseRotator>().SetRotationSpeed();
    }

    public void Set_MusicVolume()
    {
        // Sets the mixer's "Music_Vol" parameter in decibels and stores the raw slider value,
        // which Start loads back. For example, 0.5 becomes about −6.02 dB.
        Mixer.SetFloat("Music_Vol", LinearToDecibel(MusicVolume.value));
        PlayerPrefs.SetFloat("MusicVolume", MusicVolume.value);
    }
    public void Set_SfxVolume()
    {
        // Same as the music setting, using "SFX_Vol". The default 0.4 becomes about −7.96 dB.
        Mixer.SetFloat("SFX_Vol", LinearToDecibel(SfxVolume.value));
        PlayerPrefs.SetFloat("SfxVolume", SfxVolume.value);
    }
    /// <summary>
    /// Stores the toggle as 1 or 0; Start reads it back with 0 meaning off.
    /// </summary>
    public void Set_PointAndClick()
    {
        if (PointAndClick.isOn)
            PlayerPrefs.SetInt("PointAndClick", 1);
        else
            PlayerPrefs.SetInt("PointAndClick", 0);
    }



    public void BackToMenu()
    {


        // Restores normal time first, because the menu set the time scale to 0.
        SetTimeScale(1f);
        var soundmanagers = FindObjectsOfType<SoundManager>();
        foreach (var item in soundmanagers)
        {
            // Clears the flag on every SoundManager before the fade loads scene 0.
            item.DonotDestroyOnLoad = false;
        }
        // Update picks this flag up on the next frame and starts DoFadeOut.
        FadeOut = true;
    }

    public void InvertCamera()
    {

        // When inverted, mouse negative X and right-stick-left drive CameraRight instead of
        // CameraLeft, and the positive directions drive CameraLeft. The else branch restores the
        // normal pairing.
        if (InvertCam.isOn)
        {
            playerBindings.CameraLeft.ClearBindings();
            playerBindings.CameraRight.ClearBindings();
            playerBindings.CameraRight.AddDefaultBinding(Mouse.NegativeX);
            playerBindings.CameraLeft.AddDefaultBinding(Mouse.PositiveX);
            playerBindings.CameraRight.AddDefaultBinding(InputControlType.RightStickLeft);
            playerBindings.CameraLeft.AddDefaultBinding(InputControlType.RightStickRight);
            PlayerPrefs.SetInt("InvertedCam", 1);
        }
        else
        {
            playerBindings.CameraLeft.ClearBindings();
            playerBindings.CameraRight.ClearBindings();
            playerBindings.CameraLeft.AddDefaultBinding(Mouse.NegativeX);
            playerBindings.CameraRight.AddDefaultBinding(Mouse.PositiveX);
            playerBindings.CameraLeft.AddDefaultBinding(InputControlType.RightStickLeft);
            playerBindings.CameraRight.AddDefaultBinding(InputControlType.RightStickRight);
            PlayerPrefs.SetInt("InvertedCam", 0);
        }
        // The pref stores the toggle state, and SaveBindings persists the rebuilt camera bindings.
        playerMovement.SaveBindings();

    }

    /// <summary>
    /// Converts a linear gain to decibels as 20·log10(x), so 1 gives 0 dB and 0.1 gives −20 dB.
    /// </summary>
    private float LinearToDecibel(float linear)
    {
        float dB;

        // log10(0) is negative infinity, so zero is mapped to a −144 dB floor instead.
        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -144.0f;

        return dB;
    }
}

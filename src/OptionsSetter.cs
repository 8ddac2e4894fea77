/*
 * Drives an options menu. OnEnable makes sure an InControlManager exists, builds the default
 * control bindings and overlays any set saved in PlayerPrefs; Unity runs OnEnable before Start,
 * which Start relies on. Start copies stored preferences into the UI widgets, writes the keyboard
 * key names into one label per action, fills the resolution dropdown, then applies volume and
 * resolution. Update watches for an action entering listen mode, drives the listen animator and,
 * when the new key is taken, refreshes that action's label and saves. The public Set_ and Assign_
 * methods write one setting each to PlayerPrefs or to the bindings and apply it at once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using InControl;
using UnityEngine.Audio;

public class OptionsSetter : MonoBehaviour{
    /// <summary>
    /// Created fresh in every OnEnable and destroyed in every OnDisable; every other method reads
    /// it, so it is valid only while the component is enabled.
    /// </summary>
    public ControlBindings playerBindings;

    /// <summary>
    /// Last serialized binding string, set when bindings are loaded and each time they are saved.
    /// </summary>
    string saveData;

	//Game Settings
    public Slider MusicVolume, SfxVolume, CameraRotationSpeed;
    /// <summary>
    /// Each toggle mirrors a PlayerPrefs int where 0 means off and any other value means on.
    /// </summary>
    public Toggle InvertCam, PointAndClick, Fullscreen;
    public Dropdown Dropdown_Resolutions;
    public AudioMixer Mixer;

    /// <summary>
    /// Filled in Start with one "width x height" string per entry of resolutions, in the same
    /// order, so a dropdown index is also an index into resolutions.
    /// </summary>
    List<string> resolutionText;

    /// <summary>
    /// ListeningForBindingAnimator's Listen bool is true while a rebind is pending;
    /// optionsAnimator's Options bool gates all work in Update.
    /// </summary>
    public Animator ListeningForBindingAnimator, optionsAnimator;

    /// <summary>
    /// The action whose rebind Update is tracking; null means no rebind is tracked and Update scans
    /// for one.
    /// </summary>
    PlayerAction CurrentlyListeningToAction;

    public Text Left, Right, Up, Down, Interact, Run;

	/// <summary>
	/// Taken from Screen.resolutions in Start; Set_Resolution indexes it with the dropdown value.
	/// </summary>
	Resolution[] resolutions;

    /// <summary>
    /// Animator parameter names, which must match the parameters defined in the two animator
    /// controllers.
    /// </summary>
    const string animatorOptions = "Options", bindingListen = "Listen";

    void OnEnable(){
		//Controls
		if(FindObjectOfType<InControlManager>() == false){
			// With no manager in the scene one is created and marked to survive scene loads, so a
			// later OnEnable finds it and does not make a second one.
			var inControlManagerGameObject = new GameObject( "InControl" );
			var inControlManager = inControlManagerGameObject.AddComponent<InControlManager>();

			inControlManager.dontDestroyOnLoad = true;

		}
		// Defaults come first so LoadBindings only overlays what was saved; with no saved key the
		// defaults stay as they are.
		playerBindings = ControlBindings.DefaultControlBindings();

        LoadBindings();
    }

    void OnDisable(){
        // Releases the set built in OnEnable so the next OnEnable starts from fresh defaults.
        playerBindings.Destroy();
    }

    void LoadBindings(){
        // LoadBindings and SaveBindings must use the same key, or saved bindings are never found
        // again.
        if(PlayerPrefs.HasKey("lieve oma Bindings")){
            saveData = PlayerPrefs.GetString("lieve oma Bindings");
            playerBindings.Load(saveData);
        }
    }
    public void SaveBindings(){
        // Save serializes the whole binding set, so each call replaces the stored string in full.
        saveData = playerBindings.Save();
        PlayerPrefs.SetString("lieve oma Bindings", saveData);
    }

    void Start(){
        // The public optionsAnimator field is overwritten here with the Animator on this same
        // object.
        optionsAnimator = GetComponent<Animator>();

		//Toggles
		if(PlayerPrefs.GetInt("InvertedCam", 0) == 0){
			InvertCam.isOn = false;
		}else{
			InvertCam.isOn = true;
		}

		if(PlayerPrefs.GetInt("PointAndClick", 0) == 0){
			PointAndClick.isOn = false;
		}else{
			PointAndClick.isOn = true;
		}

		//Sliders
		CameraRotationSpeed.value = PlayerPrefs.GetFloat("RotationSpeed", 1);

		// With no saved keys the sliders start at 1 for rotation speed (set just above), 0.69 for
		// music and 0.4 for effects.
		MusicVolume.value = PlayerPrefs.GetFloat("MusicVolume", 0.69f);
		SfxVolume.value = PlayerPrefs.GetFloat("SfxVolume", 0.4f);



        // Builds a comma-separated list of keyboard bindings only, skipping mouse and controller
        // ones: two key bindings named A and B give "A, B", a single one gives just its name and
        // none leaves the label empty. The same pattern repeats for each action here, in Update
        // and in ResetBindings.
        Left.text = string.Empty;
        for(int i = 0; i < playerBindings.Left.Bindings.Count; i++){
            if(playerBindings.Left.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Left.text != string.Empty){
                    Left.text += ", ";
                }
                Left.text += playerBindings.Left.Bindings[i].Name;
            }
        }

        Right.text = string.Empty;
        for(int i = 0; i < playerBindings.Right.Bindings.Count; i++){
            if(playerBindings.Right.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Right.text != string.Empty){
                    Right.text += ", ";
                }
                Right.text += playerBindings.Right.Bindings[i].Name;
            }
        }

        Up.text = string.Empty;
        for(int i = 0; i < playerBindings.Up.Bindings.Count; i++){
            if(playerBindings.Up.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Up.text != string.Empty){
                    Up.text += ", ";
                }
                Up.text += playerBindings.Up.Bindings[i].Name;
            }
        }

        Down.text = string.Empty;
        for(int i = 0; i < playerBindings.Down.Bindings.Count; i++){
            if(playerBindings.Down.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Down.text != string.Empty){
                    Down.text += ", ";
                }
                Down.text += playerBindings.Down.Bindings[i].Name;
            }
        }

        Interact.text = string.Empty;
        for(int i = 0; i < playerBindings.Interact.Bindings.Count; i++){
            if(playerBindings.Interact.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Interact.text != string.Empty){
                    Interact.text += ", ";
                }
                Interact.text += playerBindings.Interact.Bindings[i].Name;
            }
        }

        Run.text = string.Empty;
        for(int i = 0; i < playerBindings.Run.Bindings.Count; i++){
            if(playerBindings.Run.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Run.text != string.Empty){
                    Run.text += ", ";
                }
                Run.text += playerBindings.Run.Bindings[i].Name;
            }
        }

        // Rebinding listens only to non-controller input; controller inputs are restored by
        // AddDefaultBinding in the Assign_ methods.
        playerBindings.ListenOptions.IncludeControllers = false;

		// resolution stuff

        #region Dropdown Resolutions

        Dropdown_Resolutions.ClearOptions();
        // The list is rebuilt on every Start so the options match the current screen's
        // resolutions.
        resolutionText = new List<string>();

		resolutions = Screen.resolutions;
        foreach(Resolution res in resolutions){      	
            resolutionText.Add(res.width + " x " + res.height);
        }

        Dropdown_Resolutions.AddOptions(resolutionText);

        // A stored index above the option count is replaced by the count and written back;
        // otherwise the stored index is used, which is 0 when none was ever saved.
        Dropdown_Resolutions.value = 0;
        if(PlayerPrefs.GetInt("Resolution") > resolutionText.Count){
            Dropdown_Resolutions.value = resolutionText.Count;
            PlayerPrefs.SetInt("Resolution", resolutionText.Count);
        }else{
            Dropdown_Resolutions.value = PlayerPrefs.GetInt("Resolution");
        }


        // Fullscreen defaults to on, since a missing key reads as 1 here.
        if(PlayerPrefs.GetInt("Fullscreen", 1) == 0){
            Fullscreen.isOn = false;
        }else{
            Fullscreen.isOn = true;
        }

        #endregion

		// Applies the loaded values at startup; Set_Resolution reads Fullscreen.isOn, so it must
		// run after the toggle is set above.
		Set_MusicVolume();
		Set_SfxVolume();
		Set_Resolution();
    }


    void Update(){
        // Nothing happens while the options animator's Options bool is false.
        if(optionsAnimator.GetBool(animatorOptions)){
            if(CurrentlyListeningToAction == null){
                // The loop does not stop at the first match, so if several actions were listening
                // at once the last one found is tracked.
                foreach(PlayerAction action in playerBindings.Actions){ // Check which action bind has been initiated
                    if(action.IsListeningForBinding){
                        ListeningForBindingAnimator.SetBool(bindingListen, true);
                        CurrentlyListeningToAction = action;
                    }
                }
            }else if(CurrentlyListeningToAction.IsListeningForBinding == false && ListeningForBindingAnimator.GetBool(bindingListen) == true){  //Check if bind has been assigned to the action
                    // Clearing the Listen bool first makes this branch run only once per rebind,
                    // since its condition needs the bool still true.
                    ListeningForBindingAnimator.SetBool(bindingListen, false);

						// Only the tracked action's label is rebuilt, then tracking is cleared so
						// the next rebind can be picked up, and the whole set is saved.
						if(CurrentlyListeningToAction == playerBindings.Left){
                        Left.text = string.Empty;
                        for(int i = 0; i < playerBindings.Left.Bindings.Count; i++){
                            if(playerBindings.Left.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                                if(Left.text != string.Empty){
                                    Left.text += ", ";
                                }
                                Left.text += playerBindings.Left.Bindings[i].Name;
                            }
                        }
                        CurrentlyListeningToAction = null;
                        SaveBindings();
                    }else if(CurrentlyListeningToAction == playerBindings.Right){
                        Right.text = string.Empty;
                        for(int i = 0; i < playerBindings.Right.Bindings.Count; i++){
                            if(playerBindings.Right.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                                if(Right.text != string.Empty){
                                    Right.text += ", ";
                                }
                                Right.text += playerBindings.Right.Bindings[i].Name;
                            }
                        }
                        CurrentlyListeningToAction = null;
                        SaveBindings();
                    }else if(CurrentlyListeningToAction == playerBindings.Up){
                        Up.text = string.Empty;
                        for(int i = 0; i < playerBindings.Up.Bindings.Count; i++){
                            if(playerBindings.Up.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                                if(Up.text != string.Empty){
                                    Up.text += ", ";
                                }
                                Up.text += playerBindings.Up.Bindings[i].Name;
                            }
                        }
                        CurrentlyListeningToAction = null;
                        SaveBindings();
                    }else if(CurrentlyListeningToAction == playerBindings.Down){
                        Down.text = string.Empty;
                        for(int i = 0; i < playerBindings.Down.Bindings.Count; i++){
                            if(playerBindings.Down.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                                if(Down.text != string.Empty){
                                    Down.text += ", ";
                                }
                                Down.text += playerBindings.Down.Bindings[i].Name;
                            }
                        }
                        CurrentlyListeningToAction = null;
                        SaveBindings();
                    }else if(CurrentlyListeningToAction == playerBindings.Run){
                        Run.text = string.Empty;
                        for(int i = 0; i < playerBindings.Run.Bindings.Count; i++){
                            if(playerBindings.Run.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                                if(Run.text != string.Empty){
                                    Run.text += ", ";
                                }
                                Run.text += playerBindings.Run.Bindings[i].Name;
                            }
                        }
                        CurrentlyListeningToAction = null;
                        SaveBindings();
                    }else if(CurrentlyListeningToAction == playerBindings.Interact){
                        Interact.text = string.Empty;
                        for(int i = 0; i < playerBindings.Interact.Bindings.Count; i++){
                            if(playerBindings.Interact.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                                if(Interact.text != string.Empty){
                                    Interact.text += ", ";
                                }
                                Interact.text += playerBindings.Interact.Bindings[i].Name;
                            }
                        }
                        CurrentlyListeningToAction = null;
                        SaveBindings();
                    }
            }
	    }
	}

    public void ResetBindings(){
        // Reset restores the defaults; every label is rebuilt and the set saved so the reset also
        // replaces the stored bindings.
        playerBindings.Reset();

        Left.text = string.Empty;
        for(int i = 0; i < playerBindings.Left.Bindings.Count; i++){
            if(playerBindings.Left.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Left.text != string.Empty){
                    Left.text += ", ";
                }
                Left.text += playerBindings.Left.Bindings[i].Name;
            }
        }

        Right.text = string.Empty;
        for(int i = 0; i < playerBindings.Right.Bindings.Count; i++){
            if(playerBindings.Right.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Right.text != string.Empty){
                    Right.text += ", ";
                }
                Right.text += playerBindings.Right.Bindings[i].Name;
            }
        }

        Up.text = string.Empty;
        for(int i = 0; i < playerBindings.Up.Bindings.Count; i++){
            if(playerBindings.Up.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Up.text != string.Empty){
                    Up.text += ", ";
                }
                Up.text += playerBindings.Up.Bindings[i].Name;
            }
        }

        Down.text = string.Empty;
        for(int i = 0; i < playerBindings.Down.Bindings.Count; i++){
            if(playerBindings.Down.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Down.text != string.Empty){
                    Down.text += ", ";
                }
                Down.text += playerBindings.Down.Bindings[i].Name;
            }
        }

        Interact.text = string.Empty;
        for(int i = 0; i < playerBindings.Interact.Bindings.Count; i++){
            if(playerBindings.Interact.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Interact.text != string.Empty){
                    Interact.text += ", ";
                }
                Interact.text += playerBindings.Interact.Bindings[i].Name;
            }
        }

        Run.text = string.Empty;
        for(int i = 0; i < playerBindings.Run.Bindings.Count; i++){
            if(playerBindings.Run.Bindings[i].BindingSourceType == BindingSourceType.KeyBindingSource){
                if(Run.text != string.Empty){
                    Run.text += ", ";
                }
                Run.text += playerBindings.Run.Bindings[i].Name;
            }
        }
        SaveBindings();
    }

    /// <summary>
    /// Clearing removes the controller default as well, and listening excludes controllers, so the
    /// stick binding is added back after listening starts.
    /// </summary>
    public void Assign_Move_Left(){
        playerBindings.Left.ClearBindings();
        playerBindings.Left.ListenForBinding();
        playerBindings.Left.AddDefaultBinding(InputControlType.LeftStickLeft);
    }
	public void Assign_Move_Right(){
        playerBindings.Right.ClearBindings();
        playerBindings.Right.ListenForBinding();
        playerBindings.Right.AddDefaultBinding(InputControlType.LeftStickRight);
    }
	public void Assign_Move_Up(){
        playerBindings.Up.ClearBindings();
        playerBindings.Up.ListenForBinding();
        playerBindings.Up.AddDefaultBinding(InputControlType.LeftStickUp);
    }
    public void Assign_Move_Down(){
        playerBindings.Down.ClearBindings();
        playerBindings.Down.ListenForBinding();
        playerBindings.Down.AddDefaultBinding(InputControlType.LeftStickDown);
    }

    /// <summary>
    /// Run gets both triggers back and Interact gets all four action buttons back, since
    /// ClearBindings removed them.
    /// </summary>
    public void Assign_Run(){
        playerBindings.Run.ClearBindings();
        playerBindings.Run.ListenForBinding();
        playerBindings.Run.AddDefaultBinding(InputControlType.LeftTrigger);
        playerBindings.Run.AddDefaultBinding(InputControlType.RightTrigger);
    }
    public void Assign_Interact(){
        playerBindings.Interact.ClearBindings();
        playerBindings.Interact.ListenForBinding();
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action1);
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action2);
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action3);
        playerBindings.Interact.AddDefaultBinding(InputControlType.Action4);
    }



    public void Set_PointAndClick(){
        // Stored as 1 or 0 to match how Start reads the toggle.
        if(PointAndClick.isOn){
            PlayerPrefs.SetInt("PointAndClick", 1);
        }else{
            PlayerPrefs.SetInt("PointAndClick", 0);
        }
    }
    public void Set_Resolution(){
        // Stores the chosen index, then applies that entry's width and height with the current
        // fullscreen toggle state.
        PlayerPrefs.SetInt("Resolution", Dropdown_Resolutions.value);
		Screen.SetResolution(resolutions[Dropdown_Resolutions.value].width, resolutions[Dropdown_Resolutions.value].height, Fullscreen.isOn);
    }

    public void Set_Fullscreen(){
        if(Fullscreen.isOn){
            PlayerPrefs.SetInt("Fullscreen", 1);
        }else{
            PlayerPrefs.SetInt("Fullscreen", 0);
        }
        // Reapplies the current resolution so the new fullscreen state takes effect immediately.
        Set_Resolution();
    }

    public void Set_CameraRotation(){
        // Only stored here; nothing in this class applies the speed.
        PlayerPrefs.SetFloat("RotationSpeed", CameraRotationSpeed.value);
    }
    
    public void Set_MusicVolume(){
		// Music_Vol and SFX_Vol must be exposed parameters on the mixer; the slider's linear value
		// is converted to decibels first.
		Mixer.SetFloat("Music_Vol", LinearToDecibel(MusicVolume.value));
        PlayerPrefs.SetFloat("MusicVolume", MusicVolume.value);
    }

    public void Set_SfxVolume(){
		Mixer.SetFloat("SFX_Vol", LinearToDecibel(SfxVolume.value));
        PlayerPrefs.SetFloat("SfxVolume", SfxVolume.value);
    }

    public void InvertCamera(){
        // Inverting swaps which camera action gets the mouse's negative X and the right stick's
        // left direction; the InvertedCam flag only restores the toggle in Start, while the
        // swapped bindings persist through SaveBindings.
        if(InvertCam.isOn){
            playerBindings.CameraLeft.ClearBindings();
            playerBindings.CameraRight.ClearBindings();
            playerBindings.CameraRight.AddDefaultBinding(Mouse.NegativeX);
            playerBindings.CameraLeft.AddDefaultBinding(Mouse.PositiveX);
            playerBindings.CameraRight.AddDefaultBinding(InputControlType.RightStickLeft);
            playerBindings.CameraLeft.AddDefaultBinding(InputControlType.RightStickRight);
            PlayerPrefs.SetInt("InvertedCam", 1);
        }else{
            playerBindings.CameraLeft.ClearBindings();
            playerBindings.CameraRight.ClearBindings();
            playerBindings.CameraLeft.AddDefaultBinding(Mouse.NegativeX);
            playerBindings.CameraRight.AddDefaultBinding(Mouse.PositiveX);
            playerBindings.CameraLeft.AddDefaultBinding(InputControlType.RightStickLeft);
            playerBindings.CameraRight.AddDefaultBinding(InputControlType.RightStickRight);
            PlayerPrefs.SetInt("InvertedCam", 0);
        }
		SaveBindings();
    }

    /// <summary>
    /// Converts a 0..1 gain to decibels with 20·log10: 1 gives 0 dB, 0.69 gives about -3.22 dB and
    /// 0.4 gives about -7.96 dB.
    /// </summary>
    float LinearToDecibel(float linear){
        float dB;

        // log10(0) is negative infinity, so zero maps to a fixed -144 dB floor.
        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -144.0f;

        return dB;
    }

}

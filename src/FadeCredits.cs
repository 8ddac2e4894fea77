/*
 * Drives the credits screen: sets up input bindings on enable, plays a fade-out animation on the
 * first player input, and can return to the menu scene.
 */
using UnityEngine;
using InControl;

public class FadeCredits : MonoBehaviour
{
    bool FadeOutTriggered;
    public ControlBindings playerBindings;
    string saveData;

    private void OnEnable()
    {
        // InControl bindings need a manager in the scene, so one is created when none exists and
        // kept alive across scene loads.
        if (!FindObjectOfType<InControlManager>())
        {
            GameObject newGameobject = new GameObject("InControl");
            InControlManager newMan = newGameobject.AddComponent<InControlManager>();
            newMan.dontDestroyOnLoad = true;
            Debug.Log("created incontrolmanager");
        }
        // Defaults are built first so that any keys missing from saved data keep a working
        // binding.
        playerBindings = ControlBindings.DefaultControlBindings();
        // load from existing keybindings
        LoadBindings();
    }

    private void OnDisable()
    {
        // The bindings object is rebuilt on every enable, so it is released here to match.
        playerBindings.Destroy();
    }

    void LoadBindings()
    {
        // With no saved entry under this key, the default bindings stay in place.
        if (PlayerPrefs.HasKey("lieve oma Bindings"))
        {
            saveData = PlayerPrefs.GetString("lieve oma Bindings");
            playerBindings.Load(saveData);
        }
    }

    public void SaveBindings()
    {
        // The serialized bindings go into the same key that LoadBindings reads from.
        saveData = playerBindings.Save();
        PlayerPrefs.SetString("lieve oma Bindings", saveData);
    }

    void Update ()
    {
        // check for user input
        if (!FadeOutTriggered)
        {
            // Any key, an interact or run release, movement or a camera-rotation release counts as
            // input to skip the credits.
            if (InputManager.AnyKeyIsPressed
            || playerBindings.Interact.WasReleased
            || playerBindings.Run.WasReleased
            || playerBindings.Move.HasChanged
            || playerBindings.CamRotationTrigger.WasReleased)
            {
                transform.root.gameObject.GetComponent<Animator>().SetBool("FadeOut", true);
                // Latching the flag sets the FadeOut parameter once and stops further input
                // checks.
                FadeOutTriggered = true;
            }
        }
    }

    public void BackToMenu()
    {
        // Scene index 0 in the build settings is loaded.
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }
}

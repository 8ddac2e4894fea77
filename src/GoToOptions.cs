/*
 * Flips the animator bool that shows the options panel and moves UI selection to the first button
 * of whichever menu is now shown; QuitGame exits the application.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class GoToOptions : MonoBehaviour
{
    public GameObject FirstOptionsBtn;
    public GameObject FirstStartMenuBtn;
    public string BoolToSwitch = "Options";

    public void Options()
    {
        GetComponent<Animator> ().SetBool (BoolToSwitch, !GetComponent<Animator> ().GetBool (BoolToSwitch));
        // Both checks read the bool after the flip.
        if (GetComponent<Animator>().GetBool(BoolToSwitch))
        {
            FindObjectOfType<EventSystem>().SetSelectedGameObject(FirstOptionsBtn);
        }
		if (!GetComponent<Animator>().GetBool(BoolToSwitch))
        {
            FindObjectOfType<EventSystem>().SetSelectedGameObject(FirstStartMenuBtn);
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}

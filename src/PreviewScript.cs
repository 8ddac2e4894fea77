/*
 * Persists across scene loads and raises an animator bool when the active scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreviewScript : MonoBehaviour 
{
    public bool AnimationBool;

    public string SceneName = string.Empty;

    public string BoolName = "NewScene";

    void Start () 
    {
        DontDestroyOnLoad (transform.root.gameObject);
        SceneName = SceneManager.GetActiveScene().name;
    }

    void Update ()
    {
        if (!AnimationBool)
        {
            // A change counts only while the animator's bool is false. The new name is then
            // recorded, so each scene triggers once.
            if (SceneManager.GetActiveScene().name != SceneName)
            {
                if (!GetComponent<Animator>().GetBool(BoolName))
                {
                    SceneName = SceneManager.GetActiveScene().name;
                    AnimationBool = true;
                }
            }
        }
        // Pushed every frame, so AnimationBool stays the animator's source.
        GetComponent<Animator>().SetBool(BoolName, AnimationBool);
    }
}

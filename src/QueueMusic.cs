/*
 * Fungus command that queues a clip on a channel of the scene's SoundManager, creating one on a
 * new object if none is found. It can also tie that manager to the active scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;


[Fungus.CommandInfo("Custom", 
                    "Queue Music", 
                    "pretty self-explanatory ok.", 
                    0)]
public class QueueMusic : Fungus.Command
{
    public AudioClip Clip;
    public int Channel;
    public bool DisableDontDestroyOnLoad;

	public override void OnEnter()
	{
		SoundManager manager = FindObjectOfType<SoundManager>();

		if(manager == null)
		{
			GameObject game = new GameObject("SoundManager");
			manager = game.AddComponent<SoundManager>();
		}

		manager.QueueAudio(Clip,Channel);

        if (DisableDontDestroyOnLoad)
        {
            // The flag is cleared as well as the object being moved back into the scene.
            manager.DonotDestroyOnLoad = false;
            // Moving it back into the loaded scene undoes a DontDestroyOnLoad already made.
            SceneManager.MoveGameObjectToScene(manager.gameObject, SceneManager.GetActiveScene());
        }

		Continue();
	}
}

/*
 * Watches for player idleness outside build indices 0 and 11, and after SecondsBeforePaused
 * seconds with no input sets the animator's "Paused" bool to show an idle screen. While paused,
 * holding the pause binding for over 3 seconds or staying paused for over 10 seconds fades the
 * camera to black, unlocks the cursor and loads scene 0. Movement, camera, run or interact input,
 * or the player or grandma being busy, restarts the idle count.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Fungus;

public class FestivalInterface : MonoBehaviour
{
    public int SecondsBeforePaused;

    float idleTime = 0, pauseHeldTime = 0, pausedTime = 0;

    bool Paused;
    Animator anim;
    PlayerMovement Player;
    Grandma grandma;

    const string paused = "Paused";
    void OnEnable()
    {
        Paused = false;
        idleTime = pauseHeldTime = pausedTime = 0;
        // Scenes 0 and 11 get no references here; Update destroys the object in those scenes
        // before anim or Player are used.
        if (SceneManager.GetActiveScene().buildIndex != 0 && SceneManager.GetActiveScene().buildIndex != 11)
        {
            grandma = FindObjectOfType<Grandma>();
            Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
            anim = GetComponent<Animator>();
            anim.SetBool(paused, false);
        }
    }

    void OnDisable()
    {
        Paused = false;
        idleTime = pauseHeldTime = pausedTime = 0;
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0 || SceneManager.GetActiveScene().buildIndex == 11)
        {
            Destroy(gameObject);
        }
        else
        {
            if(Player == null)
            {
                Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerMovement>();
            }
            // Grandma being busy keeps idleTime near zero, since it still gains this frame's
            // deltaTime below.
            if(grandma != null && grandma.isBusy)
            {
                idleTime = 0;
            }
            if (Player != null)
            {
                if (Player.IsBusy || Player.playerBindings.RotateCamera.HasChanged || Player.playerBindings.Move.HasChanged ||
                Player.playerBindings.Run.HasChanged || Player.playerBindings.Interact.HasChanged)
                {
                    // Input clears the pause, but pausedTime is reset only when a new pause begins.
                    Paused = false;
                    idleTime = 0;
                }
            }

            idleTime += Time.deltaTime;
            // Example: with SecondsBeforePaused at 60, the pause starts on the first frame
            // idleTime reaches 60, and the !Paused check keeps pausedTime from being reset on
            // later frames.
            if (idleTime >= SecondsBeforePaused && !Paused)
            {
                Paused = true;
                pausedTime = 0;
            }
            anim.SetBool(paused, Paused);

            if (Paused)
            {
                // A fade already under way is left to finish.
                if ((pauseHeldTime > 3 || pausedTime > 10) && !CameraController.GetInstance().waiting)
                {
                    CameraController cameraController = CameraController.GetInstance();
                    cameraController.waiting = true;
                    cameraController.screenFadeTexture = CameraController.CreateColorTexture(Color.black, 32, 32);
                    cameraController.Fade(1f, 1.5f, () =>
                    {
                        if (Cursor.lockState != CursorLockMode.None)
                        {
                            Cursor.lockState = CursorLockMode.None;
                        }
                        cameraController.waiting = false;
                        SceneManager.LoadScene(0);
                        Destroy(gameObject);
                    });
                }
                pausedTime += Time.deltaTime;
                // Each new press restarts the hold timer, so only one continuous hold past 3
                // seconds counts.
                if (Player.playerBindings.Pause.WasPressed)
                {
                    pauseHeldTime = 0;
                }
                if (Player.playerBindings.Pause.IsPressed)
                {
                    pauseHeldTime += Time.deltaTime;
                }
            }
        }
    }
}

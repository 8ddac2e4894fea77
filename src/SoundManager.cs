/*
 * Plays looping music on numbered channels, each a child object named "Channel_" plus its number
 * with one AudioSource. QueueAudio swaps a channel's clip at a loop boundary: the old source stops
 * looping, the new one is scheduled on the DSP clock, and the old one is queued for Update to
 * destroy once silent. One instance is kept; it persists across loads and is destroyed when scene
 * 0 becomes active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour 
{
    public AudioClip clip;
    public AudioMixerGroup TargetGroup;
    public int channel; 
    public bool TriggerChange = false;
    public bool DonotDestroyOnLoad = true;

    Queue<AudioSource> ToDelete = new Queue<AudioSource>();


    void Awake()
    {
        SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        // The count includes this instance, and a duplicate removes only its component, not its
        // GameObject.
        if (FindObjectsOfType<SoundManager>().Length > 1)
        {
            SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
            Destroy(this);
        }
    }

    public void QueueAudio(AudioClip NewClip, int Channel)
    {
        GameObject OldObj = GameObject.Find("Channel_" + Channel);
        if (OldObj != null)
        {
            // The rename lets the next Find for this channel reach the new object rather than the
            // one finishing its last pass.
            OldObj.name += "_OLD";
        }

        if (NewClip != null)
        {
            GameObject obj = new GameObject("Channel_" + Channel);
            obj.transform.parent = this.transform;
            AudioSource audioSource = obj.AddComponent<AudioSource>();
            audioSource.outputAudioMixerGroup = TargetGroup;
            audioSource.loop = true;
            audioSource.dopplerLevel = 0;
            audioSource.clip = NewClip;
            if (OldObj != null)
            {
                AudioSource OldAudio = OldObj.GetComponent<AudioSource>();
                OldAudio.loop = false;
                if (Channel > 0 && GameObject.Find("Channel_0") != null)
                {
                    AudioSource audio0 = GameObject.Find("Channel_0").GetComponent<AudioSource>();
                    // Starts when channel 0's current pass ends: with an 8 second clip at time 5,
                    // the new clip begins 3 seconds from now, keeping higher channels in step with
                    // channel 0.
                    audioSource.PlayScheduled(AudioSettings.dspTime + (audio0.clip.length - audio0.time));
                }
                else
                {
                    audioSource.PlayScheduled(AudioSettings.dspTime + (OldAudio.clip.length - OldAudio.time));
                }
                ToDelete.Enqueue(OldAudio);
            }
            else
            {
                if (Channel > 0 && GameObject.Find("Channel_0") != null)
                {
                    AudioSource audio0 = GameObject.Find("Channel_0").GetComponent<AudioSource>();
                    audioSource.PlayScheduled(AudioSettings.dspTime + (audio0.clip.length - audio0.time));
                }
                else
                {
                    audioSource.Play();
                }
            }
        }
        else if (OldObj != null)
        {
            AudioSource OldAudio = OldObj.GetComponent<AudioSource>();
            OldAudio.loop = false;
            ToDelete.Enqueue(OldAudio);
        }
    }

    void Update()
    {
        // Only the head is checked, removing at most one source per frame, so a source still
        // playing holds back those queued behind it.
        if (ToDelete.Count > 0 && !ToDelete.Peek().isPlaying)
        {
            Destroy(ToDelete.Peek().gameObject);
            ToDelete.Dequeue();
        }
        if (DonotDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }

        if (TriggerChange)
        {
            QueueAudio(clip, channel);
            TriggerChange = false;
        }
    }

    void SceneManager_activeSceneChanged(Scene arg0, Scene arg1)
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
            Destroy(gameObject);
        }
    }
}

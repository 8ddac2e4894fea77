/*
 * Plays a random footstep sound and leaves a footprint when LeftFootstep or RightFootstep is
 * called while that foot is near the ground, the root Animator's MovementSpeed exceeds 0.15 and
 * the shared cooldown has run out. Both feet share one cooldown and one last-clip index. Prints go
 * under a container made in Start and into a queue; beyond MaxFootsteps the oldest is moved to a
 * list that Update fades and destroys.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class Footsteps : MonoBehaviour
{
    public AudioMixerGroup MixerGroup;
    private RaycastHit hit;

	public Transform LeftFoot;
	public Transform RightFoot;
	public GameObject Footstep;
	public AudioClip[] FootstepSounds;

	/// <summary>
	/// Newest prints in spawn order; the head is the oldest and is the next one handed to
	/// ObjectsToDelete.
	/// </summary>
	private Queue<GameObject> SpawnedSteps = new Queue<GameObject>();
	private List<GameObject> ObjectsToDelete = new List<GameObject>();

	private Animator anim;
	private GameObject FootstepMgr;
	public float FootprintOffset = -0.091f;
	public float MinDistance = 0.01f;
	public float CooldownReset = 0.25f;

	/// <summary>
	/// Seconds before another step may fire; Update counts it down and each accepted step resets it
	/// to CooldownReset.
	/// </summary>
	private float Cooldown;
    int PreviouslyPlayedClip;

	public int MaxFootsteps = 10;

	/// <summary>
	/// Plays clip once at pos on a throwaway object destroyed after clip.length seconds;
	/// spatialBlend 1 makes the sound fully 3D.
	/// </summary>
	private AudioSource PlayClipAt(AudioClip clip, Vector3 pos, float Volume)
	{
		var tempGO = new GameObject("TempAudio"); // create the temp object
		tempGO.transform.position = pos; // set its position
		var aSource = tempGO.AddComponent<AudioSource>(); // add an audio source
		aSource.clip = clip; // define the clip

        aSource.outputAudioMixerGroup = MixerGroup;

        aSource.spatialBlend = 1f;

		aSource.dopplerLevel = 0;

		aSource.volume = Volume;

		// set other aSource properties here, if desired
		aSource.Play(); // start the sound
		Destroy(tempGO, clip.length); // destroy object after clip duration

		return aSource; // return the AudioSource reference
	}

	void Start ()
	{
		FootstepMgr = new GameObject("Footsteps");
		
		anim = LeftFoot.transform.root.GetComponent<Animator>();
	}

	void Update ()
	{
		if (Cooldown > 0)
		{
			Cooldown -= Time.deltaTime;
		}

        // A kept print can fade out by itself before it gets here; those are dropped.
        ObjectsToDelete.RemoveAll(footstep => footstep == null);

        // Iterates a copy because entries are removed inside the loop, and changing a List while
        // enumerating it throws.
        foreach (var footstep in ObjectsToDelete.ToArray())
        {
            SpriteRenderer foot = footstep.GetComponentInChildren<SpriteRenderer>();

            if (foot.color.a < 0.01f)
            {
                Destroy(footstep);
                ObjectsToDelete.Remove(footstep);
            }
            else
            {
                // Each frame alpha keeps 1 - deltaTime/10 of itself; at 60 fps about 0.17% is
                // removed, so the fade slows as alpha shrinks.
                foot.color = Color.Lerp(foot.color, Color.clear, Time.deltaTime / 10f);
            }
        }
	}

    void LeftFootstep ()
	{
		if (Cooldown > 0)
		{
			return;
		}

		if (anim.GetFloat("MovementSpeed") <= 0.15f)
		{
			return;
		}

		// The ray reaches only MinDistance (0.01 by default) below the foot, so a step counts only
		// when the foot nearly touches a collider.
		if (Physics.Raycast (LeftFoot.position, -Vector3.up, out hit, MinDistance))
        {
			// Integer Random.Range excludes its upper bound; two re-rolls make repeating the last
			// clip less likely but not impossible.
			int Index = UnityEngine.Random.Range(0, FootstepSounds.Length);
			if (Index == PreviouslyPlayedClip)
			{
				Index = UnityEngine.Random.Range(0, FootstepSounds.Length);
			}
			if (Index == PreviouslyPlayedClip)
			{
				Index = UnityEngine.Random.Range(0, FootstepSounds.Length);
			}

            PlayClipAt(FootstepSounds[Index], LeftFoot.position, 1f);

			PreviouslyPlayedClip = Index;


			GameObject NewFootstep = Instantiate(Footstep,
											new Vector3(LeftFoot.position.x, LeftFoot.position.y + FootprintOffset, LeftFoot.position.z),
											Quaternion.LookRotation(hit.normal, LeftFoot.up));

			NewFootstep.transform.parent = FootstepMgr.transform;

			// The oldest print is handed to the fade list, so MaxFootsteps prints are kept.
			if (SpawnedSteps.Count >= MaxFootsteps)
			{
				ObjectsToDelete.Add(SpawnedSteps.Dequeue());
			}

			SpawnedSteps.Enqueue(NewFootstep);

			Cooldown = CooldownReset;
		}
	}

	void RightFootstep ()
	{
		if (Cooldown > 0)
		{
			return;
		}

		if (anim.GetFloat("MovementSpeed") <= 0.15f)
		{
			return;
		}

		if (Physics.Raycast (RightFoot.position, -Vector3.up, out hit, MinDistance))
        {
			int Index = UnityEngine.Random.Range(0, FootstepSounds.Length);
			if (Index == PreviouslyPlayedClip)
			{
				Index = UnityEngine.Random.Range(0, FootstepSounds.Length);
			}
			if (Index == PreviouslyPlayedClip)
			{
				Index = UnityEngine.Random.Range(0, FootstepSounds.Length);
			}

            PlayClipAt(FootstepSounds[Index], RightFoot.position, 1f);

			PreviouslyPlayedClip = Index;


			GameObject NewFootstep = Instantiate(Footstep,
											new Vector3(RightFoot.position.x, RightFoot.position.y + FootprintOffset, RightFoot.position.z),
											Quaternion.LookRotation(hit.normal, RightFoot.up));

			NewFootstep.transform.parent = FootstepMgr.transform;

			if (SpawnedSteps.Count >= MaxFootsteps)
			{
				ObjectsToDelete.Add(SpawnedSteps.Dequeue());
			}

			SpawnedSteps.Enqueue(NewFootstep);

			Cooldown = CooldownReset;
		}
	}
}

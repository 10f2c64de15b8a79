using UnityEngine;

/// <summary>
/// Gives its AudioSource a random clip of audioClips and plays it; removes itself when the sound is done.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class RandomAudioClip : MonoBehaviour
{
	public AudioClip[] audioClips;
	public AudioSource audioSource;

	private void Awake()
	{
		audioSource = GetComponent<AudioSource>();
	}

	private void Start()
	{
		// Integer Random.Range excludes its upper bound, so every clip can be picked; an empty
		// audioClips array throws here.
		audioSource.clip = audioClips[Random.Range(0, audioClips.Length)];
		audioSource.Play();
	}

	private void Update()
	{
		if (!audioSource.isPlaying)
		{
			Destroy(this);
		}
	}
}

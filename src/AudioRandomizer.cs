using UnityEngine;

public class AudioRandomizer : MonoBehaviour
{
	public AudioClip[] AudioFiles; // List of audio clips to randomly pick from
	
	// Use this for initialization
	private void Awake () // Must use Awake or this probably won't work
	{
		// With no clips, the AudioSource keeps whatever clip it already had.
		if(AudioFiles.Length != 0) // Don't do this if no files are specified
		{ 
			Random.seed = (int)(Random.value * 1250); // Set the random seed.  Can be adjusted for your needs.
			// The upper bound is exclusive, giving 0 to Length-1.
			int RandomIndex = Random.Range(0,AudioFiles.Length); // get a random index 
			GetComponent<AudioSource>().clip = AudioFiles[RandomIndex]; // set the audio file
			GetComponent<AudioSource>().loop = true; // You can always adjust this if required.
		}
	}
	
	/// <summary>
	/// Awake runs before OnEnable, so the clip is already chosen when Play starts.
	/// </summary>
	private void OnEnable()
	{
		GetComponent<AudioSource>().Play(); // Start playing when enabled, like the audiosource Play() on awake
	}
}

/*
 * Applies a volume stored in PlayerPrefs under VolumeName to this object's AudioSource.
 */
using UnityEngine;

public class VolumeReader : MonoBehaviour {
	
	public string VolumeName;
	
	public float Volume {
		get { return audio.volume; }
	}
	
	// Use this for initialization
	void Start () {
		Read ();
	}
	
	public void Read() {
		// Uses full volume, 1.0, when no value has been saved yet.
		audio.volume = PlayerPrefs.GetFloat (VolumeName, 1.0f);
	}
	
	public void AudioSlide(float AudioVal){
		audio.volume = AudioVal;
	}

}

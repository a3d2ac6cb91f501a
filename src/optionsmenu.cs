/*
 * Backs the options screen. Step handlers raise or lower the music and sound volume in
 * PlayerPrefs, ask the matching VolumeReader to re-read, and slide an indicator to match.
 * setHandidness flips a GameSave flag and its check mark, and Start places both indicators from
 * the stored volumes.
 */
using UnityEngine;


public class OptionsMenu : MonoBehaviour {
    
    public VolumeReader MusicVolumeReader;
    public VolumeReader SoundVolumeReader;
    public VolumeReader EnvironmentReader;

    
    public GameObject MusicVolumeIndicator;
    public GameObject SoundVolumeIndicator;

    
    public ShowHide HandidnessCheck;
    
    
    /// <summary>
    /// Steps from silent to full, so each press changes volume by 1/numSliderSteps; with 0 the step
    /// is infinite, which the clamps turn into full or silent.
    /// </summary>
    public int numSliderSteps = 10;
    
    public string MusicVolumeName = "MusicVolume";
    public string SoundVolumeName = "SoundVolume";
    
    
	/// <summary>
	/// The two branches together cover every value, so each call flips Handidness and shows or
	/// hides HandidnessCheck to match.
	/// </summary>
	public void setHandidness()
	{
		if ( GameSave.Handidness )
		{
			GameSave.Handidness = false;
			HandidnessCheck.Hide(true, true);
		}
		else if ( !GameSave.Handidness )
		{
			GameSave.Handidness = true;
			HandidnessCheck.Show(true, true);
		}
	}


    public void MusicVolumeUp()
    {
        float volume = PlayerPrefs.GetFloat(MusicVolumeName, 1f);
        // Example with 10 steps: 0.5 becomes 0.6, and the indicator moves to -0.6 + 0.6 * 1.2 =
        // 0.12.
        volume += 1f/ numSliderSteps;
        // The clamp keeps the stored value at most 1 even when float steps overshoot.
        if(volume > 1f)
        {
            volume = 1f;
        }
        PlayerPrefs.SetFloat(MusicVolumeName,volume);
        // The reader is told after the pref is written, so it picks up the new value.
        if(MusicVolumeReader != null)
        {
            MusicVolumeReader.Read();
        }
        
        if(MusicVolumeIndicator != null)
        {
            Vector3 indicatorPos = MusicVolumeIndicator.transform.localPosition;
            // Maps volume 0 to 1 onto local x -0.6 to 0.6; only x changes.
            indicatorPos.x = -0.6f + (volume * 1.2f);
            MusicVolumeIndicator.transform.localPosition = indicatorPos;
        }
    }
    
    public void MusicVolumeDown()
    {
        float volume = PlayerPrefs.GetFloat(MusicVolumeName, 1f);
        volume -= 1f/ numSliderSteps;
        // Clamped at 0 so repeated presses cannot store a negative volume.
        if(volume < 0f)
        {
            volume = 0f;
        }
        PlayerPrefs.SetFloat(MusicVolumeName,volume);
        if(MusicVolumeReader != null)
        {
            MusicVolumeReader.Read();
        }
        if(MusicVolumeIndicator != null)
        {
            Vector3 indicatorPos = MusicVolumeIndicator.transform.localPosition;
            indicatorPos.x = -0.6f + (volume * 1.2f);
            MusicVolumeIndicator.transform.localPosition = indicatorPos;
        }
    }
    
    public void SoundVolumeUp()
    {
		// Same steps as the music handler, on the SoundVolumeName key.
		float volume = PlayerPrefs.GetFloat(SoundVolumeName, 1f);
		volume += 1f/ numSliderSteps;
		if(volume > 1f)
		{
			volume = 1f;
		}
		PlayerPrefs.SetFloat(SoundVolumeName,volume);
		if(SoundVolumeReader != null)
		{
			SoundVolumeReader.Read();
		}
        
		if(SoundVolumeIndicator != null)
		{
			Vector3 indicatorPos = SoundVolumeIndicator.transform.localPosition;
			indicatorPos.x = -0.6f + (volume * 1.2f);
			SoundVolumeIndicator.transform.localPosition = indicatorPos;
		}
    }
    
    /// <summary>
    /// Mirror of MusicVolumeDown for sound.
    /// </summary>
    public void SoundVolumeDown()
    {
        float volume = PlayerPrefs.GetFloat(SoundVolumeName, 1f);
        volume -= 1f/ numSliderSteps;
        if(volume < 0f)
        {
            volume = 0f;
        }
        PlayerPrefs.SetFloat(SoundVolumeName,volume);
        if(SoundVolumeReader != null)
        {
            SoundVolumeReader.Read();
        }
        
        if(SoundVolumeIndicator != null)
        {
            Vector3 indicatorPos = SoundVolumeIndicator.transform.localPosition;
            indicatorPos.x = -0.6f + (volume * 1.2f);
            SoundVolumeIndicator.transform.localPosition = indicatorPos;
        }
    }
    ///////////////////////////////
    
	// Use this for initialization
	void Start () {
        // The default is 1, as in the step methods and VolumeReader, so the indicator shows the
        // volume that plays.
        float currMusicVol = PlayerPrefs.GetFloat(MusicVolumeName,1f);
        float currSoundVol = PlayerPrefs.GetFloat(SoundVolumeName,1f);
        // Indicators are optional, and a missing one is skipped.
        if(MusicVolumeIndicator != null)
        {
            Vector3 musVolPos = MusicVolumeIndicator.transform.localPosition;
            musVolPos.x = -0.6f + (currMusicVol * 1.2f);
            MusicVolumeIndicator.transform.localPosition = musVolPos;
        }
        
        if(SoundVolumeIndicator != null)
        {
            Vector3 sfxVolPos = SoundVolumeIndicator.transform.localPosition;
            sfxVolPos.x = -0.6f + (currSoundVol * 1.2f);
            SoundVolumeIndicator.transform.localPosition = sfxVolPos;
        }
        
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}

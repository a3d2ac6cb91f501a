/*
 * Binds a UISlider to a VolumeReader. The volume comes from PlayerPrefs under the reader's
 * VolumeName. Dragging changes the audio live, and releasing the slider stores the value.
 */
using UnityEngine;

public class VolumeController : MonoBehaviour {
	
	public VolumeReader VolumeItem;
	private float currentVolume;
	
	// Use this for initialization
	void Start () {
	  Debug.Log("Volume being set for "+VolumeItem.VolumeName+" "+PlayerPrefs.GetFloat (VolumeItem.VolumeName, 0.0f));
		// A -1 result means the key is absent, so 0.7 is stored as the default.
		if (PlayerPrefs.GetFloat(VolumeItem.VolumeName, -1.0f) == -1.0f) {
			Debug.Log ("Setting to default");
			PlayerPrefs.SetFloat (VolumeItem.VolumeName, 0.7f);
			Debug.Log ("Setting Volume item "+VolumeItem.VolumeName+" to 0.7");
			currentVolume = 0.7f;
		}
		else {
			// Setting both defaultValue and Value makes the slider start at the saved volume.
			GetComponent<UISlider>().defaultValue = PlayerPrefs.GetFloat (VolumeItem.VolumeName);
			GetComponent<UISlider> ().Value = PlayerPrefs.GetFloat (VolumeItem.VolumeName);
			Debug.Log("Volume for item "+VolumeItem.VolumeName+" should be "+PlayerPrefs.GetFloat (VolumeItem.VolumeName));
			currentVolume = PlayerPrefs.GetFloat (VolumeItem.VolumeName);
			VolumeItem.Read();
		}
		IUIObject uiObject = (IUIObject)GetComponent(typeof(IUIObject)); 
		// SetVolume now receives every pointer event from this control.
		uiObject.AddInputDelegate(SetVolume);
	}
	
	public void SetVolume(ref POINTER_INFO ptr) {
		// Dragging only changes the playing volume; nothing is written to PlayerPrefs yet.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG) {
			currentVolume = GetComponent<UISlider>().Value;
			VolumeItem.AudioSlide(currentVolume);
		}
		
		// On release or leaving the control, the value is saved, then Read reloads it so the audio
		// matches the stored setting.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF  || ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF) {
			currentVolume = GetComponent<UISlider>().Value;
			PlayerPrefs.SetFloat(VolumeItem.VolumeName, currentVolume);
			VolumeItem.Read();
		}

	}
	
	
}

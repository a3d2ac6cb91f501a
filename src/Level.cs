/*
 * In the editor, a level scene opened on its own reloads its chapter scene, unless that chapter is
 * already loaded and contains the level's object. Start enables and resets the game camera and
 * starts the level's ambient audio loop if one is set.
 */
using UnityEngine;

public class Level : MonoBehaviour
{
	public Object itsChapter;
	public Object itsLevel;
	public AudioClip AmbientAudio;
	public bool bSkipMP = false;
	void Awake()
	{
		if(Application.isEditor)
		{
			if(Application.loadedLevelName == itsChapter.name)
			{
				if(GameObject.Find(itsLevel.name))
				{
					return;
				}
			}
			Application.LoadLevel(itsChapter.name);
		}
	}

	void Start()
	{
		//set the current gamecamera
		SceneController.instance.GameCamera.GetComponent<CameraControls>().Enable();		
		SceneController.instance.GameCamera.GetComponent<CameraControls>().Reset();
		if(AmbientAudio != null)
		{
			SceneController.instance.envAudioSource.clip = AmbientAudio;
			SceneController.instance.envAudioSource.Play();
		}
	}
}

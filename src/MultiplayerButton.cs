/*
 * Caches its first child's texture at Start; ReturnMPInfo, invoked by name through the
 * controller's click wiring, hands that texture, chapter and level to the controller.
 */
using UnityEngine;

public class MultiplayerButton : MonoBehaviour {

	public string MPChapter;
	public string MPLevel;
	public MultiplayerController MPController;
	public Texture LevelTexture;
	// Use this for initialization
	void Start () {
		Transform[] Children = GetComponentsInChildren<Transform>();
		LevelTexture = Children[1].GetComponent<Renderer>().sharedMaterial.mainTexture;
	}
	
	private void ReturnMPInfo()
	{
		MPController.CurrentLevel.renderer.material.mainTexture = LevelTexture;
		MPController.ActiveChapter = MPChapter;
		MPController.ActiveLevel = MPLevel;
	}
}

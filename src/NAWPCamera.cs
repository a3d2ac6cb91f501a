using UnityEngine;
using System;

//This is the base camera object
/*
	This script is attached to the camera object
*/

public class NAWPCamera : MonoBehaviour	//NGUI's UIToggledObjects had bugs, I replaced with this class for now.
{
	
	/// <summary>
	/// Each entry pairs a ShowHide with a state; CurrentImage indexes this array.
	/// </summary>
	public ImageAndState[] ImageList;
	public int CurrentImage;
}

[System.Serializable]
public class ImageAndState
{
	private ShowHide gameObject;
	private States_t State;
}

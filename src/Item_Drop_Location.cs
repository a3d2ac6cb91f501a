/*
 * Plain data for a drop spot; both indices default to -1.
 */
using UnityEngine;

public class Item_Drop_Location : MonoBehaviour
{
	public int DropIndex = -1;
	public int BeetleIndex = -1;
	public int Stage;
	public MonoBehaviour GameManager;
	public AudioClip SoundToPlayOnDrop;
}

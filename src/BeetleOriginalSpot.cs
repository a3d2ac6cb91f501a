/*
 * Component with no behaviour of its own: its constructor and lifecycle methods are empty.
 */
using UnityEngine;

public class BeetleOriginalSpot : MonoBehaviour
{
	public BeetleOriginalSpot()
	{
	}
		
	private void Start()
	{
	}

	private void Update()
	{
	}
}

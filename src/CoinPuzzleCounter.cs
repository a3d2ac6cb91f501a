using UnityEngine;

public class CoinPuzzleCounter : MonoBehaviour {

	public GameObject[]	_0to9;

	public int	val;

	Vector3	savedPos;

	// Use this for initialization
	void Start () {
		
		// Each prefab entry is replaced by its own instance parented here, so later digit changes
		// only move existing objects.
		for(int i=0; i < _0to9.Length; i++)
		{
			_0to9[i] = (GameObject)Instantiate(_0to9[i]);
			_0to9[i].transform.parent = transform;
		}
		
		// move the one we want to the front
		if(val != -1)
		{
			// Only one digit sits at the counter position. savedPos keeps its home spot so the
			// setter can send it back.
			savedPos =  _0to9[val].transform.position;
			_0to9[val].transform.position  = transform.position;
		}
		
	}
	
	/// <summary>
	/// val must index _0to9 (0 to 9), or be -1 when no digit is shown.
	/// </summary>
	public int	Value
	{
		get
		{
			return val;
		}

		set
		{
			// move the previous blocker back, if there was one
			if(val != -1)
			{
				_0to9[val].transform.position = savedPos;
			}
			
			val = value;
			
			savedPos =  _0to9[val].transform.position;
			_0to9[val].transform.position  = transform.position;
		}
	}
}

using UnityEngine;

public class SkipRequiredAction : MonoBehaviour 
{
	/// <summary>
	/// Set in the inspector; read by other scripts.
	/// </summary>
	public ConditionHelper  SkipAction;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}

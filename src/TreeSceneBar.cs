using UnityEngine;

public class TreeSceneBar : MiniGame
{
    // Use this for initialization
	void Start ()
    {
        // Only initializes the MiniGame base, and Update does nothing.
        MiniGame_Initialize(this.gameObject);
	}
	
	// Update is called once per frame
	void Update ()
    {
	    
	}
}

/*
 * Rotating handle that turns pairs of pictures. HandleRotation advances ItemStep, disables the
 * trigger and starts the rotations. Update waits for one watched picture to stop, then re-enables
 * the trigger, resets the handle's own Rotator and asks the controller to check for a win.
 */
using UnityEngine;
public class PrincessPuzzleHandles : MonoBehaviour
{
    public PrincessPuzzle GameController;
    public Rotator[] Pictures;
    public HotSpot RotateTrigger;
    public int ItemStep;
    public int ButtonSteps;
    public AudioClip TriggerSound;
    
    bool bRotating = false;
    int CurrentRotator = 0;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	    if(bRotating)
        {
            if(Pictures[CurrentRotator].IsRotating())
            {
                return;
            }

            // The trigger comes back as a fixed unit-size collider, not a saved size.
            RotateTrigger.GetComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
		
		    gameObject.GetComponent<Rotator>().RotateToTime (0, 0.25f, true);
		
            bRotating = false;
            CurrentRotator = 0;

            GameController.CheckWin();
        }
	}

    private void HandleRotation()
    {
        // ItemStep cycles from 1 to ButtonSteps: with ButtonSteps 3, a step of 3 resets to 0 and
        // then becomes 1. Only steps 1 to 3 start rotations; higher steps start nothing.
        if(ItemStep >= ButtonSteps)
        {
            ItemStep = 0;
        }

        ItemStep = ItemStep + 1;
        
        if(ItemStep == 1)
        {
            Debug.Log("In ItemStep 1");
            HideCollider();
            
            Pictures[0].Rotate(true);
            Pictures[1].Rotate(true);
        }
        else if(ItemStep == 2)
        {
            Debug.Log("In ItemStep 2");
            HideCollider();
            
            Pictures[1].Rotate(true);
            Pictures[2].Rotate(true);
            
            CurrentRotator = 1;
        }
        else if(ItemStep == 3)
        {
            Debug.Log("In ItemStep 3");
            HideCollider();

            Pictures[2].Rotate(true);
            Pictures[0].Rotate(true);
            
            CurrentRotator = 2;
        }
    }

    private void HideCollider()
    {
        SceneController.instance.sfxAudioSource.PlayOneShot(TriggerSound);
        
        // A zero-size collider blocks further clicks until Update restores it.
        RotateTrigger.GetComponent<BoxCollider>().size = new Vector3(0f, 0f, 0f);
        
        bRotating = true;

        gameObject.GetComponent<Rotator>().Rotate (true);
    }
}

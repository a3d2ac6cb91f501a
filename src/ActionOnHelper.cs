using UnityEngine;

// Action On Click or Drop by TapDrop
[System.Serializable]
public class ActionOnHelper
{
    // Sound FX Occurs on Tap Action, sound plays
    public AudioClip playSound;
    // optional alternate audio source, the scene's sfx audio source is used when not set
    public GameObject audioSource;
    
    public StatePrecondition AddState;                          // Toggle bootlean state flag to true
    public StatePrecondition RemoveState;                       // Toggle bootlean state flag to false
    // This is the name of a method to send to reflectTo when the action runs
    public string methodName;
    public MonoBehaviour reflectTo;
    
    public ShowHide[] ShowObjects;
    public ShowHide[] HideObjects;
    public Mover[] MoveObjects;
    public Rotator[] RotateObjects;
    public int GoToLevel = -1;                                  //Index into the 3d environment list
    public string GoToChapter;
    public ShowString Show_String;                              // show a string with eval string?
    
    public ListOfMultiStateToggles Toggle;
    public int TogleIndex;
    
    public ShowParticle[] showParticles;
    
    public ZoomState ZoomControl;

    // Set the Animation
    public int PlayAnimation = -1;                              //Play this animation if set
    public int PlayAnimatedSequence = -1;                        //Play this animation if set
    // Additional sprites to also animate
    public PackedSprite[] AdditionalSprites;

    // Hotspots to kill when the action runs
    public HotSpotIsDone[] TheHotSpot;
    
    // Analytics event reported when the action runs
    public string FlurryEvent;

    // OpenFeint Achievement id
    public int OFAchievementID;

    /// <summary>
    /// Revert only undoes AddState; a RemoveState that was applied is not restored.
    /// </summary>
    public void Revert()
    {
        if(AddState.State != States_t.NONE)
        {
            ChapterData.instance.RemoveState(AddState.State);
        }
    }

    /// <summary>
    /// Runs every configured effect in a fixed order. The state is removed before it is added, so
    /// when both name the same state it ends up set.
    /// </summary>
    public void RunAction(GameObject go, DialogBox textBox)
    {
        if(RemoveState.State != States_t.NONE)
        {
            ChapterData.instance.RemoveState(RemoveState.State);
        }
        
        if(AddState.State != States_t.NONE)
        {
            ChapterData.instance.AddState(AddState.State);
        }
        
        if(Show_String != null && Show_String.scene_item != Scene_Items_t.NONE)
        {
            ChapterData.instance.ShowString(textBox, Show_String.scene_item, Show_String.StringAction, Inventory_Items_t.NONE);
        }

        // SendMessage needs a methodName that is not null; an empty name skips the call.
        if(reflectTo != null && methodName.Length > 0)
        {
            reflectTo.SendMessage(methodName);
        }

        if(ShowObjects != null)
        {
            foreach(ShowHide s in ShowObjects)
            {
                if(s!=null)
                    s.Show(true,true);
            }
        }

        if(HideObjects != null)
        {
            foreach(ShowHide s in HideObjects)
            {
                if(s != null)
                    s.Hide(true,true);
            }
        }

        if(MoveObjects != null)
        {
            foreach(Mover s in MoveObjects)
            {
                if(s != null)
                    s.Move();
            }
        }

        if(playSound != null)
        {
            // if no audio source was assigned use the ui audio source from the object holding this script
            if(audioSource == null)
                SceneController.instance.sfxAudioSource.audio.PlayOneShot(playSound);
            else
                audioSource.audio.PlayOneShot(playSound);
        }

        if(GoToLevel != -1)
        {
            GameObject sc = GameObject.Find("/_SceneController");
            if(sc != null)
            {
                SceneController s = sc.GetComponent<SceneController>();
                if(s != null)
                    s.GoToLevel(GoToLevel);
                else
                    Debug.Log("SceneController object needs the SceneController script");

            }
        }
        
        // GoToChapter must not be null. A non-empty value shows the progress dialog and then loads
        // that scene.
        if(GoToChapter.Length > 0)
        {
            EtceteraAndroid.showProgressDialog("Loading Level", "");
            Application.LoadLevel(GoToChapter);
        }
        
        if(Toggle != null)
        {
            Toggle.Toggle(TogleIndex);
        }
        
        // Elements of showParticles, RotateObjects and TheHotSpot are not null-checked, unlike the
        // show, hide and move lists.
        if(showParticles != null)
        {
            foreach(ShowParticle sp in showParticles)
            {
                sp.Show(0);
            }
        }
        
        if(RotateObjects != null)
        {
            foreach(Rotator rt in RotateObjects)
            {
                rt.Rotate();
            }
        }
                
        // The value plays on go's PackedSprite and on every non-null AdditionalSprites entry.
        // AdditionalSprites must not be null.
        if(PlayAnimation != -1)
        {
            PackedSprite ps = go.GetComponent<PackedSprite>();
            if(ps != null)
            {
                PackedSprite myAnim = ps.GetComponent<PackedSprite>();
                
                myAnim.PlayAnim(PlayAnimation);
            }

            if(AdditionalSprites.Length > 0)
            {
                for(int i = 0;i < AdditionalSprites.Length;i++)
                {
                    if(AdditionalSprites[i] != null)
                        AdditionalSprites[i].PlayAnim(PlayAnimation);
                }
            }
        }
        
        // Unity Animation
        if(PlayAnimatedSequence != -1)
        {
            go.GetComponent<Animation>().Play();
        }
        
        if(TheHotSpot != null)
        {
            for(int i = 0;i < TheHotSpot.Length;i++)
            {
                TheHotSpot[i].KillHotSpot();
            }
        }
        
        // The achievement is submitted on every run, including when OFAchievementID is 0.
        OpenFeint.SubmitAchievement(OFAchievementID);
        
        // A null FlurryEvent is not equal to string.Empty and is reported as well.
        if(FlurryEvent != string.Empty)
            BFG.ReportEvent(FlurryEvent);
        
        ChangeZoomState();
    }
    
    /// <summary>
    /// ZoomControl is applied to the CameraControls on the main camera; NONE leaves it alone.
    /// </summary>
    public void ChangeZoomState()
    {
        // Should I change the zoom state
        if(ZoomControl != ZoomState.NONE)
        {
            CameraControls cc = Camera.main.GetComponent<CameraControls>();
            
            if(ZoomControl == ZoomState.Enable)
                cc.Enable();
            if(ZoomControl == ZoomState.Disable)
                cc.Disable();
            if(ZoomControl == ZoomState.Reset)
                cc.Reset();
        }
    }
}

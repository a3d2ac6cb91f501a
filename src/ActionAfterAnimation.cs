using UnityEngine;

/// <summary>
/// Runs AnimationComplete once each time the legacy Animation stops playing.
/// </summary>
public class ActionAfterAnimation : MonoBehaviour
{
    Animation thisGO;
    public ActionOnHelper AnimationComplete;
    bool bPlaying = false;
    
    // Use this for initialization
    void Start ()
    {
        thisGO = gameObject.GetComponent<Animation>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        // The action fires on the first frame the animation is found stopped after playing.
        if(thisGO.animation.isPlaying == true)
            bPlaying = true;
        else if(bPlaying)
        {
            bPlaying = false;
            AnimationComplete.RunAction(gameObject,null);
        }
    }
}

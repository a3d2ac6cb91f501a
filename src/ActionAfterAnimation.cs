using UnityEngine;

/// <summary>
/// Runs AnimationComplete whenever the legacy Animation is not playing.
/// </summary>
public class ActionAfterAnimation : MonoBehaviour
{
    Animation thisGO;
    public ActionOnHelper AnimationComplete;
    
    // Use this for initialization
    void Start ()
    {
        thisGO = gameObject.GetComponent<Animation>();
    }
    
    // Update is called once per frame
    void Update ()
    {
        // This check repeats every frame, so the action also fires every frame while the animation
        // stays stopped.
        if(thisGO.animation.isPlaying == true)
            return;
        else
        {
            AnimationComplete.RunAction(gameObject,null);
        }
    }
}

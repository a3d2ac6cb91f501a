/*
 * Runs AnimationComplete when a PackedSprite animation finishes, but only after AnimationPlaying
 * has hooked the completion delegate; the hook is then removed, so each AnimationPlaying call arms
 * one notification.
 */
using UnityEngine;

public class ActionAfterSpriteAnimation : MonoBehaviour
{
    PackedSprite thisGO;
    SpriteBase.AnimCompleteDelegate CurrentDelegate;
    public ActionOnHelper AnimationComplete;

    // Use this for initialization
    void Start ()
    {
        thisGO = gameObject.GetComponent<PackedSprite>();
        
        CurrentDelegate = new SpriteBase.AnimCompleteDelegate(CurrentAnimFinished);
    }
    
    void AnimationPlaying ()
    {
        thisGO.SetAnimCompleteDelegate(CurrentDelegate);
    }
    
    void CurrentAnimFinished(SpriteBase spr)
    {
        AnimationComplete.RunAction(gameObject,null);
        thisGO.SetAnimCompleteDelegate(null);
    }
}

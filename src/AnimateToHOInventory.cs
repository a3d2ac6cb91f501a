/*
 * Drives one found object's flight from the scene to its inventory label while it spins, carries
 * an optional particle effect and optionally fades out. The owning HiddenObjectGame builds one per
 * click and calls OnUpdate each frame; when the base animation finishes, OnUpdate reports back
 * through InventoryAnimationDone and returns true so the game can drop it.
 */
using UnityEngine;

public class AnimateToHOInventory : AnimateFromTo {
    private HiddenObjectGame 	m_cntrl;
    private FadeOut           	m_itemToInventoryFader;
    private HiddenObjectItem	m_item;
    public GameObject 			particle;
	public bool					Stopped;

	public AnimateToHOInventory(HiddenObjectGame cntrl, HiddenObjectItem theItem
	                         , GameObject obj, GameObject fadeObj, GameObject particleObj, Vector3 from, Vector3 to, Vector3 particlePosition
	                         , float delay, float duration, bool bFadeOutObj, float xOffset)
        : base(obj, from, to, delay, duration, xOffset) {
        m_item = theItem;
        m_cntrl = cntrl;

		from.x -= xOffset;
		// The target x has the UI camera's x subtracted, so the destination is taken relative to
		// where that camera sits.
		m_to.x -= SceneController.instance.UICamera.transform.position.x;
        // The particle is parented to the moving object so it travels with it;
        // InventoryAnimationDone later destroys it through this public field.
        if (null != particleObj) {
            particle = particleObj;
            particleObj.particleEmitter.emit = true;
            particleObj.transform.position = obj.transform.position;
            particleObj.transform.parent = obj.transform;
        }

        // iTween's RotateBy amount is in full turns, so this spins the object once around z per
        // second, looping until the object is hidden.
        iTween.RotateBy(obj,iTween.Hash("name", gameObject.name + "rotateBy", "easetype", "linear", "amount", new Vector3(0f, 0f, 1f), "time", 1f, "looptype", "loop"));


        // A fader is created only when fading is requested and the fade target has a Renderer;
        // otherwise OnUpdate skips fading.
        if (bFadeOutObj && (null != fadeObj) && (null != fadeObj.GetComponent<Renderer>()))
        {
            m_itemToInventoryFader = new FadeOut(fadeObj, duration, true, false, null, -1);
        
        }
     }
    public HiddenObjectItem Item {
        get { return m_item; }
    }
    /// <summary>
    /// Returns true only on the frame the base Animate reports completion, after the game has been
    /// notified.
    /// </summary>
    public bool OnUpdate() {
        
        // Once the fader reports it is finished, the reference is dropped so it is not updated
        // again.
        if ((null != m_itemToInventoryFader) && m_itemToInventoryFader.Update()) {
            m_itemToInventoryFader = null;
        }

        if (Animate()) {
            m_cntrl.InventoryAnimationDone(this, m_item);
            return true;
        }
        return false;
    }
}

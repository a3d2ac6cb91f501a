/*
 * Fades an object's renderer from its current color to the same color at zero alpha. Once Update
 * sees the fade finish, it optionally deactivates or destroys the object. Objects with a
 * ParticleEmitter are not faded, and Update reports done at once without disabling or destroying
 * them.
 */
using UnityEngine;

public class FadeOut 
{ 
    FadeHelper m_fE;
    GameObject m_gameObj;
    bool m_bDisableGOOnFinish;
    bool m_bDestroyGOOnFinish;

    public FadeOut(GameObject go, float dur, bool bDisableGOOnFinish, bool bDestroyGOOnFinish = false, FadeHelper.FadeCallback callback = null, int appData = -1)
    {
        m_bDisableGOOnFinish = bDisableGOOnFinish;
        m_bDestroyGOOnFinish = bDestroyGOOnFinish;

        m_gameObj = go;

        if(go.GetComponent<ParticleEmitter>() == null)
        {

            // Get the current material of the object
            Color colorCurrent = go.renderer.material.color;

            Color colorBlack = new Color(colorCurrent.r, colorCurrent.g, colorCurrent.b, 0.0f);
            
            m_fE = new FadeHelper (go.renderer, colorCurrent, colorBlack, callback, appData);
            m_fE.StartFade(dur, false);
        }
    }

    public bool Update()
    {
        if(m_fE == null)
            return true;

        // With a zero duration the fade is applied inside StartFade, so the first Update already
        // reports done and runs the finish steps.
        if(m_fE.Update())
        {
			if(m_bDisableGOOnFinish)
				m_gameObj.active = false;

			if(m_bDestroyGOOnFinish)
				Object.Destroy(m_gameObj);

            return true;
        }
        return false;
    }
}

/*
 * Fades an object's renderer from clear up to its current color at full alpha over the given
 * duration. Objects with a ParticleEmitter are skipped, and Update then reports done at once.
 * Update returns true when the fade has finished.
 */
using UnityEngine;

public class FadeIn
{
	FadeHelper m_fE;

	public FadeIn(GameObject go, float dur, FadeHelper.FadeCallback callback = null, int appData = -1)
	{
		if(go.GetComponent<ParticleEmitter>() == null)
		{
			// Get the current material of the object
			Color colorCurrent = go.renderer.material.color;
			colorCurrent.a = 1.0f;

			Color colorBlack = new Color(colorCurrent.r, colorCurrent.g, colorCurrent.b, 0.0f);
			
			if(callback != null)
				m_fE = new FadeHelper (go.renderer, colorCurrent, colorBlack, callback, appData);
			else
				m_fE = new FadeHelper (go.renderer, colorCurrent, colorBlack);

			m_fE.StartFade(dur, true);
		}
	}

	public bool Update()
	{
		if(m_fE == null)
			return true;

		return m_fE.Update();
	}
}

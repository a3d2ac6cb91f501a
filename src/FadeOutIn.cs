/*
 * Pulses an object's renderer between its base color and the same color at minAlpha, fading out
 * first. While looping, each finished fade-in starts a fade-out and each finished fade-out starts
 * a fade-in. With looping turned off, the current cycle ends on a fade-in back to the base color
 * and then stops.
 */
using UnityEngine;

	public class FadeOutIn 
    { 
        FadeHelper m_fader;

        private float m_outDur;
        private float m_inDur;
        private bool m_bLoop;

        public FadeOutIn(GameObject go, float outDuration, float inDuration, float minAlpha)
        {
            m_outDur = outDuration;
            m_inDur = inDuration;
            m_bLoop = true;

            if(go.GetComponent<ParticleEmitter>() == null)
            {

                // Get the current material of the object
                Color colorBase = go.renderer.material.color;

                // the faded color keeps the base color at the minimum alpha
                Color colorMin = new Color(colorBase.r, colorBase.g, colorBase.b, minAlpha);

                m_fader = new FadeHelper (go.renderer, colorBase, colorMin);

                // and start fading out
                m_fader.StartFade(m_outDur, false);
            }
        }

        public void SetLoop(bool bLoop)
        {
            m_bLoop = bLoop;
        }

        public bool Update()
        {
            if(m_fader == null)
                return true;

            if(m_fader.Update())
            {
                if(m_bLoop && m_fader.IsFadingIn())
                {
                    m_fader.StartFade(m_outDur, false);
                }
                else if(m_fader.IsFadingIn() == false)
                {
                    m_fader.StartFade(m_inDur, true);
                }
            }
            // Returns whether a fade is in progress, so this becomes false after looping stops and
            // the last fade-in ends; objects with a particle emitter have no fader and report
            // true.
            return m_fader.IsFading();
        }

        public void KillFade()
        {
            // ForceShowHide shows the renderer at the base color and clears the fade times, so
            // IsFading turns false.
            m_fader.ForceShowHide(true);
        }
    }

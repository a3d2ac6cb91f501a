using UnityEngine;

/// <summary>
/// Fades a renderer's material color between two colors; fading in runs from colorEnd back to
/// colorStart.
/// </summary>
public class FadeHelper
{
    // keep a reference to the color we started with 
    // keep a reference to the end result
    // allow us to fixup from mid fade

    Renderer r;
    Color colorStart;
    Color colorEnd;
    float startTime;
    float endTime;
    bool bFadeIn;
    FadeCallback m_fadeCallback = null;
    int m_callbackData = -1;
    bool m_bCallbackDue = false;
    
    public FadeHelper(Renderer _r, Color _colorStart, Color _colorEnd, FadeCallback callback = null, int appData = -1)
    {
		m_fadeCallback = callback;
		m_callbackData = appData;

        r = _r;

        // Copies are kept so the fade endpoints are fixed at construction.
        colorStart = new Color(_colorStart.r, _colorStart.g, _colorStart.b, _colorStart.a);
        colorEnd = new Color (_colorEnd.r, _colorEnd.g, _colorEnd.b, _colorEnd.a);
        
        startTime = 0;
        endTime = 0;
    }

    public bool IsFadingIn()
    {
        return bFadeIn;
    }

    /// <summary>
    /// With the default start and end of 0, this is true only while Time.time is 0.
    /// </summary>
    public bool IsFading()
    {
        float curTime = Time.time;
        return (curTime >= startTime && curTime <= endTime);
    }

    /// <summary>
    /// Resets the color to colorStart whatever bShow is. r must not be null, because the color is
    /// set even if the check above fails.
    /// </summary>
    public void ForceShowHide(bool bShow)
    {
        if(r != null)
            r.enabled = bShow;
        
        r.material.color = colorStart;
        startTime = 0;
        endTime = 0;
    }

    /// <summary>
    /// Starts the fade.
    /// </summary>
    /// <param name='duration'>
    /// Duration the time it will take to complete the fade, 0 sets the result directly
    /// </param>
    /// <param name='_bFadeIn'>
    /// Is fade in False> FadeOut
    /// </param>
    public void StartFade(float duration, bool _bFadeIn)
    {
        bFadeIn = _bFadeIn;
        // Directly set
        if(duration == 0)
        {
            // A zero duration does not invoke the callback.
            ForceShowHide(_bFadeIn);
            return;
        }
        
        startTime = Time.time;
        endTime = startTime + duration;
        m_bCallbackDue = true;
        // The first frame's color is applied right away, so there is no one-frame flash at the old
        // color.
        Update();
        
        if(_bFadeIn == true)
        {
            r.enabled = true;
        }
    }
    
    /// <summary>
	/// Updates the fade. Should be called in the Update function
	/// </summary>
	public bool Update()
    {
        bool bDone = false;
        float curTime = Time.time;
        if(IsFading() == true)
        {
            // Fraction of the fade done; with a 2 s fade, 1 s in it is 0.5.
            float percent = (curTime - startTime) / (endTime - startTime);
            
            if(bFadeIn == false)
            {
                // lerp from StartColor to EndColor
                r.material.SetColor("_Color", Color.Lerp(colorStart, colorEnd, percent));
            }
            else
            {
                r.material.SetColor("_Color", Color.Lerp(colorEnd, colorStart, percent));
            }
        }
        else if(curTime >= endTime)
        {
            // fade is done, set the final color
            if(bFadeIn == true)
            {
                r.material.color = colorStart;
            }
            else
            {
                r.material.color = colorEnd;
            }
            
            bDone = true;

            // The callback runs once, when a started fade ends.
            if(m_fadeCallback != null && m_bCallbackDue)
				m_fadeCallback(m_callbackData);
            m_bCallbackDue = false;
        }

        return bDone;
    }
    
    /// <summary>
	/// Delegate FadeCallback.
	/// </summary>
	public delegate void FadeCallback(int applicationData);

}

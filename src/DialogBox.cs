/*
 * Shows a message in a child SpriteText through this object's ShowHide and hides it ShowSeconds
 * after the latest ShowText call. The static overload falls back to HeadsUpText.instance when no
 * box is given.
 */
using UnityEngine;

public class DialogBox : MonoBehaviour
{
    bool m_bShowing;
    float m_showEndTime;
    public float ShowSeconds = 5f;

	// Use this for initialization
	void  Start ()
	{
	
	}
	
	// Update is called once per frame
	void  Update ()
	{
        if( m_bShowing && m_showEndTime < Time.time )
        {
            GetComponent<ShowHide>().Hide(true, true);
            m_bShowing = false;
        }
	}

    public void ShowText(string s)
    {
        // Empty text is ignored and does not restart the timer.
        if( s.Length == 0 )
            return;
        SpriteText spriteText =  GetComponentInChildren<SpriteText>();
        spriteText.Text = s;
        ShowHide showHide = GetComponent<ShowHide>();
        if( !showHide.Visible )
            GetComponent<ShowHide>().Show(true, true);

        m_bShowing = true;
        // Each call restarts the countdown, so repeated messages keep the box up.
        m_showEndTime = Time.time + ShowSeconds;
    }
    public static void ShowText(DialogBox theBox, string s)
    {
        if (theBox == null)
        {
            if (HeadsUpText.instance != null)
            {
                HeadsUpText.instance.ShowText(s);
            }
            return;
        }

        theBox.ShowText(s);
    }
}

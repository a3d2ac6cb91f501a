/*
 * A button whose skip only goes through once a fill bar is full, unless cheats are on or the game
 * runs in the editor. Update grows SkipSlider's y scale toward 0.8 over skipTime seconds, starting
 * one second after the timer starts, and shows skipReady once the bar is full. Pressing empties
 * the bar but remembers its height. A successful tap sends Skip to Game and restarts the timer,
 * while a failed tap restores the saved height.
 */
using UnityEngine;

public class SkipButton : Button
{
    public GameObject SkipSlider;
    float savedSliderY;

    private float skipStartTime;
    private float skipTime = 30;

    Vector3 skipFill;
    Vector3 skipFillFull;

    public ShowHide skipReady;
    
    // This button's Game parent
    public GameObject Game;
    
    void Start()
    {
        skipStartTime = Time.time;
        skipFillFull.y = .8f;
    }
    
    void Update()
    {
        if (SkipSlider != null)
        {
            // Growth continues while the scale is at most 0.8, so it stops on the first frame past
            // that value; the tap test accepts at least 0.8.
            if(SkipSlider.transform.localScale.y <= .8f)
            {
                    if(Time.time >= skipStartTime+1)
                {
                    // Progress counts from skipStartTime, not from the one-second delay: 15 s
                    // after the start, per is 0.5 and the scale is 0.4.
                    float per = (Time.time - skipStartTime)/skipTime;
                    float newV = per * skipFillFull.y;
                    Vector3 v = SkipSlider.transform.localScale;
                    v.y = newV;
                    SkipSlider.transform.localScale = v;
                }
            }
            else
            {
                if(skipReady != null)
                    skipReady.Show(true,true);
            }
        }
    }
    
    public void SetGame(GameObject theGame)
    {
        Game = theGame;
    }
    
    public override void PressOverride()
    {
        savedSliderY = ClearSlider();
    }
    
    float ClearSlider()
    {
        if(skipReady != null)
            skipReady.Hide(true,true);
        
        Vector3 v = SkipSlider.transform.localScale;
        float old = v.y;
        v.y = 0;
        SkipSlider.transform.localScale = v;
        return old;
    }
    
    public override bool TapOverride()
    {
        if(PlayerPrefs.GetInt("cheats_on") == 1 || SkipSlider.transform.localScale.y >= .8f || Application.isEditor)
        {
            if(Game != null)
                Game.SendMessage("Skip");
            
            ClearSlider();

            skipStartTime = Time.time;
            PressedToUnpressed();
            return true;
        }
        else
        {
            // restore old scale
            Vector3 v = SkipSlider.transform.localScale;
            v.y = savedSliderY;
            SkipSlider.transform.localScale = v;
            PressedToUnpressed();
            return false;
        }
    }
}

/*
 * Gives a HotSpot a pressed look. On press it moves the Pressed object onto the button and shifts
 * Unpressed by 40 units, and on release or leave it moves both back. Awake hooks InputDelegate
 * into the HotSpot and, for German or French, swaps in localized textures from Resources.
 * InputDelegate rewrites pointer events so the HotSpot acts on a TAP only on release or tap, and
 * subclasses can swallow that tap through TapOverride or react to presses through PressOverride. A
 * bare tap shows the pressed state for 0.2 seconds, and Update then ends it.
 */
using UnityEngine;

public class Button : MonoBehaviour
{
    public GameObject Pressed;
    public GameObject Unpressed;
    /// <summary>
    /// Where Pressed sat before the press; written in UnpressedToPressed and restored in
    /// PressedToUnpressed.
    /// </summary>
    public Vector3 OffscreenPos;
    /// <summary>
    /// True while the pressed look is shown; it guards both transitions so each runs only once per
    /// press.
    /// </summary>
    public bool bTracking;

    public HotSpot theHotSpot;
	
	void Awake()
	{
		// A HotSpot must be either assigned or present on this GameObject before the delegate is
		// added.
		if( theHotSpot == null )
		{
			theHotSpot = GetComponent<HotSpot>();
		}
		theHotSpot.AddInputDelegate(new EZInputDelegate(InputDelegate));
		
		if (Utils.IsGerman()) 
        {
			// Each texture is replaced only when a Texture2D of the same name exists under
			// textures/de in Resources, so buttons without a translation keep their original art.
			string unpressedname = gameObject.renderer.material.mainTexture.name;
            if(Resources.Load("textures/de/" + unpressedname) as Texture2D)
            {
                gameObject.renderer.material.mainTexture = Resources.Load("textures/de/" + unpressedname) as Texture2D;
            }
            if (Pressed != null)
            {
                string pressedname = Pressed.renderer.material.mainTexture.name;
                if (Resources.Load("textures/de/" + pressedname) as Texture2D)
                {
                    Pressed.renderer.material.mainTexture = Resources.Load("textures/de/" + pressedname) as Texture2D;
                }
            }
            if (Unpressed != null)
            {
                string umpressedname = Unpressed.renderer.material.mainTexture.name;
                if (Resources.Load("textures/de/" + umpressedname) as Texture2D)
                {
                    Unpressed.renderer.material.mainTexture = Resources.Load("textures/de/" + umpressedname) as Texture2D;
                }
            }
            // Frees assets no longer referenced after the swap.
            Resources.UnloadUnusedAssets();
		}
		else if (Utils.IsFrench()) 
        {
            string unpressedname = gameObject.renderer.material.mainTexture.name;
			if(Resources.Load("textures/fr/"+unpressedname) as Texture2D)
			{
				gameObject.renderer.material.mainTexture = Resources.Load("textures/fr/"+unpressedname) as Texture2D;
			}
            if (Pressed != null)
            {
                string pressedname = Pressed.renderer.material.mainTexture.name;
                if (Resources.Load("textures/fr/" + pressedname) as Texture2D)
                {
                    Pressed.renderer.material.mainTexture = Resources.Load("textures/fr/" + pressedname) as Texture2D;
                }
            }
            if (Unpressed != null)
            {
                string umpressedname = Unpressed.renderer.material.mainTexture.name;
                if (Resources.Load("textures/fr/" + umpressedname) as Texture2D)
                {
                    Unpressed.renderer.material.mainTexture = Resources.Load("textures/fr/" + umpressedname) as Texture2D;
                }
            }
            Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Replaces Pressed and Unpressed with scene objects named strPrefix plus their own names,
	/// placed at the old spot but 0.11 (pressed) or 0.1 (unpressed) lower in z, and hides the old
	/// Pressed renderer. Without an Unpressed, this GameObject's name is used instead, e.g. prefix
	/// "de_" and name "Play" seek "de_Play".
	/// </summary>
	void LoadPrefixButtons(string strPrefix)
	{
		if( Pressed != null )
		{
			string weSeekName = strPrefix + Pressed.name;
			GameObject newPressed = GameObject.Find(weSeekName);
			
			if( newPressed != null )
			{
				Vector3 movePos = Pressed.transform.position;
				movePos.z -= 0.11f;
				newPressed.transform.position = movePos;
				Pressed.renderer.enabled = false;
				Pressed = newPressed;
			}
		}
		
		if( Unpressed != null )
		{
			string weSeekName = strPrefix + Unpressed.name;
			GameObject newUnpressed = GameObject.Find(weSeekName);
			
			if( newUnpressed != null )
			{
				Vector3 movePos = Unpressed.transform.position;
				movePos.z -= 0.1f;
				newUnpressed.transform.position = movePos;
				Unpressed = newUnpressed;
			}	
		}
		else
		{
            string weSeekName = strPrefix + gameObject.name;
			GameObject newUnpressed = GameObject.Find(weSeekName);
			
			if( newUnpressed != null )
			{
				Vector3 movePos = gameObject.transform.position;
				movePos.z -= 0.1f;
				newUnpressed.transform.position = movePos;
				Unpressed = newUnpressed;
			}
		}
	}
	
    /// <summary>
    /// Set by a TAP so the pressed look stays until endTrackTime, when Update reverts it.
    /// </summary>
    bool pendingEndTrack;
    float endTrackTime;


    void Update()
    {
        if(pendingEndTrack && Time.time > endTrackTime)
        {
            pendingEndTrack = false;
            PressedToUnpressed();
        }
    }

    /// <summary>
    /// PRESS, RELEASE_OFF and MOVE_OFF become NO_CHANGE so the HotSpot ignores them, RELEASE
    /// becomes TAP, and a TAP stays a TAP. Any TAP that survives is then cancelled if TapOverride
    /// returns true.
    /// </summary>
    public void InputDelegate( ref POINTER_INFO ptr )
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            if (!bTracking)
            {
                UnpressedToPressed();
            }
            ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (!bTracking)
            {
                UnpressedToPressed();
            }

            pendingEndTrack = true;
            // E.g. a tap at Time.time 4.0 keeps the button pressed until the first Update after
            // 4.2.
            endTrackTime = Time.time + .2f;

        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
        {
            if (bTracking)
            {
                PressedToUnpressed();
            }
            // Turning the release into a TAP is what lets the HotSpot treat a finished
            // press-and-release as a click.
            ptr.evt = POINTER_INFO.INPUT_EVENT.TAP;

        }
        else if ((ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) || (ptr.evt == POINTER_INFO.INPUT_EVENT.MOVE_OFF))
        {
            if (bTracking)
            {
                PressedToUnpressed();
            }
            ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;

        }

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            if (TapOverride())
            {
                ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
            }
        }
    }

    /// <summary>
    /// Subclass hook; returning true swallows the tap so the HotSpot gets NO_CHANGE.
    /// </summary>
    public virtual bool TapOverride()
    {
        return false;
    }
    /// <summary>
    /// Subclass hook run once at the start of each press, before bTracking is set.
    /// </summary>
    public virtual void PressOverride()
    { }
    void UnpressedToPressed()
    {
        if (!bTracking)
        {
            PressOverride();
            bTracking = true;
            if (Pressed != null)
            {
                // Saves Pressed's resting spot, then moves it to this button's x and y while
                // keeping its own z.
                OffscreenPos = Pressed.transform.position;
                Vector3 temp = transform.position;
                temp.z = Pressed.transform.position.z;
                Pressed.transform.position = temp;

                if (Unpressed != null)
                {
                    // Translate works in local space by default, and PressedToUnpressed adds the
                    // same 40,40 back, so the two calls must stay paired.
                    Unpressed.transform.Translate(-40, -40, 0);
                }
            }
        }
    }

    protected void PressedToUnpressed()
    {
        if (bTracking)
        {
            bTracking = false;
            if (Pressed != null)
            {
                Pressed.transform.position = OffscreenPos;
                if (Unpressed != null)
                {
                    Unpressed.transform.Translate(40, 40, 0);
                }
            }
        }
    }
}

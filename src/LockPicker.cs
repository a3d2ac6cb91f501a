/*
 * Draggable pick that snaps beside one of five springs and presses it on a tap. A click outside a
 * drag starts dragging and registers a post-UI pointer listener. Drag events slide the pick and
 * snap its right end to a spring's band, and release or a lifted touch ends the drag.
 */
using UnityEngine;

public class LockPicker : HotSpot
{
	private bool m_bDragging = false;

	private float xOffset;
	private float widthPick;

	/// <summary>
	/// Stays -1 until the first snap; after that it always holds a spring index.
	/// </summary>
	private int selectedSpring = -1;

	public GameObject[] Springs;
	public GameObject TopLeft;
	public GameObject TopRight;

	private float[] XRanges;

	private bool bHasSnapped = false;

	public LockPickGame theGame;

    // Use this for initialization
    void Start()
    {
	
	}

	/// <summary>
	/// Builds the band edges once: the left bound, the midpoints between neighbouring springs, then
	/// the right bound. The fixed indexes read Springs[0] to Springs[4].
	/// </summary>
	private void MakeRangeTable()
	{
		if(XRanges != null)
			return;

		XRanges = new float[Springs.Length + 1];

		XRanges[0] = TopLeft.transform.position.x;
		XRanges[1] = (Springs[0].transform.position.x + Springs[1].transform.position.x)/2.0f;
		XRanges[2] = (Springs[1].transform.position.x + Springs[2].transform.position.x)/2.0f;
		XRanges[3] = (Springs[2].transform.position.x + Springs[3].transform.position.x)/2.0f;
		XRanges[4] = (Springs[3].transform.position.x + Springs[4].transform.position.x)/2.0f;
		XRanges[5] = TopRight.transform.position.x;
	}

	void Update()
	{
	
	}

	protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
	{
		if(!m_bDragging)
		{
			if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
			{
				// Taps reach the game only once a drag has chosen a spring; until then a tap also
				// starts a drag.
				if(selectedSpring != -1)
				{
					theGame.PressSpring(selectedSpring);
					return true;
				}
			}

			Vector3 pointerPos = ptr.devicePos;

			pointerPos.z = 0;


			pointerPos = Camera.main.ScreenToWorldPoint(pointerPos);

			var rect = Utils.GetCollideBox(gameObject);
			
			// Width and centre offset are taken when the drag starts, so the pick keeps the same
			// grip point under the finger.
			widthPick = rect.xMax - rect.xMin;

			///find center of rect and offset from cursor

			xOffset = ((rect.xMax + rect.xMin) / 2) - pointerPos.x;
			
			UIManager.instance.AddMouseTouchPostUIListener(1, new UIManager.PointerInfoDelegate( MouseListener));

			m_bDragging = true;

			return true;
		}

		// Returning false during a drag keeps HotSpot from running conditions and click actions.
		return false;
	}

	protected void MouseListener(POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
		{
			MouseMoved(ref ptr);
		}else if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
		{
			MouseUp();
		}else if(!Utils.IsTouching())
		{
			MouseUp();
		}
	}

	private void MouseUp()
	{
		if(m_bDragging)
		{
			UIManager.instance.RemoveMouseTouchPostUIListener(1, new UIManager.PointerInfoDelegate( MouseListener));
			m_bDragging = false;
		}
	}

	public void MouseMoved(ref POINTER_INFO ptr)
    {
		if(!m_bDragging)
            return;

        if (ptr.inputDelta.sqrMagnitude == 0)
            return;

        Vector3 newPos = ptr.devicePos;

        newPos.z = 0;

        newPos = Camera.main.ScreenToWorldPoint(newPos);

		if(XRanges == null)
		{
			MakeRangeTable();
		}

		//move the object
		newPos.x += xOffset;

		//newPos.x now holds the centre of the pick; this is its right end
		float rightEnd = newPos.x + (widthPick/2);

		// Finds the band that holds the right end and snaps that end onto its spring. With springs
		// at 0 to 4 and bounds at -0.5 and 4.5, the edges are -0.5, 0.5, 1.5, 2.5, 3.5 and 4.5. A
		// right end at 1.7 therefore selects spring 2 and lands at x 2.
		for(int i=0; i<Springs.Length; i++)
		{
			if(rightEnd >= XRanges[i] && rightEnd < XRanges[i+1])
			{
				newPos.x = Springs[i].transform.position.x - widthPick/2;

				selectedSpring = i;
				bHasSnapped = true;

				break;
			}
		}

		//	捕捉完成后，移动到右侧时，还要捕捉
		if(rightEnd >  TopRight.transform.position.x)
		{
			newPos.x = Springs[4].transform.position.x - widthPick/2;
			selectedSpring = 4;
			bHasSnapped = true;
		}

		//	捕捉完成后，移动到左侧时，还要捕捉
		if(bHasSnapped && (rightEnd < XRanges[0]))
		{
			selectedSpring = 0;
			newPos.x = Springs[0].transform.position.x - widthPick/2;
		}

		// Only x changes; height and depth stay as placed.
		newPos.y = gameObject.transform.position.y;
		newPos.z = gameObject.transform.position.z;
		
		gameObject.transform.position = newPos;
	}
}

/*
 * Lets a GameObject be dragged with the pointer and dropped on targets, with DraggingParams
 * carrying the drop details to the receiver. StartDrag subscribes MouseListener to UIManager, and
 * drag events then move the object and hit-test HotSpots and, optionally, the current level's
 * SceneInventoryHotSpots, fading the object while it is over a target. On release, MouseUp hands
 * the drop to a SnappingHotSpot or sends MethodName to NotifyObj. If the drop failed and
 * DropBackOnFail is set, it animates the object back to origPos. With Persist, position and lock
 * state are saved under objGUID and restored in Start.
 */
using UnityEngine;


public class DraggingParams
{
    /// <summary>
    /// lockedAfterDrop starts false and bSucceedDrop true, so a receiver that changes nothing
    /// accepts the drop and leaves the dragger unlocked.
    /// </summary>
    public DraggingParams(GameObject drag, GameObject drop, States_t newState)
    {
        lockedAfterDrop = false;
        dropStateChange = newState;
        dragObject = drag;
        droppedOn = drop;
    }
    public GameObject dragObject;
    public GameObject droppedOn;
    public States_t dropStateChange;
    public bool lockedAfterDrop;
    public bool bSucceedDrop = true; //defaults to true
}

public class Dragger : MonoBehaviour
{
    /// <summary>
    /// Key for the saved position and, with "lock" appended, the lock flag; it must stay the same
    /// between sessions for Persist to find its data.
    /// </summary>
    public string objGUID = System.Guid.NewGuid().ToString();
    public bool DropBackOnFail = true;
    public bool Persist = false;
    public GameObject[] HotSpots;
    public GameObject ReturningHotSpot;
    public bool Locked = false;
    bool m_bDragging;
    private FadeOutIn m_anim;
    /// <summary>
    /// Target currently under the dragged object, or null; MouseUp treats any non-null value as a
    /// drop.
    /// </summary>
    public GameObject m_lastHit;
    public GameObject NotifyObj;
    public bool FindScreenInvObjects = false;
    public string MethodName;
    public string MissDropMethod;
    public States_t StateChangeOnDrop;
    public ActionOnHelper ActionOnDrop;
    public bool FixedZ = false;

    private Vector3 origPos;
    /// <summary>
    /// Other values match only SceneInventoryHotSpots whose HitTestWantsInventory returns true.
    /// </summary>
    public Inventory_Items_t Inventory; //Defaults to NONE->applies on all inventory item hotspots
    AnimateFromTo m_fallbackAnim;

    SceneInventoryHotSpot[] siHotSpots;

    void Start()
    {
        if (Persist)
        {
            Vector3 newPos = new Vector3();
            // Uses localPosition, matching SaveDragger, so the stored spot is relative to the
            // parent.
            bool bHasPosition = GameSave.instance.ReadVector3(objGUID, ref newPos);
            if (bHasPosition)
            {
                gameObject.transform.localPosition = newPos;
            }
            // The inspector value of Locked is the default when nothing has been saved.
            int lockset = GameSave.GetChapterInt(objGUID + "lock", Locked ? 1 : 0);
            if( lockset == 0 )
                Locked = false;
            else
                Locked = true;            
        }
            
    }

    public void SetDropBackLocation(Vector3 _origPos)
    {
        origPos = _origPos;    
    }

    void Update()
    {
        if (m_bDragging)
        {
            if (m_anim != null)
            {
                if (m_anim.Update())
                {
                    m_anim = null;
                }
            }
        }
        //fallbackAnim is an X/Y fly back to starting position
        if (m_fallbackAnim != null)
        {
            // Position is saved only when the fly-back ends, so the stored spot is the resting
            // one.
            if (m_fallbackAnim.Animate())
            {
                m_fallbackAnim = null;
                SaveDragger();
            }
        }
    }

    public bool IsDragging()
    {
        return m_bDragging;
    }

    public void StartDrag()
    {
        // Locked draggers ignore this, and a call while already dragging does nothing.
        if (Locked)
            return;

        if (!m_bDragging)
        {
            m_lastHit = null;
            origPos = gameObject.transform.position;
            if (FindScreenInvObjects)
            {
                GameObject level = SceneController.instance.GetCurrentLevel();
                // The SceneInventoryHotSpot list is gathered once per drag, not on every move.
                siHotSpots = level.GetComponentsInChildren<SceneInventoryHotSpot>();
            }
            else
                siHotSpots = null;

            UIManager.instance.AddMouseTouchPostUIListener(1, MouseListener);
            m_bDragging = true;
        }
    }

    protected void MouseListener(POINTER_INFO ptr)
    {
        if (!Utils.GoodTouch(ref ptr))
        {
            return;
        }

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            MouseMoved(ref ptr);
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            MouseUp();
        }
        else if (Utils.IsTouching() == false)
        {
            MouseUp();
        }
    }

    /// <summary>
    /// Drops straight onto HotSpots[index] without a drag; index must lie inside HotSpots and that
    /// object must have a SnappingHotSpot.
    /// </summary>
    public void DropOnSnappingHotSpot(int index)
    {
        SnappingHotSpot sshs = HotSpots[index].GetComponent<SnappingHotSpot>();
        DraggingParams param = new DraggingParams(gameObject, HotSpots[index], StateChangeOnDrop);
        sshs.OnDrop(param);

        Locked = param.lockedAfterDrop;

        SaveDragger();
    }

    public void GoBackToHotSpot()
    {
        if (ReturningHotSpot != null)
        {
            Vector3 hotspotPos = ReturningHotSpot.transform.position;
            // Flies back to ReturningHotSpot over InvAnimTime; without one, only the dragging flag
            // is cleared.
            m_fallbackAnim = new AnimateFromTo(gameObject, gameObject.transform.position, hotspotPos, 0f, InventoryController.instance.InvAnimTime, 0f);
        }
        m_bDragging = false;
    }

    void MouseUp()
    {
        if (m_bDragging)
        {

            // ActionOnDrop runs on every release, misses included, before the drop outcome is
            // known.
            if (ActionOnDrop != null)
                ActionOnDrop.RunAction(gameObject, null);

            UIManager.instance.RemoveMouseTouchPostUIListener(1, MouseListener);
            if (m_anim != null)
            {
                m_anim.KillFade();
            }
            m_anim = null;
            
            bool bDropSucceed = false;
            if (m_lastHit != null)
            {
                bDropSucceed = true;

                DraggingParams param = new DraggingParams(gameObject, m_lastHit, StateChangeOnDrop);

                SnappingHotSpot sshs = m_lastHit.GetComponent<SnappingHotSpot>();
                // A SnappingHotSpot sets the lock state but cannot fail the drop; other targets
                // may set bSucceedDrop false in their MethodName handler.
                if (sshs != null)
                {
                    sshs.OnDrop(param);
                    Locked = param.lockedAfterDrop;
                }
                else
                {
                    if (MethodName != string.Empty)
                    {
                        NotifyObj.SendMessage(MethodName, param);                
                    }
                    bDropSucceed = param.bSucceedDrop;
                    Locked = param.lockedAfterDrop;
                }
                SaveDragger();

            }
            // E.g. a release over no target leaves bDropSucceed false, so the object flies back to
            // origPos and MissDropMethod is sent; with DropBackOnFail off it stays where it was
            // dropped and that spot is saved.
            if (!bDropSucceed && DropBackOnFail)
            {

                m_fallbackAnim = new AnimateFromTo(gameObject, gameObject.transform.position, origPos, 0f, InventoryController.instance.InvAnimTime, 0f);

                if (MissDropMethod.Length > 0)
                {
                    NotifyObj.SendMessage(MissDropMethod);
                }
            }
            else
            {
                SaveDragger();
            }

            m_bDragging = false;
            siHotSpots = null;
        }
    }

    /// <summary>
    /// HotSpots are tested first and win over scene inventory targets; within each list the first
    /// overlapping entry in array order is returned.
    /// </summary>
    public GameObject HitTest(Vector3 pos)
    {
        //May have many hotspots

        if (HotSpots != null)
        {
            for (int i = 0; i < HotSpots.Length; i++)
            {
                if (Utils.BoxCollide(HotSpots[i], ref pos))
                {
                    return HotSpots[i];
                }
            }
        }
        if (siHotSpots != null)
        {
            for (int i = 0; i < siHotSpots.Length; i++)
            {
                if (Utils.BoxCollide(siHotSpots[i].gameObject, ref pos))
                {
                    if ((Inventory == Inventory_Items_t.NONE) ||
                        (siHotSpots[i].HitTestWantsInventory(Inventory)))
                    {
                        return ( siHotSpots[i].gameObject );
                        
                    }

                }
            }
        }

        return null;
    }

    public void MouseMoved(ref POINTER_INFO ptr)
    {
        if (m_bDragging == false)
            return;

        // Drag events with no movement are ignored, so no hit test runs.
        if (ptr.inputDelta.sqrMagnitude == 0)
        {
            return;
        }

        // The screen point gets ItemWorldZ as its depth before ScreenToWorldPoint, which places
        // the object that far from the camera.
        Vector3 newPos = ptr.devicePos;
        newPos.z = InventoryController.instance.ItemWorldZ;
        newPos = Camera.main.ScreenToWorldPoint(newPos);
        
        GameObject newHit = HitTest(newPos);
        if (newHit != null)
        {
            // The fade starts when entering a target from none; moving between targets keeps it,
            // and leaving all targets stops its looping.
            if (m_lastHit == null )
            {
                m_anim = new FadeOutIn(gameObject, 0.6f, 0.6f, 0.5f);
            }
            m_lastHit = newHit;
        }
        else
        {
            if (m_lastHit)
            {
                if (m_anim != null)
                {
                    m_anim.SetLoop(false);
                }
                m_lastHit = null;
            }
        }
        // FixedZ keeps the object's current z in place of the camera-derived one.
        if (FixedZ)
            newPos.z = gameObject.transform.position.z;

        gameObject.transform.position = newPos;
    }

    void SaveDragger()
    {
        if (Persist)
        {
            GameSave.instance.WriteVector3(objGUID, gameObject.transform.localPosition);
            GameSave.SetChapterInt(objGUID + "lock", Locked ? 1 : 0);
        }
            
    }
}

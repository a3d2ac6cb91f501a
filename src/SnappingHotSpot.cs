/*
 * On a drop, moves the dragged object to SnapTo, sets whether it stays locked, and then runs
 * ActionOnDrop on this hotspot.
 */
using UnityEngine;

public class SnappingHotSpot : MonoBehaviour
{
    public GameObject SnapTo;
    public ActionOnHelper ActionOnDrop;
    public bool Lock = true;
    
    public void OnDrop(DraggingParams parms)
    {
        parms.dragObject.transform.position = SnapTo.transform.position;
        parms.lockedAfterDrop = Lock;       

        if(ActionOnDrop != null)
            ActionOnDrop.RunAction(this.gameObject,null);
    }
}

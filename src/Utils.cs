/*
 * Static helpers for input, platform queries and 2D hit tests against box colliders and renderer
 * bounds in world XY. HideObjectsWithColliders and ShowObjectsWithColliders work as a pair. The
 * first walks a hierarchy and builds one HideItemInfo per object, which zeroes the collider and
 * disables the renderer. The second replays that ArrayList memento to restore the objects.
 * GetCollideBox feeds BoxCollideBoxes.
 */
using UnityEngine;
using System.Collections;

public class Utils
{
    public static Vector3 vector0 = new Vector3(0,0,0);

    public static iPhoneGeneration Device()
    {
        return iPhoneSettings.generation;
    }

    public static bool GoodTouch(ref POINTER_INFO ptr)
    {
        // Only the pointer with id 0 counts, so a pointer with any other id is rejected.
        return (ptr.id == 0);
    }

    public static bool InternetReachable()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        return true;
    }

    public static bool BoxCollide(GameObject go, ref Vector3 pos)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box == null)
        {
            return false;
        }

        // Corners are half the collider size around the local origin at local z 1, without the
        // collider center. They are used as min and max without reordering. The test includes the
        // lower edges and excludes the upper ones.
        float xMin = -(box.size.x) / 2;
        float xMax = (box.size.x) / 2;
        float yMin = -(box.size.y) / 2;
        float yMax = (box.size.y) / 2;
        Vector3 min = go.transform.TransformPoint(xMin, yMin, 1f);
        Vector3 max = go.transform.TransformPoint(xMax, yMax, 1f);
        xMin = min.x;
        yMin = min.y;
        xMax = max.x;
        yMax = max.y;
        if (pos.x >= xMin && pos.y >= yMin && pos.x < xMax && pos.y < yMax)
        {
            return true;
        }

        return false;
    }

    public static bool IsTouching()
    {
        // Any touch counts on a touchpad, and both mouse modes use button 0; other pointer types
        // give false.
        if (UIManager.instance.pointerType == UIManager.POINTER_TYPE.TOUCHPAD)
        {
            return (Input.touchCount != 0);
        }
        else if (UIManager.instance.pointerType == UIManager.POINTER_TYPE.MOUSE ||
                 UIManager.instance.pointerType == UIManager.POINTER_TYPE.MOUSE_AND_RAY)
        {
            return Input.GetMouseButton(0);
        }

        return false;
    }

    public static bool InBetween(float f, float min, float max)
    {
        // Both bounds are exclusive: InBetween(1, 1, 2) is false.
        return (f > min && f < max);
    }

    public static float AngleRadians2D(Vector3 A, Vector3 B)
    {
        // Only x and y enter the dot product, so A and B should have unit length in XY. For (1,0)
        // and (0,1) the cosine is 0, giving about 1.571 (π/2).
        float cosine = (A.x * B.x) + (A.y * B.y);
        return Mathf.Acos(cosine);
    }

    public static bool IsGerman()
    {
	    return(Application.systemLanguage == SystemLanguage.German);
    }
	
    public static bool IsFrench()
    {
	    return(Application.systemLanguage == SystemLanguage.French);;
    }	
	
    public static bool BoxCollideBoxes(GameObject go1, GameObject go2)
    {
        if (go1 == go2)
        {
            return false;
        }

        Rect gameObjectBox1 = Utils.GetCollideBox(go1);
        Rect gameObjectBox2 = Utils.GetCollideBox(go2);
        // The boxes are apart only if a gap exists on x or on y. Shared edges count as overlap
        // because the comparisons are strict.
        if (gameObjectBox2.xMin > gameObjectBox1.xMax || gameObjectBox2.xMax < gameObjectBox1.xMin)
        {
            return false;
        }

        if (gameObjectBox2.yMin > gameObjectBox1.yMax || gameObjectBox2.yMax < gameObjectBox1.yMin)
        {
            return false;
        }

        return true;
    }

    public static bool IsParent(GameObject parent, GameObject childy)
    {
        // The walk starts at childy's parent, so childy must have one. It climbs until it reaches
        // parent, or passes the root and sets ancestor to null.
        GameObject ancestor = childy.transform.parent.gameObject;
        while (ancestor != null && ancestor != parent)
        {
            if (ancestor.transform.parent != null)
            {
                ancestor = ancestor.transform.parent.gameObject;
            }
            else
            {
                ancestor = null;
            }
        }

        return ancestor == parent;
    }		

    public static Rect GetGameObjectBox(GameObject go)
    {
        return Rect.MinMaxRect(go.renderer.bounds.min.x, go.renderer.bounds.min.y, go.renderer.bounds.max.x, go.renderer.bounds.max.y);
    }

    public static Rect GetCollideBox(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();

        // go must carry a BoxCollider; unlike BoxCollide, this includes the collider center.
        float xMin = box.center.x - box.size.x / 2;
        float xMax = box.center.x + box.size.x / 2;
        float yMin = box.center.y - box.size.y / 2;
        float yMax = box.center.y + box.size.y / 2;
        Vector3 min = go.transform.TransformPoint(xMin, yMin, 1f);
        Vector3 max = go.transform.TransformPoint(xMax, yMax, 1f);

        // A mirrored transform swaps corners; with scale x of -1, local xMin maps to the larger
        // world x. Each axis is reordered to keep the Rect valid.
        if (min.x <= max.x)
        {
            xMin = min.x;
            xMax = max.x;
        }
        else
        {
            xMin = max.x;
            xMax = min.x;
        }

        if (min.y < max.y)
        {
            yMin = min.y;
            yMax = max.y;
        }
        else
        {
            yMin = max.y;
            yMax = min.y;
        }

        return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
    }

    public static void HideObjectsWithColliders(GameObject go, ArrayList outArray, int level = 0)
    {
        // Only the root call (level 0) passes false, so the non-positional ShowHide exemption
        // applies to descendants alone. The list fills depth-first, root first.
        HideItemInfo o = new HideItemInfo(go, (level != 0));
        outArray.Add(o);
        foreach (Transform child in go.transform)
        {
            GameObject theChild = child.gameObject;
            if (theChild != go)
            {
                HideObjectsWithColliders(theChild, outArray, level + 1);
            }
        }
    }

    public static void ShowObjectsWithColliders(ArrayList memento)
    {
        foreach (HideItemInfo info in memento)
        {
            info.ShowItem();
        }
    }
}

public class HideItemInfo
{
    public HideItemInfo(GameObject _go, bool bNoShowHide)
    {
        go = _go;
        BoxCollider box = go.GetComponent<BoxCollider>();

        ShowHide sh = _go.GetComponent<ShowHide>();
        // A descendant whose ShowHide is non-positional keeps its collider; only its renderer is
        // hidden.
        if (sh != null && !sh.Positional && bNoShowHide)
        {
            box = null;
        }

        if (box != null)
        {
            colliderSize = box.size;
            // The size is saved before zeroing so ShowItem can restore it.
            box.size = Utils.vector0;
        }

        if (go.renderer != null)
        {
            renderEnabled = go.renderer.enabled;
            go.renderer.enabled = false;
        }
    }

    public void ShowItem()
    {
        // If no size was saved, colliderSize is zero and the collider is left unchanged.
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (box != null && colliderSize != Utils.vector0)
        {
            box.size = colliderSize;
        }

        if (go.renderer != null)
        {
            go.renderer.enabled = renderEnabled;
        }
    }

    public GameObject go;
    public Vector3 colliderSize;					
    /// <summary>
    /// Stays true if the object had no renderer when hidden, so a renderer present at ShowItem ends
    /// up enabled.
    /// </summary>
    public bool renderEnabled = true;
}

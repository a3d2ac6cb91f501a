using UnityEngine;

/// <summary>
/// Decides whether the object it sits on is a useful hint target right now; all checks must pass.
/// </summary>
public class Hint : MonoBehaviour
{
    public ConditionHelper ActiveWhen;
    public Mover WhenMoved;
    public Mover DisabledWhenMoved;
    public bool bIsMoved;
    public bool Disabled;
    public ShowHide ShownOnce;
    public ShowHide EnabledWhenShownOnce;
    public ShowHide[] EnabledWhenShowing;
    public ShowHide[] EnabledWhenHidden;
    public ShowHide[] DisabledWhenShowing;
    public ShowHide[] DisabledWhenHidden;
    public ShowHide[] DisableWhenANYShowing;
    public Scene_Items_t SceneItem;
    public GlobalStrings_t GlobalString;
    public StringAction_t StringAction = StringAction_t.hint;

    public Scene_Items_t scene_item
    {
        get { return SceneItem; }
    }
    private bool AllVisible(ShowHide[] list)
    {
        foreach (ShowHide hide in list)
        {
            if (!hide.Visible)
            {
                return false;
            }
        }
        return true;
    }
    private bool AllHidden(ShowHide[] list)
    {
        foreach (ShowHide hide in list)
        {
            if (hide.Visible)
            {
                return false;
            }
        }
        return true;
    }
    private void Start()
    {
        ScreenToInventory s2i = GetComponent<ScreenToInventory>();
        HotSpot hot = GetComponent<HotSpot>();
        // A HotSpot overrides a ScreenToInventory item when both are present.
        if (s2i != null)
        {
            SceneItem = s2i.SceneItem;
        }
        if (hot != null)
        {
            SceneItem = hot.scene_item;
        }

    }

    public bool IsHintActive()
    {
        if (Disabled) return false;

        //--Logic--

        Precondition forDebugging = null;

        //All logic is preformed in a series of "AND"
        //if all needed conditions are met and if all unwanted ones are not
        //we consider this hint to be active.

        //IF the activewhen requirements are met
        if (ActiveWhen != null) {
            if (!ActiveWhen.CheckConditions(ref forDebugging)) {
                return false;
            }
        }

        //AND our moved value is correct
        if (WhenMoved != null) {
            // Active only while the mover's moved state equals bIsMoved.
            if (WhenMoved.bMoved != bIsMoved) {
                return false;
            }
        }
        if (DisabledWhenMoved != null) {
            if (DisabledWhenMoved.bMoved) {
                return false;
            }
        }

        //AND we were never shown before
        if(ShownOnce != null) {
            if( ShownOnce.ShownOnce ) {
                return false;
            }
        }

        //AND we were shown before if so required
        if (EnabledWhenShownOnce != null) {
            if (!EnabledWhenShownOnce.ShownOnce) {
                return false;
            }
        }

        //AND all the enabled list are visible

        if (EnabledWhenShowing != null && EnabledWhenShowing.Length != 0) {
            if (!AllVisible(EnabledWhenShowing)) {
                return false;
            }
        }

        //AND some of the disabled lists are hidden
        if (DisabledWhenShowing != null && DisabledWhenShowing.Length != 0) {
            // Fails only when every listed object is visible; one hidden entry is enough.
            if (AllVisible(DisabledWhenShowing)) {
                return false;
            }
        }


        //AND all the enabled lists are hidden

        if (EnabledWhenHidden != null && EnabledWhenHidden.Length != 0) {
            if (!AllHidden(EnabledWhenHidden)) {
                return false;
            }

        }

        //AND some of the disabled-when-hidden lists are shown
        if (DisabledWhenHidden != null && DisabledWhenHidden.Length != 0) {

            // Fails only when every listed object is hidden.
            if (AllHidden(DisabledWhenHidden)) {
                return false;

            }
        }


        //AND none of the ANY disable values are shown
        if (DisableWhenANYShowing != null) {
            foreach (ShowHide hide in DisableWhenANYShowing) {
                if (hide.Visible) {
                    return false;
                }
            }

        }
        //THEN we return true
        return true;
    }

    public void ShowHintText() {

        // Text is shown only when no global string is set.
        if (GlobalString == GlobalStrings_t.NONE) {

            ChapterData.instance.ShowString(null, SceneItem, StringAction, Inventory_Items_t.NONE);
        }

    }
}

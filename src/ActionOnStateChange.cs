/*
 * Runs an ActionOnHelper on this GameObject when a state or inventory change it cares about
 * arrives and its conditions pass. The action runs at once, or after Delay seconds. It registers
 * with ChapterData.instance in Start and unregisters in OnDestroy. A delayed run is stored in
 * runTime, which Update polls each frame.
 */
using UnityEngine;

public class ActionOnStateChange : MonoBehaviour
{
    /// <summary>
    /// Time.time at which a pending delayed action fires, where 0 means nothing is pending. A
    /// second RunAction before it fires moves the deadline instead of queueing another run.
    /// </summary>
    float runTime;

    public float Delay;
    public ConditionHelper Conds;
    public ActionOnHelper theAction;

	// Use this for initialization
	void  Start ()
	{
        ChapterData.instance.RegisterStateListener(this);
	}
    void OnDestroy()
    {
        // The singleton can already be gone here, so unregister only if it still exists.
        if (ChapterData.instance != null)
        {
            ChapterData.instance.UnregisterStateListener(this);
        }
    }
    void Update()
    {
        if ((runTime != 0) && (runTime <= Time.time))
        {
            RunActionNow();
        }
    }

    public void StateChanged(States_t state)
    {
        if (Conds.CaresAbout(state))
        {
            Precondition failedPrecondition = null;
            if (Conds.CheckConditions(ref failedPrecondition))
            {
                RunAction();
            }
        }
    }

    public void InventoryChanged(Inventory_Items_t inventory)
    {
        if (Conds.CaresAbout(inventory))
        {
            Precondition failedPrecondition = null;
            if (Conds.CheckConditions(ref failedPrecondition))
            {
                RunAction();
            }
        }
    }

    public void RunAction()
    {
        if (Delay == 0f)
        {
            RunActionNow();
        }
        else
        {
            // E.g. Time.time 10 and Delay 2.5 give runTime 12.5, and Update runs the action on the
            // first frame at or after 12.5.
            runTime = Time.time + Delay;
        }
    }

    public void RunActionNow()
    {
        // Cleared first so Update stops firing; a direct call therefore also cancels any pending
        // delay.
        runTime = 0f;
        if (theAction != null)
        {
            theAction.RunAction(this.gameObject, null);
        }
    }
}

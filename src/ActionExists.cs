/*
 * Runs StateExists once at start if the chapter data already holds State; later changes are not
 * watched.
 */
using UnityEngine;

public class ActionExists : MonoBehaviour
{
    public States_t State;
    public ActionOnHelper StateExists;

    // Use this for initialization
    void Start ()
    {
        if(ChapterData.instance.HasState(State) == true)
        {
            StateExists.RunAction(gameObject,null);
        }
    }
}

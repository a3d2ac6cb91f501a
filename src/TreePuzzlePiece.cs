/*
 * A draggable, tappable puzzle piece. Start aims ActionAfterTap at this object's Rotate method and
 * the Dragger's ActionOnDrop at CheckDrop. CheckDrop records where the piece landed, snaps it onto
 * FinalSpot when correct, sets its texture, sound and eye indicators, and then asks
 * Tree_Top_Puzzle to re-check for a win.
 */
using UnityEngine;

public class TreePuzzlePiece : HotSpot
{
    public ActionOnHelper ActionAfterTap;
    public GameObject CurrentSpot;
    public GameObject FinalSpot;
    /// <summary>
    /// FinalSpot's x and y with the piece's own z, so snapping never changes draw depth.
    /// </summary>
    Vector3 SnapPos;
    public Texture[] TextureStates;
    public Tree_Top_Puzzle GameManager;
    public bool bRightSide = false;

    // Use this for initialization
    void Start()
    {
        ActionAfterTap.reflectTo = this;
        ActionAfterTap.methodName = "Rotate";
        GetComponent<Dragger>().ActionOnDrop.reflectTo = this;
        GetComponent<Dragger>().ActionOnDrop.methodName = "CheckDrop";
        SnapPos.x = FinalSpot.transform.position.x;
        SnapPos.y = FinalSpot.transform.position.y;
        SnapPos.z = transform.position.z;
    }

    protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
    {
        Dragger d = GetComponent<Dragger>();
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            // Only the first drag event starts the Dragger's drag; later moves go through the
            // Dragger's own listener.
            if (!d.IsDragging())
            {
                d.StartDrag();
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ActionAfterTap.RunAction(gameObject, null);
            CheckDrop();
        }
        return false;
    }



    public void CheckDrop()
    {
        Dragger d = GetComponent<Dragger>();
        // m_lastHit is null after a miss, so CurrentSpot is cleared and CheckWin counts the piece
        // as not placed.
        CurrentSpot = d.m_lastHit;
        if (d.m_lastHit == FinalSpot)
        {
            // TextureStates[1] marks a correct placement and [0] an incorrect one, so the array
            // needs at least two entries.
            GetComponent<Renderer>().sharedMaterial.mainTexture = TextureStates[1];
            SceneController.instance.sfxAudioSource.audio.PlayOneShot(GameManager.PositiveDrop);
            transform.position = SnapPos;
        }
        else
        {
            GetComponent<Renderer>().sharedMaterial.mainTexture = TextureStates[0];
            SceneController.instance.sfxAudioSource.audio.PlayOneShot(GameManager.NegativeDrop);
        }
        // The first matching branch wins. A drop on RightCollider, or a right-side piece on its
        // FinalSpot, shows RightEyesBlue, and any other right-side drop shows LeftEyesRed. A
        // left-side piece on LeftCollider or its FinalSpot shows LeftEyesBlue, otherwise
        // RightEyesRed.
        if (d.m_lastHit == GameManager.RightCollider || (d.m_lastHit == FinalSpot && bRightSide))
        {
            GameManager.RightEyesBlue.Show(true, true);
        }
        else if (bRightSide)
        {
            GameManager.LeftEyesRed.Show(true, true);
        }
        else if (d.m_lastHit == GameManager.LeftCollider || (d.m_lastHit == FinalSpot && !bRightSide))
        {
            GameManager.LeftEyesBlue.Show(true, true);
        }
        else if (!bRightSide)
        {
            GameManager.RightEyesRed.Show(true, true);
        }

        GameManager.CheckWin();
    }
}

/*
 * Runs a two-stage minigame: first every TreePuzzlePiece must sit on its FinalSpot, then both
 * dials must reach step 5. CheckWin, called by the pieces after each drop, opens both Panels once
 * all pieces are placed and then tracks each dial in leftWin and rightWin. Update declares the win
 * when both flags and the placement flag are set. It also applies one-shot bBlue and bRed requests
 * to the right eye indicators.
 */
using UnityEngine;

public class Tree_Top_Puzzle : MiniGame
{

    public TreePuzzlePiece[] PuzzlePieces;
    public ShowHide LeftEyesRed;
    public ShowHide LeftEyesBlue;
    public GameObject LeftCollider;
    public ShowHide RightEyesRed;
    public ShowHide RightEyesBlue;
    public GameObject RightCollider;
    public Mover[] Panels;
    public Rotator[] Dials;
    public ActionOnHelper ActionOnWin;
    public bool bRed = false;
    public bool bBlue = false;
    public AudioClip PositiveDrop;
    public AudioClip NegativeDrop;
    public ShowHide[] CorrectRotations;
    public bool bLeftCorrect = false;
    public bool bPuzzlePiecesPlaced = false;
    public bool leftWin;
    public bool rightWin;


    // Use this for initialization
    void Start()
    {
        // Sets bDisabled on the game camera's CameraControls.
        SceneController.instance.GameCamera.GetComponent<CameraControls>().bDisabled = true;
        MiniGame_Initialize(this.gameObject);
        // Dials start away from the winning step 5, at steps 3 and 1.
        Dials[0].RotateTo(3);
        Dials[1].RotateTo(1);
    }

    public void CheckWin()
    {
        // Stage one runs only until all pieces are placed; any piece off its FinalSpot ends the
        // check early.
        if (!bPuzzlePiecesPlaced)
        {
            for (int i = 0; i < PuzzlePieces.Length; i++)
            {
                if (PuzzlePieces[i].CurrentSpot != PuzzlePieces[i].FinalSpot)
                {
                    return;
                }
            }
            // Requires at least two Panels, Dials and CorrectRotations.
            Panels[0].Move();
            Panels[1].Move();
            bPuzzlePiecesPlaced = true;
            for (int i = 0; i < PuzzlePieces.Length; i++)
            {
                PuzzlePieces[i].GetComponent<BoxCollider>().enabled = false;
            }
        }
        // Runs in the same call right after placement completes, so dials already at step 5 count
        // at once.
        if (bPuzzlePiecesPlaced)
        {
            // A dial at step 5 has its collider turned off and is marked correct; otherwise the
            // collider is turned back on and the mark hidden, so the flags follow the latest dial
            // positions on every call.
            if (Dials[0].currentStep == 5)
            {
                Dials[0].collider.enabled = false;
                CorrectRotations[0].Show(true, true);
                leftWin = true;
            }
            else if (Dials[0].currentStep != 5)
            {
                Dials[0].collider.enabled = true;
                CorrectRotations[0].Hide(true, true);
                leftWin = false;
            }
            if (Dials[1].currentStep == 5)
            {
                Dials[1].collider.enabled = false;
                CorrectRotations[1].Show(true, true);
                rightWin = true;
            }
            else if (Dials[1].currentStep != 5)
            {
                Dials[1].collider.enabled = true;
                CorrectRotations[1].Hide(true, true);
                rightWin = false;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        
        // bBlue and bRed are one-frame requests that each show one right eye color, hide the other
        // and reset themselves; if both are set, red ends up shown.
        if (bBlue)
        {
            RightEyesBlue.Show(true, true);
            RightEyesRed.Hide(true, true);
            bBlue = false;
        }
        if (bRed)
        {
            RightEyesRed.Show(true, true);
            RightEyesBlue.Hide(true, true);
            bRed = false;
        }
        // The flags are cleared after winning so the win actions run once, until CheckWin sets
        // them again.
        if (leftWin && rightWin && bPuzzlePiecesPlaced)
        {
            MiniGame_Win();
            ActionOnWin.RunAction(gameObject, null);
            leftWin = false;
            rightWin = false;
        }
    }
}

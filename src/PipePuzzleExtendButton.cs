/*
 * Button bound to one static pipe. Its grid cell is used by the game's layout. A tap turns off the
 * water flow and asks the pipe to move one step, then reports false.
 */
using UnityEngine;

public class PipePuzzleExtendButton : Button
{	
    public ChitPosition Position;
    
    public StaticPipeElement Pipe;
    
    public PipePuzzleExtendButton()
    {
    }
    
    private void Start()
    {    
    }

    public override bool TapOverride()
    {
        if (Pipe != null)
        {
            this.Pipe.theGame.DisableFlow();
            this.Pipe.Move();
        }
        return false;
    }

    private void Update()
    {
    }
}

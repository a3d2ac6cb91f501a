/*
 * Fixed pipe that can slide one cell at a time along one axis, or grow a rotating part, when its
 * extend button is tapped. Connections lists the cells it covers, in order; the game links through
 * the first and last cells only. PlaceInGame turns those cells from offsets into board cells, and
 * each move then shifts every cell and the transform by one grid step. When a rotator is attached,
 * its step range from 0 to NumSteps limits travel, and its step chooses the direction open at the
 * anchor cell Position.
 */
using UnityEngine;

public class StaticPipeElement : MonoBehaviour
{    
    public PipePieceConnection[] Connections;
    
    public PipePuzzleGame theGame;
    
    public ChitPosition Position;
    
    /// <summary>
    /// +1 moves toward larger x or y and -1 toward smaller; Move flips it when blocked.
    /// </summary>
    public int DirectionSign = 1;
    
    public bool bHorz = true;
    
    public Rotator itsRotatingPipe;
    
    /// <summary>
    /// When set, each forward move adds a cell at the anchor to the front of Connections and each
    /// backward move removes the front cell.
    /// </summary>
    public bool bHideNegative = false;
    
    public RotatorToConnection[] RotationConnections;

    public StaticPipeElement()
    {
    }
    
    private void Start()
    {    
    }

    private void Update()
    {
    }
    
    /// <summary>
    /// Must run exactly once, since each call adds cp to every connection cell again.
    /// </summary>
    public void PlaceInGame(ChitPosition cp)
    {
        foreach (PipePieceConnection connection in this.Connections)
        {
            connection.pc.x += cp.x;
            connection.pc.y += cp.y;
        }
        this.Position = cp;
    }
    
    public bool Occupies(ChitPosition pos)
    {
        foreach (PipePieceConnection c in this.Connections)
        {
            if (ChitPosition.Compare(c.pc, pos))
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// A move is ignored while the rotator is still animating. If the move in the current direction
    /// is blocked, the direction flips and one move is tried the other way. The flipped sign is
    /// kept, so a pipe that reaches its end runs back on later taps.
    /// </summary>
    public void Move()
    {
        if (this.itsRotatingPipe != null && this.itsRotatingPipe.IsRotating())
        {
            return;
        }
        
        if (bHorz)
        {
            if (!this.TryMoveHorz())
            {
                DirectionSign *= -1;
                TryMoveHorz();
            }
        }
        else
        {
            if (!this.TryMoveVert())
            {
                DirectionSign *= -1;
                TryMoveVert();
            }
        }
    }
    
    private bool TryMoveHorz()
    {
        // Forward limits: a rotator at NumSteps, or, without a rotator, a first connection already
        // on the anchor cell.
        if (DirectionSign > 0)
        {
            if (this.itsRotatingPipe != null)
            {
                if (this.itsRotatingPipe.currentStep == this.itsRotatingPipe.NumSteps)
                {
                    return false;
                }
            }
            else if (ChitPosition.Compare(Connections[0].pc, this.Position))
            {
                return false;
            }
            // The cell checked is the one just past the last connection; this pipe's own cells are
            // not counted as blocking.
            var nextPos = new ChitPosition(Connections[Connections.Length-1].pc.x + 1, Connections[Connections.Length-1].pc.y);
            if (!this.theGame.IsOccupied(nextPos, this))
            {
                Vector3 pos = this.transform.position;
                pos.x += this.theGame.dx;
                this.transform.position = pos;
                foreach (PipePieceConnection connection in this.Connections)
                {
                    connection.pc.x += 1;
                }
                // The cells are shifted before growing, so the new front cell sits on the anchor
                // with the old cells one column further on.
                if (bHideNegative) GrowConnectionsList();
                if (itsRotatingPipe) itsRotatingPipe.Rotate();
                return true;
            }
        }
        else
        {
            // Backward limits: a rotator at step 0, or, without a rotator, a last connection
            // already on the anchor cell.
            if (this.itsRotatingPipe != null)
            {
                if (this.itsRotatingPipe.currentStep == 0)
                {
                    return false;
                }
            }
            else if (ChitPosition.Compare(Connections[Connections.Length-1].pc, this.Position))
            {
                return false;
            }
            
            bool canMove = true;
            // With a rotator attached, the cell behind is not checked for blockers.
            if (this.itsRotatingPipe == null)
            {
                var behindPos = new ChitPosition(Connections[0].pc.x - 1, Connections[0].pc.y);
                if (this.theGame.IsOccupied(behindPos, this))
                {
                    canMove = false;
                }
            }
            if (canMove)
            {
                Vector3 pos = this.transform.position;
                pos.x -= this.theGame.dx;
                this.transform.position = pos;
                foreach (PipePieceConnection connection in this.Connections)
                {
                    connection.pc.x -= 1;
                }
                if (bHideNegative) ShrinkConnectionsList();
                if (itsRotatingPipe != null)
                {
                    // Animates the rotator back one step rather than rotating it forward again.
                    itsRotatingPipe.RotateToTime(itsRotatingPipe.currentStep - 1, itsRotatingPipe.duration, true);
                }
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Same rules as the horizontal move but on rows. Row +1 adds dy, which is negative, so forward
    /// moves the pipe down on screen.
    /// </summary>
    private bool TryMoveVert()
    {
        if (DirectionSign > 0)
        {
            if (this.itsRotatingPipe != null)
            {
                if (this.itsRotatingPipe.currentStep == this.itsRotatingPipe.NumSteps)
                {
                    return false;
                }
            }
            else if (ChitPosition.Compare(Connections[0].pc, this.Position))
            {
                return false;
            }
            var nextPos = new ChitPosition(Connections[Connections.Length-1].pc.x, Connections[Connections.Length-1].pc.y + 1);
            if (!this.theGame.IsOccupied(nextPos, this))
            {
                Vector3 pos = this.transform.position;
                pos.y += this.theGame.dy;
                this.transform.position = pos;
                foreach (PipePieceConnection connection in this.Connections)
                {
                    connection.pc.y += 1;
                }
                if (bHideNegative) GrowConnectionsList();
                if (this.itsRotatingPipe != null)
                {
                    this.itsRotatingPipe.Rotate();
                }
                return true;
            }
        }
        else
        {
            // Unlike the horizontal case, without a rotator both the anchor check and the
            // behind-cell check feed one flag.
            bool canMove = true;
            if (this.itsRotatingPipe != null)
            {
                if (this.itsRotatingPipe.currentStep == 0)
                {
                    canMove = false;
                }
            }
            else
            {
                if (ChitPosition.Compare(Connections[Connections.Length-1].pc, this.Position))
                {
                    canMove = false;
                }
                var behindPos = new ChitPosition(Connections[0].pc.x, Connections[0].pc.y - 1);
                if (this.theGame.IsOccupied(behindPos, this))
                {
                    canMove = false;
                }
            }
            if (canMove)
            {
                Vector3 pos = this.transform.position;
                pos.y -= this.theGame.dy;
                this.transform.position = pos;
                foreach (PipePieceConnection connection in this.Connections)
                {
                    connection.pc.y -= 1;
                }
                if (bHideNegative) ShrinkConnectionsList();
                if (this.itsRotatingPipe != null)
                {
                    this.itsRotatingPipe.RotateToTime(itsRotatingPipe.currentStep - 1, itsRotatingPipe.duration, true);
                }
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Example: with two cells, the new list has three entries; index 0 is a new cell at Position
    /// with no open direction, followed by the old two cells in order.
    /// </summary>
    private void GrowConnectionsList()
    {
        if (!bHideNegative)
        {
            return;
        }
        
        var newOrder = new PipePieceConnection[Connections.Length + 1];
        newOrder[0] = new PipePieceConnection();
        newOrder[0].Initialize(this.Position);
        for (int i = 0; i < this.Connections.Length; ++i)
        {
            newOrder[i+1] = this.Connections[i];
        }
        this.Connections = newOrder;
    }
    
    /// <summary>
    /// Drops index 0 and keeps the rest in order; it does nothing unless bHideNegative is set.
    /// </summary>
    private void ShrinkConnectionsList()
    {
        if (bHideNegative)
        {
            var newOrder = new PipePieceConnection[Connections.Length - 1];
            for (int i = 0; i < newOrder.Length; ++i)
            {
                newOrder[i] = Connections[i+1];
            }            
            this.Connections = newOrder;
        }
    }
    
    /// <summary>
    /// Without a rotator, the pipe is a passage between its first and last cells: input fitting one
    /// end yields the other end. Cells in between are never tested.
    /// </summary>
    public bool CanConnect(PipePieceConnection input, out PipePieceConnection output)
    {
        output = null;
        if (itsRotatingPipe == null)
        {
            var lastConnection = Connections[Connections.Length - 1];
            if (Connections[0].CanConnect(input))
            {
                output = lastConnection;
                return true;
            }
            if (lastConnection.CanConnect(input))
            {
                output = Connections[0];
                return true;
            }
        }
        else
        {
            var lastConnection = Connections[Connections.Length-1];
            
            // With a rotator, input is rejected unless Adjacent reports its cell next to the
            // anchor, or the last cell next to it.
            if (!this.Position.Adjacent(input.pc) &&
                !input.pc.Adjacent(lastConnection.pc))
            {
                return false;
            }
            
            // The anchor end opens in the single direction given by the rotator's current step, so
            // turning the rotator changes which neighbour can link to it.
            PipePieceConnection rotbit = new PipePieceConnection();
            rotbit.Initialize(this.Position, this.GetRotatorConnection().Connection);
            
            if (rotbit.CanConnect(input))
            {
                output = lastConnection;
                return true;
            }
            if (lastConnection.CanConnect(input))
            {
                output = rotbit;
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// Requires an entry for the current rotator step in RotationConnections.
    /// </summary>
    private RotatorToConnection GetRotatorConnection()
    {
        return RotatorToConnection.GetConnection(this.itsRotatingPipe.currentStep, this.RotationConnections);
    }
}

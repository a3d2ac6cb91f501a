/*
 * Movable pipe piece. It is placed on the grid by the game's drop handling. A tap turns its
 * rotator by one step, and its two open directions are then looked up again from the rotation
 * table. Dragging a placed piece takes it off the board first, and a drop that fails sends it back
 * to the inventory.
 */
using UnityEngine;

public class PipePuzzlePiece : HotSpot
{
    public bool bOnScreen = false;

    public PipePieceConnection Connection;
    
    public PipePuzzleGame theGame;
    
    public Rotator itsRotator;
    
    public RotatorToConnection[] RotationConnections;
    
    public PipePuzzlePiece()
    {
    }
    
    private void Start()
    {    
    }
    
    /// <summary>
    /// Builds a fresh connection with two direction slots, both filled from the rotation table
    /// entry for the current step.
    /// </summary>
    public void DropOnGrid(ChitPosition pos)
    {
        this.Connection = new PipePieceConnection();
        this.Connection.pc = pos;
        this.Connection.Connections = new PipePieceConnection.Connection_t[2];
        this.UpdateConnections();
    }
    
    protected override bool ClickActionSubclass(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            Dragger drag = this.GetComponent<Dragger>();
            if (!drag.IsDragging())
            {
                // Removal comes before the drag starts, so the piece's old cell is free for any
                // drop, including a drop back onto the same cell.
                theGame.RemovePieceFromBoard(this);
                drag.StartDrag();
                drag.SetDropBackLocation(this.theGame.PipeInventory.transform.position);
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            this.itsRotator.Rotate();
            this.UpdateConnections();
        }
        return false;
    }
    
    /// <summary>
    /// Each rotator step the piece can reach needs an entry in RotationConnections, since the
    /// result of the lookup is used directly.
    /// </summary>
    private void UpdateConnections()
    {
        this.Connection.Connections[0] = RotatorToConnection.GetConnection(this.itsRotator.currentStep, this.RotationConnections).Connection;
        this.Connection.Connections[1] = RotatorToConnection.GetConnection(this.itsRotator.currentStep, this.RotationConnections).Connect2IfNeeded;
    }
    
    private void Update()
    {
    }
}

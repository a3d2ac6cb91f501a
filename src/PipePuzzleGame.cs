/*
 * Pipe-laying mini-game on a grid of 10 columns and 5 rows fitted to the Grid object's collider.
 * Rocks, static pipes and pieces placed on the board each block a cell. Extend buttons and the
 * inventory change the board, and every such change turns the water off. TestPipe walks from
 * StartConnection through each link that fits the current end, using Traverse, which first tries
 * board pieces and then static pipes. If the last end reached fits WinConnection, the game is won.
 * Otherwise the water particle is placed at the leaking end and starts to emit.
 */
using UnityEngine;
using System.Collections.Generic;

public class PipePuzzleGame : MiniGame
{	
    public ActionOnHelper ActionOnWin;
    
    public PipePuzzleExtendButton[] Buttons;
    
    public GameObject[] rocks;
    /// <summary>
    /// Paired with rocks by index, so rocks needs at least as many entries as RockGrid.
    /// </summary>
    public ChitPosition[] RockGrid;
    
    public List<StaticPipeElement> StaticPipes = new List<StaticPipeElement>();
    
    public List<PipePuzzlePiece> BoardPieces = new List<PipePuzzlePiece>();
    
    public PipePuzzlePiece Pipe;
    public PipePuzzleInventory PipeInventory;
    
    protected PipePuzzlePiece Dragging;
    
    public GameObject Grid;
    
    public PipePieceConnection StartConnection;
    
    public PipePieceConnection WinConnection;
    
    public Rotator waterParticle;
    
    /// <summary>
    /// World-space size of one column; dy below is negative, because rows run downward from the top
    /// edge.
    /// </summary>
    public float dx;
    
    public float dy;
    
    /// <summary>
    /// left and top hold the world position of the centre of cell (0,0).
    /// </summary>
    public float left;
    
    public float top;
    
    public PipePuzzleGame()
    {
    }
    
    private void Start()
    {
        MiniGame_Initialize(this.gameObject);

        var cam = SceneController.instance.GameCamera.GetComponent<CameraControls>();
        cam.bDisabled = true;

        Rect gridBox = Utils.GetCollideBox(Grid);
        this.left = gridBox.xMin;
        this.top = gridBox.yMax;
        // Example: a box with xMin 0, width 100, yMax 50 and height 50 gives dx 10, dy -10, left 5
        // and top 45, so cell (3,2) is centred at (35,25).
        this.dx = gridBox.width / 10.0f;
        this.dy = -gridBox.height / 5.0f;
        this.left += 0.5f * this.dx;
        this.top += 0.5f * this.dy;
        
        // Runs before theGame is set on the static pipes, but layout only places them, so it does
        // not need theGame.
        this.LayoutStaticObjects();
        foreach (StaticPipeElement element in this.StaticPipes)
        {
            element.theGame = this;
        }
    }
    
    public void LayoutStaticObjects()
    {
        foreach (var button in this.Buttons)
        {
            // Buttons are moved to their cell first; each attached pipe then has its connection
            // cells offset by the button's cell and is registered as a static pipe.
            SetPosition(button.gameObject, button.Position.x, button.Position.y);
            if (button.Pipe != null)
            {
                button.Pipe.PlaceInGame(button.Position);
                StaticPipes.Add(button.Pipe);
            }
        }
        
        for (int i = 0; i < this.RockGrid.Length; ++i)
        {
            SetPosition(rocks[i], RockGrid[i].x, RockGrid[i].y);
        }
    }
    
    /// <summary>
    /// Clones the Pipe template as a child of the game at the inventory's position and starts
    /// dragging the clone; the template itself stays in place.
    /// </summary>
    public void StartDragFromInventory()
    {
        GameObject go = (GameObject)GameObject.Instantiate(this.Pipe.gameObject);
        go.transform.parent = this.gameObject.transform;
        go.transform.position = this.PipeInventory.gameObject.transform.position;
        Dragging = go.GetComponent<PipePuzzlePiece>();
        go.GetComponent<Dragger>().StartDrag();
    }
    
    /// <summary>
    /// Truncates toward zero and clamps to the range 0 to max, so positions outside the grid snap
    /// to the nearest edge cell.
    /// </summary>
    private int GridCheck(string debug, float val, int max)
    {
        int x = (int)val;
        if (x < 0)
        {
            x = 0;
        }
        else if (x > max)
        {
            x = max;
        }
        
        return x;
    }
    
    /// <summary>
    /// Adding half a cell before truncating rounds to the nearest cell centre. With the example
    /// grid, x 38 gives (38-5+5)/10 = 3.8, so column 3, and y 27 gives (27-45-5)/(-10) = 2.3, so
    /// row 2.
    /// </summary>
    private ChitPosition Snap(float x, float y)
    {
        int column = GridCheck("snap x", (x - this.left + 0.5f * this.dx) / this.dx, 9);
        int row = GridCheck("snap y", (y - this.top + 0.5f * this.dy) / this.dy, 4);
        return new ChitPosition(column, row);
    }
    
    public void DropOnGrid(DraggingParams parms)
    {
        ChitPosition pos = this.Snap(parms.dragObject.transform.position.x, parms.dragObject.transform.position.y);
        // The outcome is written back into parms for the caller; a drop onto a blocked cell leaves
        // the piece off the board.
        parms.bSucceedDrop = !this.IsOccupied(pos, null);
        if (parms.bSucceedDrop)
        {
            // The layout changes, so water that is still running would no longer match the pipes.
            this.DisableFlow();
            this.SetPosition(parms.dragObject, pos.x, pos.y);
            PipePuzzlePiece ppp = parms.dragObject.GetComponent<PipePuzzlePiece>();
            ppp.DropOnGrid(pos);
            BoardPieces.Add(ppp);
        }
        // Cleared whether or not the drop succeeded.
        Dragging = null;
    }

    public void MissedDropGrid()
    {
        Dragging = null;
    }
    
    public void RemovePieceFromBoard(PipePuzzlePiece pc)
    {
        this.DisableFlow();
        this.BoardPieces.Remove(pc);
    }
    
    public bool FlowOn()
    {
        return this.waterParticle.particleEmitter.emit;
    }
    
    public void DisableFlow()
    {
        this.waterParticle.particleEmitter.emit = false;
    }
    
    /// <summary>
    /// Checks rocks, then static pipes, then board pieces. src lets a static pipe test cells
    /// without counting its own cells as blocked; null counts every static pipe.
    /// </summary>
    public bool IsOccupied(ChitPosition pos, StaticPipeElement src)
    {
        foreach (ChitPosition rockPos in this.RockGrid)
        {
            if (rockPos.x == pos.x && rockPos.y == pos.y)
            {
                return true;
            }
        }
        
        foreach (StaticPipeElement element in this.StaticPipes)
        {
            if (element == src)
            {
                continue;
            }
            
            if (element.Occupies(pos))
            {
                return true;
            }
        }
        
        foreach (PipePuzzlePiece ppp in this.BoardPieces)
        {
            if (ChitPosition.Compare(ppp.Connection.pc, pos))
            {
                return true;
            }
        }
        
        return false;
    }
    
    /// <summary>
    /// Returns the far side of the first unused link that fits input: a board piece's own
    /// two-direction connection, or the opposite end of a static pipe. Each link found is added to
    /// its list, so a walk never reuses one. Passing null lists only probes, with nothing recorded
    /// and nothing skipped.
    /// </summary>
    public PipePieceConnection Traverse(PipePieceConnection input, List<PipePuzzlePiece> visited, List<StaticPipeElement> sps)
    {
        foreach (PipePuzzlePiece ppp in this.BoardPieces)
        {
            if (visited == null || !visited.Contains(ppp))
            {
                if (ppp.Connection.CanConnect(input))
                {
                    if (visited != null) visited.Add(ppp);
                    return ppp.Connection;
                }
            }
        }
        
        foreach (StaticPipeElement sp in this.StaticPipes)
        {            
            if (sps == null || !sps.Contains(sp))
            {
                PipePieceConnection c;
                if (sp.CanConnect(input, out c))
                {
                    if (sps != null) sps.Add(sp);
                    return c;
                }
            }
        }
        return null;
    }
    
    private void SetPosition(GameObject go, int x, int y)
    {
        Vector3 pos = go.transform.position;
        pos.x = this.GetX(x);
        pos.y = this.GetY(y);
        go.transform.position = pos;
    }
    
    private float GetX(int i)
    {
        return this.left + i*this.dx;
    }
    
    private float GetY(int j)
    {
        return this.top + j*this.dy;
    }
    
    /// <summary>
    /// Acts as a toggle: running water is switched off, otherwise the pipe is tested, which may
    /// start a leak.
    /// </summary>
    private void TurnOnPipe()
    {
        if (this.waterParticle.particleEmitter.emit)
        {
            this.waterParticle.particleEmitter.emit = false;
            return;
        }
        
        TestPipe();
    }
    
    private void TestPipe()
    {
        PipePieceConnection currentInput = StartConnection;
        PipePieceConnection currentOutput = null;
        List<PipePuzzlePiece> visited = new List<PipePuzzlePiece>();
        List<StaticPipeElement> sps = new List<StaticPipeElement>();

        // currentInput always ends as the last connection reached; it stays StartConnection if
        // nothing links to it.
        do
        {
            if (currentOutput != null) currentInput = currentOutput;
            currentOutput = this.Traverse(currentInput, visited, sps);
        } while (currentOutput != null);
        
        if (currentInput.CanConnect(this.WinConnection))
        {
            MiniGame_Win();
            this.ActionOnWin.RunAction(this.gameObject, null);
        }
        else
        {
            BlowPipeFrom(currentInput);
        }
    }
    
    /// <summary>
    /// Picks one open direction of the leaking connection, then places the water particle half a
    /// cell outward from the cell centre on that side and turns its rotation to match.
    /// </summary>
    private void BlowPipeFrom(PipePieceConnection fromWhere)
    {
        float x = GetX(fromWhere.pc.x);
        float y = GetY(fromWhere.pc.y);
        PipePieceConnection[] connections = fromWhere.Split();
        if (connections.Length == 1)
        {
            fromWhere = connections[0];
        }
        else
        {
            // With several directions, the first one that has nothing linked to it is chosen, and
            // North at cell (0,0) is skipped. If none qualifies, fromWhere keeps all its
            // directions and its first one is used.
            for (int i = 0; i < connections.Length; ++i)
            {
                if (this.Traverse(connections[i], null, null) == null)
                {
                    if (connections[i].Connections[0] == PipePieceConnection.Connection_t.North &&
                        fromWhere.pc.x == 0 && fromWhere.pc.y == 0)
                    {
                        continue;
                    }
                    fromWhere = connections[i];
                    break;
                }
            }
        }
        int rotatorStep = 0;
        // Rotator steps: East 0, North 1, West 2, South 3. Since dy is negative, subtracting half
        // of it for North moves the particle up.
        switch (fromWhere.Connections[0])
        {
            case PipePieceConnection.Connection_t.North:
                y -= 0.5f*this.dy;
                rotatorStep = 1;
                break;
            case PipePieceConnection.Connection_t.South:
                rotatorStep = 3;
                y += 0.5f*this.dy;
                break;
            case PipePieceConnection.Connection_t.East:
                x += 0.5f*this.dx;
                rotatorStep = 0;
                break;
            case PipePieceConnection.Connection_t.West:
                x -= 0.5f*this.dx;
                rotatorStep = 2;
                break;
            default:
                break;
        }
        this.waterParticle.RotateTo(rotatorStep);
        this.waterParticle.transform.position = new Vector3(x, y, this.waterParticle.transform.position.z);
        this.waterParticle.particleEmitter.emit = true;
    }
}

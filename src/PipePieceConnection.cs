/*
 * Grid cell plus a list of open directions, used by movable pieces, static pipes and the start and
 * end points of the pipe puzzle. CanConnect decides whether two cells that share an edge both open
 * onto that edge; Split breaks a cell with several directions into one single-direction copy per
 * direction. On the grid, column x grows eastward and row y grows southward.
 */
using System;

[Serializable()]
public class PipePieceConnection
{
    public enum Connection_t
    {
        None, North, South, East, West
    };
    
    public ChitPosition pc;
    
    public Connection_t[] Connections;
    
    public PipePieceConnection()
    {
    }
    
    /// <summary>
    /// Stores a new ChitPosition built from the coordinates, so later changes to pos do not move
    /// this connection; the cell opens in no direction.
    /// </summary>
    public void Initialize(ChitPosition pos)
    {
        this.pc = new ChitPosition(pos.x, pos.y);
        this.Connections = new Connection_t[1];
        this.Connections[0] = Connection_t.None;
    }
    
    public void Initialize(ChitPosition pos, Connection_t connect)
    {
        this.pc = new ChitPosition(pos.x, pos.y);
        this.Connections = new Connection_t[1];
        this.Connections[0] = connect;
    }
    
    /// <summary>
    /// For example, a cell at (2,3) with North and East yields two connections at (2,3), one
    /// opening North and one opening East.
    /// </summary>
    public PipePieceConnection[] Split()
    {
        PipePieceConnection[] ret = new PipePieceConnection[this.Connections.Length];
        for (int i = 0; i < ret.Length; ++i)
        {
            ret[i] = new PipePieceConnection();
            ret[i].Initialize(this.pc, this.Connections[i]);
        }
        return ret;
    }
    
    private bool HasConnection(Connection_t con)
    {
        // A connection whose direction list was never set has no openings.
        if (this.Connections == null)
        {
            return false;
        }
        foreach (var val in this.Connections)
        {
            if (val == con)
            {
                return true;
            }
        }
        return false;
    }
    
    /// <summary>
    /// The result is symmetric: for example, this at (4,1) and src at (4,2) need this to open South
    /// and src to open North. Cells that are not orthogonal neighbours, including the same cell,
    /// never connect.
    /// </summary>
    public bool CanConnect(PipePieceConnection src)
    {
        if (src.pc.x == pc.x)
        {
            if (pc.y + 1 == src.pc.y)
            {
                return src.HasConnection(Connection_t.North) && HasConnection(Connection_t.South);
            }
            else if (pc.y - 1 == src.pc.y)
            {
                return HasConnection(Connection_t.North) && src.HasConnection(Connection_t.South);
            }
        }
        else if (src.pc.y == pc.y)
        {
            if (pc.x + 1 == src.pc.x)
            {
                return HasConnection(Connection_t.East) && src.HasConnection(Connection_t.West);
            }
            else if (pc.x  - 1 == src.pc.x)
            {
                return src.HasConnection(Connection_t.East) && HasConnection(Connection_t.West);
            }
        }
        return false;
    }
}

/*
 * ChitPosition is a mutable grid cell, with x as the column and y as the row. DragonChestTile is a
 * scene object holding one such cell, which the puzzle edits in place when the tile moves.
 */
using UnityEngine;

[System.Serializable]
public class ChitPosition
{
	public int x;
	public int y;

	public ChitPosition(int _x, int _y)
	{
		x = _x;
		y = _y;
	}

	public int Row
	{
		get{return y;}
	}

	public int Column
	{
		get{return x;}
	}

	public static bool Compare(ChitPosition a, ChitPosition b)
	{
		return ((a.Row == b.Row) && (a.Column == b.Column));
	}

	/// <summary>
	/// True only for the four orthogonal neighbours; diagonal cells and the same cell return false.
	/// </summary>
	public bool Adjacent(ChitPosition src)
	{
		if(src.x == x)
		{
			if((src.y == (y + 1)) ||(src.y == (y -1) ))
			{
				return true;
			}
		}

		if(src.y == y)
		{
			if((src.x == (x + 1)) ||(src.x == (x -1) ))
			{
				return true;
			}
		}

		return false;
	}
}

public class DragonChestTile : MonoBehaviour
{
	public ChitPosition TilePos = new ChitPosition(0, 0);

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}

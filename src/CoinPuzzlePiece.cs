/*
 * Defines a board square that tracks its own piece state and position and sends clicks to its
 * CoinPuzzleGame. It also defines the serializable row/column position and a record of an index
 * with up to four linked indexes, where -1 fills the slots that are not given.
 */
using UnityEngine;

[System.Serializable]
public class CoinPosition
{
	public int row;
	public int column;
}

class CPAdjacency
{
	public int	index;
	public int	to1;
	public int	to2;
	public int	to3;
	public int	to4;
	
	public CPAdjacency(int _idx, int _to1, int _to2)
	{
		index = _idx;
		to1 = _to1;
		to2 = _to2;
		to3 = -1;
		to4 = -1;
	}

	public CPAdjacency(int _idx, int _to1, int _to2, int _to3)
	{
		index = _idx;
		to1 = _to1;
		to2 = _to2;
		to3 = _to3;
		to4 = -1;
	}
	public CPAdjacency(int _idx, int _to1, int _to2, int _to3, int _to4)
	{
		index = _idx;
		to1 = _to1;
		to2 = _to2;
		to3 = _to3;
		to4 = _to4;
	}
}

public class CoinPuzzlePiece : HotSpot {
	public CoinPuzzlePieceState	State;
	CoinPuzzlePieceState		OriginalState;

	public CoinPosition	Pos;

	public GameObject	itsPiece;
	public CoinPuzzleGame	theGame;

	// Use this for initialization
	void Start () {
		// Captures the state set in the scene so Reset can restore the starting layout.
		OriginalState = State;
	}
	
	/// <summary>
	/// Only occupied squares react. A click on the empty square returns false and never reaches the
	/// game.
	/// </summary>
	protected override bool ClickActionSubclass (ref POINTER_INFO ptr)
	{
		if(State != CoinPuzzlePieceState.empty)
		{
			theGame.Click(this);
			return true;
		}
		return false;
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Snaps the given object onto this square. The previous square that held the object keeps its
	/// reference.
	/// </summary>
	public void SetPiece(GameObject go)
	{
		itsPiece = go;
		itsPiece.transform.position = transform.position;
	}

	public void Reset()
	{
		State = OriginalState;
	}
}

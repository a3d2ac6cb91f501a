/*
 * Runs a sliding coin puzzle on a board of CoinPuzzlePiece squares, each of which is queen, king
 * or empty. Start creates eight king and eight queen objects under ParentForPieces and gives them
 * to squares by their starting state. A click on an occupied square comes in through Click, which
 * moves that piece into the one empty square when it is one step away or can jump a piece of the
 * other kind. Each move counts three digit counters down and then checks for a win. When the
 * counters reach zero, GameOver moves and Update resets the board three seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class CoinPuzzleGame : MiniGame {

	public CoinPuzzlePiece[]	PuzzlePieces;

	public GameObject	King;
	public GameObject	Queen;
	public CoinPuzzleCounter	HundredsCounter;
	public CoinPuzzleCounter	TensCounter;
	public CoinPuzzleCounter	OnesCounter;
	public Mover			GameOver;
	public ActionOnHelper	ActionOnWin;
	
	// Little createions will be parented to this object
	public GameObject	ParentForPieces;

	public AudioClip	positiveMoveSound;
	public AudioClip	negativeMoveSound;
	
	/// <summary>
	/// These pools are filled once in Start. InitPieces hands them out in board order, so the
	/// starting layout may hold at most eight squares of each kind.
	/// </summary>
	List<GameObject>		Kings = new List<GameObject>();
	List<GameObject>		Queens = new List<GameObject>();

	/// <summary>
	/// Move sets this flag when the counters run out. Update then waits until gameOverResetTime
	/// before it resets the board.
	/// </summary>
	bool bGameOverMove = false;
	float gameOverResetTime;

	// Use this for initialization
	void Start () {
		for(int i=0; i <8; i++)
		{
			GameObject king = (GameObject)Instantiate(King);
			GameObject queen = (GameObject)Instantiate(Queen);
			king.transform.parent  = ParentForPieces.transform;
			queen.transform.parent  = ParentForPieces.transform;
			Kings.Add(king);
			Queens.Add(queen);
		}

		InitPieces(false);
		MiniGame_Initialize(gameObject);
	}

	/// <summary>
	/// Takes the same win path as CheckWin but does not test the board.
	/// </summary>
	public void Skip()
	{
		MiniGame_Win();
		ActionOnWin.RunAction(this.gameObject, null);
	}

	/// <summary>
	/// A win needs the middle square (2,2) empty, queens on every square above row 2 and left of
	/// the middle in row 2, and kings on every square below row 2 and right of the middle. On
	/// success this method runs MiniGame_Win and ActionOnWin itself, so Move only has to stop.
	/// </summary>
	bool CheckWin()
	{
		CoinPuzzlePiece squareMiddle = GetSquare(2,2);
		if(squareMiddle.State != CoinPuzzlePieceState.empty)
			return false;

		// Go through the whole square
		foreach(CoinPuzzlePiece pc in PuzzlePieces)
		{
			if(pc.Pos.row < 2 && pc.State != CoinPuzzlePieceState.queen)
			{
				Debug.Log("Needs queen at " + pc.Pos.row + " " + pc.Pos.column);
				return false;
			}
			if(pc.Pos.row > 2 && pc.State != CoinPuzzlePieceState.king)
			{
				Debug.Log("Needs king at " + pc.Pos.row + " " + pc.Pos.column);
				return false;
			}
			if(pc.Pos.row == 2 && pc.Pos.column < 2 && pc.State != CoinPuzzlePieceState.queen)
			{
				Debug.Log("Needs queen1 at " + pc.Pos.row + " " + pc.Pos.column);
				return false;
			}
			if(pc.Pos.row == 2 && pc.Pos.column > 2 && pc.State != CoinPuzzlePieceState.king)
			{
				Debug.Log("Needs king1 at " + pc.Pos.row + " " + pc.Pos.column);
				return false;
			}
		}

		Debug.Log("Win!");
		MiniGame_Win();
		ActionOnWin.RunAction(this.gameObject, null);
		return true;
	}

	void Reset()
	{
		InitPieces(true);
	}

	/// <summary>
	/// Gives each occupied square the next pooled king or queen by its state and links the square
	/// back to this game. With bReset set, each square first goes back to its starting state and
	/// the counters are set to 1, 0, 1, so the player has 101 moves. Pooled objects are moved
	/// rather than recreated.
	/// </summary>
	void InitPieces(bool bReset)
	{
		int KingCount = 0;
		int QueenCount = 0;
		foreach(CoinPuzzlePiece pc in PuzzlePieces)
		{
			if(bReset)
				pc.Reset();

			pc.theGame = this;
			if(pc.State == CoinPuzzlePieceState.queen)
			{
				pc.SetPiece(Queens[QueenCount]);
				QueenCount ++;
			}
			else if(pc.State == CoinPuzzlePieceState.king)
			{
				pc.SetPiece(Kings[KingCount]);
				KingCount++;
			}
		}

		if(bReset)
		{
			HundredsCounter.Value = 1;
			TensCounter.Value = 0;
			OnesCounter.Value = 1;
		}
	}
	
	/// <summary>
	/// Pieces only ever move into the empty square. Any other click plays the negative sound and
	/// changes nothing.
	/// </summary>
	public void Click(CoinPuzzlePiece pc)
	{
		// Find the vacant square
		CoinPuzzlePiece vacant = GetVacantSquare();
		
		// is it next to the piece we want to move?
		if(Adjacent(vacant.Pos,pc.Pos,1))
		{
			Move(vacant,pc);
		}
		else if(CanJumpTo(vacant,pc))
		{
			Move(vacant,pc);
		}
		else
			// Play negative move noise
			SceneController.instance.sfxAudioSource.PlayOneShot(negativeMoveSound);
	}
	
	/// <summary>
	/// Looks for the square between the vacant square and the piece when they are exactly two apart
	/// on one row or column. Example: vacant (2,2) and piece (2,4) give (2,3). The jump is allowed
	/// only if (2,3) holds the other kind, so a queen can only jump a king. Diagonals and other
	/// distances leave squareToJump null and return false.
	/// </summary>
	bool CanJumpTo(CoinPuzzlePiece vacant, CoinPuzzlePiece pc)
	{
		// See if a jump is possible
		CoinPuzzlePiece squareToJump = null;
		if(vacant.Pos.row == pc.Pos.row)
		{	
			if(vacant.Pos.column + 2 == pc.Pos.column)
			{
				squareToJump = GetSquare(vacant.Pos.row,vacant.Pos.column+1);
			}
			else if(vacant.Pos.column == pc.Pos.column + 2)
			{
				squareToJump = GetSquare(vacant.Pos.row,pc.Pos.column+1);
			}
		}
		if(vacant.Pos.column == pc.Pos.column)
		{
			if(vacant.Pos.row + 2 == pc.Pos.row)
			{
				squareToJump = GetSquare(vacant.Pos.row+1,vacant.Pos.column);
			}
			else if(vacant.Pos.row == pc.Pos.row + 2)
			{
				squareToJump = GetSquare(pc.Pos.row+1,vacant.Pos.column);
			}
		}

		// Only when theres a jumpable square
		if(squareToJump != null && squareToJump.State != CoinPuzzlePieceState.empty)
		{
			return squareToJump.State != pc.State;
		}

		return false;
	}

	/// <summary>
	/// Linear search over PuzzlePieces. It returns null when no square has that position.
	/// </summary>
	CoinPuzzlePiece GetSquare(int row, int column)
	{
		foreach(CoinPuzzlePiece pc in PuzzlePieces)
		{
			if(pc.Pos.row == row && pc.Pos.column == column)
				return pc;
		}

		return null;
	}

	/// <summary>
	/// True only when the two positions share a row or column and are exactly dist apart.
	/// </summary>
	bool Adjacent(CoinPosition p1, CoinPosition p2, int dist)
	{
		if(p1.row == p2.row)
		{
			// same row, but test the distance to check
			return (Mathf.Abs(p1.column - p2.column) == dist);
		}
		if(p2.column == p1.column)
		{
			// same column, same thing
			return (Mathf.Abs(p1.row - p2.row) == dist);
		}
		return false;
	}

	/// <summary>
	/// The state and the piece object go to the vacant square. The clicked square becomes empty,
	/// but its itsPiece reference stays until another piece moves in.
	/// </summary>
	void Move(CoinPuzzlePiece vacant, CoinPuzzlePiece piece)
	{
		// Update states
		vacant.State = piece.State;
		piece.State = CoinPuzzlePieceState.empty;
		vacant.SetPiece(piece.itsPiece);

		// Update the hud
		if(OnesCounter.Value == 0)
		{
			OnesCounter.Value = 9;
			
			if(TensCounter.Value == 0)
			{
				TensCounter.Value = 9;
				HundredsCounter.Value = HundredsCounter.Value - 1;
			}
			else
			{
				TensCounter.Value = TensCounter.Value - 1;
			}
		}
		else
			OnesCounter.Value = OnesCounter.Value - 1;
		
		// Play positive move
		SceneController.instance.sfxAudioSource.PlayOneShot(positiveMoveSound);

		// Check for win
		if(CheckWin())
		{
			// The win is checked before the zero count, so a winning move made on the last count
			// still wins.
			return;
		}
		else if(HundredsCounter.Value == 0 && TensCounter.Value == 0 && OnesCounter.Value == 0)
		{
			bGameOverMove = true;
			// The reset happens three seconds of game time after the last move.
			gameOverResetTime = Time.time + 3.0f;
			GameOver.Move();
		}
	}

	CoinPuzzlePiece GetVacantSquare()
	{
		foreach(CoinPuzzlePiece pc in PuzzlePieces)
		{
			if(pc.State == CoinPuzzlePieceState.empty)
				return pc;
		}

		return null;
	}

	// Update is called once per frame
	void Update () 
	{
		// Once the delay passes, GameOver moves again and the board and counters reset. Clearing
		// the flag makes this happen only once per game over.
		if(bGameOverMove)
		{
			if(Time.time > gameOverResetTime)
			{
				GameOver.Move();
				Reset();
				bGameOverMove = false;
			}
		}
	}
}

/*
 * Runs a three-round sliding-tile puzzle on an 8x8 grid. Rows or columns of 32 player tiles shift
 * with wrap-around until they cover the 32 cells of a target pattern shown on a second board.
 * Every arrow handler moves tiles through MoveTile and then calls CheckWin. A solved round turns
 * its lock, advances curGame and lays out the next pattern and a fresh start layout. The third
 * round only turns the last lock, and DoneRotating or Skip end the mini-game.
 */
using UnityEngine;
using System.Collections.Generic;

public class DragonChest : MiniGame
{
	public GameObject RedSquare;

	public GameObject[] TopLeft;
	public GameObject[] BottomRight;

	public Rotator Lock1;
	public Rotator Lock2;
	public Rotator Lock3;

	public ActionOnHelper ActionOnWin;

	private float xdim;
	private float ydim;

	/// <summary>
	/// Round number, 1 to 3; CheckWin uses it to choose the lock and the next pattern.
	/// </summary>
	private int curGame = 1;

	/// <summary>
	/// WinChits show the target on the board anchored at TopLeft[1]; PlayingChits are the movable
	/// tiles on the board anchored at TopLeft[0].
	/// </summary>
	private List<DragonChestTile> WinChits = new List<DragonChestTile>();
	private List<DragonChestTile> PlayingChits = new List<DragonChestTile>();
	
	void Start()
	{
		MiniGame_Initialize(gameObject);

		// Cell size is measured on the second board and reused for both boards. The span from the
		// first to the last cell centre is 7 steps, so a 3.5-unit span gives 0.5 per cell.
		xdim = (BottomRight[1].transform.position.x - TopLeft[1].transform.position.x) / 7.0f;

		ydim = (BottomRight[1].transform.position.y - TopLeft[1].transform.position.y) / 7.0f;

		// Each pass makes one target tile and one playing tile, 32 of each, which is the count
		// that every pattern and the start layout fill.
		for(int z=0; z<32; z++)
		{
			GameObject square = (GameObject)GameObject.Instantiate(RedSquare);
			square.transform.parent = this.transform;

			WinChits.Add(square.GetComponent<DragonChestTile>());

			square = (GameObject)GameObject.Instantiate(RedSquare);
			square.transform.parent = this.transform;

			PlayingChits.Add(square.GetComponent<DragonChestTile>());
		}

		ShowWinTemplate1();
		InitializePlayingChits();
	}

	private void Skip()
	{
		MiniGame_Win();

		HideMiniGame();

		//trigger ActionOn. 
		ActionOnWin.RunAction(gameObject, null);
	}

	private void MoveTile(DragonChestTile ch, int dx, int dy)
	{
		//	0-7
		int x = ch.TilePos.x;
		x += dx;

		int y = ch.TilePos.y;
		y += dy;

		// Coordinates wrap at both edges: a tile in column 7 moved right lands in column 0, and
		// one in row 0 moved by -1 lands in row 7.
		if(x<0)
		{
			x = 7;
		}

		if(x > 7)
		{
			x = 0;
		}

		if(y<0)
		{
			y = 7;
		}

		if(y > 7)
		{
			y = 0;
		}

		ch.TilePos.x = x;
		ch.TilePos.y = y;

		// The screen position is rebuilt from the grid cell and keeps the prefab's depth.
		Vector3 point = TopLeft[0].transform.position;

		point.x += x * xdim;
		point.y += y * ydim;
		point.z = RedSquare.transform.position.z;

		ch.transform.position = point;
	}

	/// <summary>
	/// Every target cell must hold some playing tile. Row and column shifts only permute distinct
	/// cells, so covering all 32 targets means the layouts match exactly. The method returns false
	/// at the first uncovered cell.
	/// </summary>
	public bool CheckWin()
	{
		foreach(DragonChestTile ch in WinChits)
		{
			bool bFound = false;

			foreach(DragonChestTile ch2 in PlayingChits)
			{
				if(ch.TilePos.x == ch2.TilePos.x && ch.TilePos.y == ch2.TilePos.y)
				{
					bFound = true;
				}
			}

			if(!bFound)
			{
				Debug.Log("Failed to find "+ch.TilePos.x+" "+ch.TilePos.y);

				return false;
			}
		}

		Debug.Log("Win");

		// Round 3 turns Lock3 but leaves curGame at 3 and the tiles where they are.
		if(curGame == 1)
		{
			Lock1.Rotate();
			curGame++;

			ShowWinTemplate2();
			InitializePlayingChits();
		}else if(curGame == 2)
		{
			Lock2.Rotate();
			curGame++;

			ShowWinTemplate3();
			InitializePlayingChits();
		}else if(curGame == 3)
		{
			Lock3.Rotate();
		}

		return true;
	}

	public void DoneRotating()
	{
		MiniGame_Win();

		HideMiniGame();

		//trigger ActionOn. 
		ActionOnWin.RunAction(gameObject, null);
	}

	/// <summary>
	/// index is a row; every playing tile in that row moves one column lower.
	/// </summary>
	public void ClickLeftArrow(int index)
	{
		int y = index;

		foreach(DragonChestTile ch in PlayingChits)
		{
			if(ch.TilePos.y == y)
			{
				MoveTile(ch, -1, 0);
			}
		}

		CheckWin();
	}

	/// <summary>
	/// Moves every tile in row index one column higher.
	/// </summary>
	public void ClickRightArrow(int index)
	{
		int y = index;
		
		foreach(DragonChestTile ch in PlayingChits)
		{
			if(ch.TilePos.y == y)
			{
				MoveTile(ch, 1, 0);
			}
		}
		
		CheckWin();
	}

	/// <summary>
	/// index is a column; every tile in it moves one row higher.
	/// </summary>
	public void ClickBottomArrow(int index)
	{
		int x = index;
		
		foreach(DragonChestTile ch in PlayingChits)
		{
			if(ch.TilePos.x == x)
			{
				MoveTile(ch, 0, 1);
			}
		}
		
		CheckWin();
	}

	/// <summary>
	/// Moves every tile in column index one row lower.
	/// </summary>
	public void ClickTopArrow(int index)
	{
		int x = index;
		
		foreach(DragonChestTile ch in PlayingChits)
		{
			if(ch.TilePos.x == x)
			{
				MoveTile(ch, 0, -1);
			}
		}
		
		CheckWin();
	}

	/// <summary>
	/// Start layout: rows 0-3 fill columns 0-3 and rows 4-7 fill columns 4-7, giving 32 cells
	/// handed to PlayingChits in order. Each tile gets its own ChitPosition, which MoveTile then
	/// edits in place.
	/// </summary>
	private void InitializePlayingChits()
	{
		List<ChitPosition>startpos = new List<ChitPosition>();

		for(int y=0; y<8; y++)
		{
			int offset = 0;

			if(y>=4)
			{
				offset = 4;
			}

			startpos.Add(new ChitPosition(offset+0, y));
			startpos.Add(new ChitPosition(offset+1, y));
			startpos.Add(new ChitPosition(offset+2, y));
			startpos.Add(new ChitPosition(offset+3, y));
		}

		int i=0;
		foreach(ChitPosition pos in startpos)
		{
			DragonChestTile ch = PlayingChits[i];
			Vector3 point = TopLeft[0].transform.position;

			point.x += pos.x * xdim;
			point.y += pos.y * ydim;
			point.z = RedSquare.transform.position.z;

			ch.transform.position = point;
			ch.TilePos = pos;

			i++;
		}
	}

	private void ShowWinTemplate1()
	{
		//origin is 0,0
		List<ChitPosition>Wins = new List<ChitPosition>();

		// Rows 0-4 take four cells starting at column y, so row 2 covers 2-5. Rows 5-7 step back,
		// with row 5 covering 3-6 and row 7 covering 1-4. That makes 20 + 12 = 32 cells.
		for(int y=0;y<5;y++)
		{
			for(int x=0;x<4;x++)
			{
				Wins.Add(new ChitPosition(x+y, y));
			}
		}

		for(int y=5;y<8;y++)
		{
			int x=0;
			for(int i=0;i<4;i++)
			{
				x=(8-y)+i;
				Wins.Add(new ChitPosition(x, y));
			}
		}

		SetupWinTiles(Wins);
	}

	private void ShowWinTemplate2()
	{
		//origin is 0,0
		List<ChitPosition>Wins = new List<ChitPosition>();

		Wins.Add(new ChitPosition(0,0));
		Wins.Add(new ChitPosition(0,1));
		Wins.Add(new ChitPosition(0,2));
		Wins.Add(new ChitPosition(0,3));
		Wins.Add(new ChitPosition(0,4));

		Wins.Add(new ChitPosition(1,1));
		Wins.Add(new ChitPosition(1,2));
		Wins.Add(new ChitPosition(1,3));
		Wins.Add(new ChitPosition(1,4));
		Wins.Add(new ChitPosition(1,5));

		Wins.Add(new ChitPosition(2,2));
		Wins.Add(new ChitPosition(2,3));
		Wins.Add(new ChitPosition(2,4));
		Wins.Add(new ChitPosition(2,5));
		Wins.Add(new ChitPosition(2,6));

		Wins.Add(new ChitPosition(3,3));
		Wins.Add(new ChitPosition(3,4));
		Wins.Add(new ChitPosition(3,5));
		Wins.Add(new ChitPosition(3,6));

		Wins.Add(new ChitPosition(4,4));
		Wins.Add(new ChitPosition(4,5));
		Wins.Add(new ChitPosition(4,6));
		Wins.Add(new ChitPosition(4,7));

		Wins.Add(new ChitPosition(5,4));
		Wins.Add(new ChitPosition(5,5));
		Wins.Add(new ChitPosition(5,6));
		Wins.Add(new ChitPosition(5,7));

		Wins.Add(new ChitPosition(6,4));
		Wins.Add(new ChitPosition(6,5));
		Wins.Add(new ChitPosition(6,6));
		Wins.Add(new ChitPosition(6,7));

		Wins.Add(new ChitPosition(7,7));

		SetupWinTiles(Wins);
	}

	private void ShowWinTemplate3()
	{
		//origin is 0,0
		List<ChitPosition>Wins = new List<ChitPosition>();
		
		Wins.Add(new ChitPosition(1,0));
		Wins.Add(new ChitPosition(3,0));
		Wins.Add(new ChitPosition(4,0));
		Wins.Add(new ChitPosition(6,0));

		Wins.Add(new ChitPosition(1,1));
		Wins.Add(new ChitPosition(2,1));
		Wins.Add(new ChitPosition(3,1));
		Wins.Add(new ChitPosition(4,1));
		Wins.Add(new ChitPosition(5,1));
		Wins.Add(new ChitPosition(6,1));
		
		Wins.Add(new ChitPosition(1,2));
		Wins.Add(new ChitPosition(2,2));
		Wins.Add(new ChitPosition(3,2));
		Wins.Add(new ChitPosition(4,2));
		Wins.Add(new ChitPosition(5,2));
		Wins.Add(new ChitPosition(6,2));
		
		Wins.Add(new ChitPosition(2,3));
		Wins.Add(new ChitPosition(3,3));
		Wins.Add(new ChitPosition(4,3));
		Wins.Add(new ChitPosition(5,3));
		
		Wins.Add(new ChitPosition(3,4));
		Wins.Add(new ChitPosition(4,4));
		Wins.Add(new ChitPosition(6,4));

		Wins.Add(new ChitPosition(1,5));
		Wins.Add(new ChitPosition(3,5));
		Wins.Add(new ChitPosition(4,5));
		Wins.Add(new ChitPosition(5,5));
		
		Wins.Add(new ChitPosition(2,6));
		Wins.Add(new ChitPosition(3,6));
		Wins.Add(new ChitPosition(4,6));

		Wins.Add(new ChitPosition(3,7));
		Wins.Add(new ChitPosition(4,7));

		SetupWinTiles(Wins);
	}

	/// <summary>
	/// Places WinChits in list order on the target board, so a pattern must not list more than 32
	/// cells.
	/// </summary>
	private void SetupWinTiles(List<ChitPosition> Wins)
	{
		int i=0;
		foreach(ChitPosition pos in Wins)
		{
			DragonChestTile ch = WinChits[i];
			Vector3 point = TopLeft[1].transform.position;

			point.x += pos.x * xdim;
			point.y += pos.y * ydim;
			point.z = RedSquare.transform.position.z;

			ch.transform.position = point;
			ch.TilePos = pos;

			i++;
		}
	}

	void Update()
	{
	
	}
}

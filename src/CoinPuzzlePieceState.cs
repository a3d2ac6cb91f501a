/*
 * Defines the three states a coin puzzle cell can be in: empty, king or queen.
 */
using UnityEngine;

public enum CoinPuzzlePieceState
{
	empty,
	king,
	queen
};

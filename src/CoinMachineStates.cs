using UnityEngine;

public class CoinMachineStates : MonoBehaviour {
	public States_t	SecondGameState;
	
	// Minigames, 0 = slide puzzle, 1 = coin puzzle
	public ShowHide[]	Minigames;
	
	/// <summary>
	/// The coin puzzle is shown only once SecondGameState is set. Otherwise the slide puzzle is
	/// shown.
	/// </summary>
	public void CheckCondition()
	{
		if(ChapterData.instance.HasState(SecondGameState))
		{
			// Second level, coin puzzle
			Minigames[1].Show(true,true);
		}
		else
			Minigames[0].Show(true,true);
	}
}

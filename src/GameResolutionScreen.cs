using UnityEngine;

/// <summary>
/// Works out the chapter score from time and unused hints, saves it with high and overall scores,
/// and shows the rank.
/// </summary>
public class GameResolutionScreen : MonoBehaviour
{
    public string ChapterToLoad;
    public HotSpot ContinueButton;
    public int currentScore = 0; //The user's current score as of this chapter
    public float TimeBonus; //The time bonus they earned
    public int TimeBonusMultipler = 67;
    public float HintBonusScore ; //How much they earned for unused hints
    public int HintBonusMultiplier = 250; //How much the hint bonus for each unused hint is worth
    public SpriteText TimeScoreObj; //Fields for setting this later on for UI purposes
    public SpriteText HintScoreObj;
    public SpriteText TotalScoreObj;
    public SpriteText HighScoreObj;
    public SpriteText OverallScoreObj;
    int DayHikerMax = 5000; //The point where they get Day Hiker, Adventurer, Legenday Ranks
    int AdventurerMax = 7000;
    int LegendayMax = 9000;
    public ShowHide DayHiker; //TJWI specific
    public ShowHide Adventurer; //TJWI specific
    public ShowHide Legendary; //TJWI specific
    public string ChapterCompleteFlurryID; //For logging chapter completes
    public int ChapterCompleteOFID; //To log chapter complete with OF
    
    public float chapterStopTime;

	// Use this for initialization
	void  Start ()
	{

        //Load all the text the scene needs right away - just in case, if we load later, null errors
        TimeScoreObj.Text = GameSave.GetChapterInt("TimeBonus", 0).ToString();
        // These show the values saved at the last completion, each defaulting to 0.
        HintScoreObj.Text = GameSave.GetChapterInt("HintBonus", 0).ToString();
        TotalScoreObj.Text = GameSave.GetChapterInt("TotalScore", 0).ToString();
        HighScoreObj.Text = GameSave.GetChapterInt("highscore", 0).ToString();
        OverallScoreObj.Text = GameSave.GetOverallScore(0).ToString();

        if (ChapterToLoad != string.Empty)
        {
            // The Continue target is replaced only when ChapterToLoad is non-empty.
            ContinueButton.ActionsOnClick.GoToChapter = ChapterToLoad; //Set the event from tjwi stage editor to load a chapter by a string from the main menu
        }
 	}

    public void GameResultScreen()
    {
        // The chapter is marked complete before any scores are read or written.
        GameSave.SetChapterComplete(); //Tell everything we're done

        //Pull the high score and Overall Score before we record this chapter's data
        int HighScore = GameSave.GetChapterInt("highscore", 0);
        // Both are read before the writes below, so the comparisons use the previous values.
        int OverallScore = GameSave.GetOverallScore(0);
        currentScore = 0; //ensure it never counts the last chapter
 
        chapterStopTime = Time.time;

        float durSec = chapterStopTime - ChapterData.instance.ChapterStartTime;
        // A negative duration is clamped to 1 second.
        if (durSec < 0)
            durSec = 1;
        
        // Example: 3 levels in 540 s gives diffauto = 540 / 3 / 180 = 1, so rawTimeBonus = 1 / 2 *
        // 8000 * 3 = 12000. A duration near 0 approaches 8000 per level.
        float diffauto = (durSec) / SceneController.instance.levels.Length / 180f;
        float rawTimeBonus = 1f / (diffauto + 1f) * 8000f * SceneController.instance.levels.Length;


        // The cast truncates, so 12000.7 becomes 12000.
        TimeBonus = (int)rawTimeBonus;
        // For example, 3 hints left times 250 gives 750.
        HintBonusScore = GameSave.GetChapterInt("hints_left", 0) * HintBonusMultiplier;

        TimeScoreObj.Text = TimeBonus.ToString();
        HintScoreObj.Text = HintBonusScore.ToString();

        currentScore = (int)(TimeBonus + HintBonusScore);
        TotalScoreObj.Text = currentScore.ToString();

        GameSave.SetChapterInt("TimeBonus", (int)TimeBonus);
        GameSave.SetChapterInt("HintBonus", (int)HintBonusScore);
        GameSave.SetChapterInt("TotalScore", currentScore);
        // A stored high score of 0 counts as none and is always replaced.
        if ((HighScore == 0) || (HighScore < currentScore))
        {
            GameSave.SetChapterInt("highscore", currentScore);
            HighScoreObj.Text = (currentScore).ToString();
        }
        else
        {
            GameSave.SetChapterInt("highscore", HighScore);
            HighScoreObj.Text = HighScore.ToString();    
        }
        // Both branches store the current score plus the previous overall score. The first branch
        // is the case where the previous score is 0.
        if (OverallScore == 0)
        {
            OverallScoreObj.Text = (currentScore).ToString();
            GameSave.SetOverallScore(currentScore);
        }
        else
        {
            GameSave.SetOverallScore((currentScore )+ (OverallScore));
            OverallScoreObj.Text = ((currentScore )+ (OverallScore)).ToString();
        }
        // Ranking: up to 5000 gives 1, up to 7000 gives 2, and anything above gives 3.
        if (currentScore <= DayHikerMax)
        {
            DayHiker.Show(true, true);
            GameSave.SetChapterRanking(1);
        }
        else if (currentScore <= AdventurerMax)
        {
            Adventurer.Show(true, true);
            GameSave.SetChapterRanking(2);
        }
        else
        {
            Legendary.Show(true, true);
            GameSave.SetChapterRanking(3);
        }

        GameSave.SetChapterInt("ChapterComplete", 1);
        GetComponent<ShowHide>().Show(true, true);

        //Report Event to the two stats reporting services in the game.
        ChapterCompleteFlurryID = "Chapter Completed " + GameSave.instance.ChapterName;
        // The inspector value is replaced here by a name built from the chapter.
        if (ChapterCompleteFlurryID != string.Empty )
        {
            BFG.ReportEvent(ChapterCompleteFlurryID);
        }
        FlurryAndroid.logEvent(ChapterCompleteFlurryID);
        // The achievement is submitted only for a non-zero ID.
        if (ChapterCompleteOFID != 0)
        {
            OpenFeint.SubmitAchievement(ChapterCompleteOFID);
        }
    }
    void OnDestroy()
    {
        // Ends the FlurryAndroid session when this screen is destroyed.
        FlurryAndroid.onEndSession();
    }
}

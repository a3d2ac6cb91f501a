/*
 * Shows how many objects are left to find in the level this map button opens, read from the same
 * level-name "_Remaining" save key that HiddenObjectGame writes, with 12 as the default when
 * nothing is saved yet.
 */
using UnityEngine;

public class HO_MapButton : HotSpot
{
    public string MapLevel;
    public SpriteText MapItemsLeft;
	public int ItemsLeft 	= 12;
    public int levelInt     = -1;

    void Start()
    {
        UpdateItemCount();
			
    }
	public void UpdateItemCount()
	{
        levelInt    = ActionsOnClick.GoToLevel;
        MapLevel    = SceneController.instance.GetSelectedLevelName(levelInt);
        ItemsLeft = GameSave.GetChapterInt(MapLevel + "_Remaining", 12);
        if (MapItemsLeft != null)
        {
            MapItemsLeft.Text = ItemsLeft.ToString();
        }
	}
}

/*
 * Checks two save-side readers. VersionManager picks its platform's row out of a CSV text asset.
 * GameSave writes an inventory as parallel arrays of item ids and counts and reads it back.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void VersionManagerReadsItsPlatformColumnWithAQuotedField()
	{
		Host.Reset();
		VersionManager vm = null;
		Engine.Build(() =>
		{
			vm = Host.Add<VersionManager>("VersionManager");
			vm.CurrentPlatform = Platform_t.Amazon_Free;
			// The support page value holds a comma, so its CSV field is quoted; the asserted page
			// shows the comma kept inside one field rather than splitting the row.
			vm.PlatformCSV = Host.Text("PlatformCSV", System.IO.File.ReadAllText(Host.Data("PlatformCSV.csv")));
		});
		Assert.Equal("https://support.example.com/?game=ho,platform=amazon", vm.SupportPage);
		Assert.Equal("https://games.example.com/amazon", vm.MoreGames);
		Assert.Equal("fullversion_unlock", vm.ProductUpgrade);
		Assert.Equal(0, PlayerPrefs.GetInt("GAMEUNLOCKED", 0));
	}

	[Fact]
	public void GameSaveKeepsAnInventoryAndReadsAnEmptyOneAsNone()
	{
		Host.Reset();
		GameSave save = null;
		Engine.Build(() => { save = Host.Add<GameSave>("GameSave"); save.ChapterName = "Chapter_01"; });
		Engine.Frame();
		// The second item's count is set to 2 after construction, so the read counts show that
		// Count is what gets saved.
		save.SaveInventory(new List<InvItem> { new InvItem(null, null, Inventory_Items_t.DRAWER_KEY, 1), new InvItem(null, null, Inventory_Items_t.SCISSORS, 1) { Count = 2 } });
		int[] ids, counts;
		save.ReadInventory(out ids, out counts);
		Assert.Equal(new[] { (int)Inventory_Items_t.DRAWER_KEY, (int)Inventory_Items_t.SCISSORS }, ids);
		Assert.Equal(new[] { 1, 2 }, counts);

		save.SaveInventory(new List<InvItem>());
		save.ReadInventory(out ids, out counts);
		Assert.Null(ids);
		Assert.Empty(GameDataSaver.ReadStringArray("no such key"));
	}
}

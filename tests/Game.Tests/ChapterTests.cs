using System.Linq;
using UnityEngine;
using Xunit;

public class ChapterTests
{
	[Fact]
	public void EnteringAChapterLoadsTheInventoryThenTheSavedLevel()
	{
		Host.Reset();
		var chapter = new ChapterScene { Levels = { { "Hall", null }, { "Cellar", null } } };
		Transform hall = chapter.Load();
		Assert.Equal("Hall", hall.name);
		Assert.Equal(new[] { "Chapter_01", "Inventory", "Hall" }, Engine.LevelRequests.ToArray());
		Assert.Empty(Engine.Errors);
	}
}

/*
 * Boots a fresh game, plays Level 1 from its UI, and checks the stars awarded, the unlocked next
 * level, the logged analytics line and the level a restart resumes.
 */
using UnityEngine;
using Xunit;

public class StartTests : GameTest {
	[Fact]
	public void FirstSessionPlaysLevelOneToSuccessAndMovesOn() {
		Levels levels = Boot();
		Assert.Equal("Level 1", levels.CurrentLevel.name);
		Object.FindObjectOfType<UI_CurrentLevel>().PlayCurrentLevel();

		Scenes.PlayLevel();

		Level level1 = levels.AllLevels[0];
		Assert.Equal(Stars.maxStars, level1.GetComponent<Stars>().HighestAwarded);
		Assert.Equal("Level 2", levels.InGameLevel.name);
		Assert.True(levels.AllLevels[1].IsUnlocked);
		Assert.Contains("Analytics ON_LEVEL_COMPLETE LEVEL_NAME=Level 1 STARS=3 LIVES=3", log.ToString());

		// The move to Level 2 must survive a restart, not only hold within the live session.
		Assert.Equal("Level 2", Restart().CurrentLevel.name);
	}
}

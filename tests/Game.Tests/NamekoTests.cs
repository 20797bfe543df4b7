/*
 * Boots a game with two character kinds whose level data give 2 kotai places plus 1 shared place
 * at every level, then adds one nmk_00000. The tests check how feeding moves its experience and
 * level, and how items fill and empty its containers.
 */
using Xunit;

// The per-character record: feeding, picking up into containers, emptying them.
public class NamekoTests
{
	static Nameko Appeared()
	{
		GameHost.Boot();
		GameHost.GiveNamekoData(kotai: 2, all: 1);
		GameHost.User.AppearNameko("nmk_00000", TeamManager.EnumTeamNo.First);
		return GameHost.User.GetNameko(GameHost.User.NamekoNum - 1);
	}

	[Fact]
	public void FeedFoodRaisesExperienceAndLevel()
	{
		var n = Appeared();
		Assert.Equal(1, n.Level);
		n.FeedFood(new FoodData { Exp = Nameko.GetExpMax(1) / 2 }, GameHost.User, 1);
		Assert.Equal(1, n.Level);
		Assert.Equal(Nameko.GetExpMax(1) / 2, n.Exp);
		// Half a level plus a full level of experience gives level 2, with the other half carried
		// over as Exp.
		n.FeedFood(new FoodData { Exp = Nameko.GetExpMax(1) }, GameHost.User, 1);
		Assert.Equal(2, n.Level);
		Assert.Equal(Nameko.GetExpMax(1) / 2, n.Exp);
		n.FeedFood(new FoodData { Exp = 1000000 }, GameHost.User, 1);
		Assert.Equal(LevelDataList.MaxLevel, n.Level);
		Assert.Equal(0, Nameko.GetExpMax(LevelDataList.MaxLevel));
	}

	[Fact]
	public void TryPickUpFillsItsContainerThenTheAnyContainerThenRefuses()
	{
		var n = Appeared();
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.Equal(2, n.GetUsingYoukiNum(0));
		// With kotai 2, the third sozai_000 goes to container 3, which holds 1. After that, both
		// sozai_000 and the ekitai sozai_001 (capacity 0) are refused.
		Assert.True(n.TryPickUp("sozai_000"));
		Assert.Equal(1, n.GetUsingYoukiNum(3));
		Assert.False(n.TryPickUp("sozai_000"));
		Assert.False(n.TryPickUp("sozai_001"));

		n.ClearYouki();
		Assert.Equal(0, n.GetUsingYoukiNum(0));
		Assert.Equal(0, n.GetUsingYoukiNum(3));
		// Once cleared, the ekitai item goes to container 3, since its own container holds none.
		Assert.True(n.TryPickUp("sozai_001"));
		Assert.Equal(1, n.GetUsingYoukiNum(3));
	}
}

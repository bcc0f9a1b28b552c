// Inspector data of the Game scene in plain working values: the worlds with their stage missions, when each power-up unlocks, the grade rewards.
using System.Collections.Generic;

public static partial class Scenes
{
	const int WorldCount = 6, StagesPerWorld = 12;

	static void WorldData(WorldContainer worlds)
	{
		worlds.worlds = new List<WorldContainer.World>();
		for (int w = 1; w <= WorldCount; w++)
		{
			WorldContainer.World world = new WorldContainer.World { worldName = "world_" + w, stageCount = StagesPerWorld, stageMissions = new List<WorldContainer.Mission>() };
			for (int s = 1; s <= StagesPerWorld; s++)
			{
				world.stageMissions.Add(StageMission(w, s));
			}
			worlds.worlds.Add(world);
		}
		worlds.powerUpsInfo = new List<WorldContainer.PowerUpInfo>();
		PowerUpType[] order = { PowerUpType.SwtichTwoTiles, PowerUpType.LifeRestore, PowerUpType.FreeMove, PowerUpType.Shield, PowerUpType.GoBack, PowerUpType.BonusAddOrSub, PowerUpType.TrapCancel, PowerUpType.GoldToMovement, PowerUpType.FreeCombination, PowerUpType.Invincible, PowerUpType.GoToTresor };
		for (int i = 0; i < order.Length; i++)
		{
			worlds.powerUpsInfo.Add(new WorldContainer.PowerUpInfo { type = order[i], worldToUnlock = 1 + i / 2, levelToUnlock = i % 2 == 0 ? 1 : 6 });
		}
	}

	/// <summary>
	/// What a silver and a gold grade give: coins, and a life with gold.
	/// </summary>
	static void Rewards(PontuationManager score)
	{
		Build.Set(Build.Set(score, "m_silverGradeReward", new Reward(50, 0, 0, 0)), "m_goldGradeReward", new Reward(100, 1, 0, 0));
	}

	/// <summary>
	/// Two missions a stage, each one its stage file lets a player meet: the boss stage's first one is the fight; coins
	/// only on world 1's stage 3, the one stage file that holds a treasure and coin stones.
	/// </summary>
	static WorldContainer.Mission StageMission(int world, int stage)
	{
		CurrentMission[] first = { CurrentMission.ItemsCombination, CurrentMission.NoTraps, CurrentMission.ItemsCombination, CurrentMission.DontLoseLife };
		CurrentMission[] second = { CurrentMission.NoPower, CurrentMission.WithoutUsing, CurrentMission.NoBonus, CurrentMission.NoPower };
		WorldContainer.Mission m = new WorldContainer.Mission
		{
			mission1_Id = stage == StagesPerWorld ? CurrentMission.FightTheBoss : world == 1 && stage == 3 ? CurrentMission.GetCoin : first[(stage - 1) % 4],
			mission2_Id = second[(stage - 1) % 4],
			combinationValue2 = 1 + (stage + world) % 6,
		};
		m.mission_1_Value = Value(m.mission1_Id, world);
		m.mission_2_Value = Value(m.mission2_Id, world);
		return m;
	}

	static float Value(CurrentMission mission, int world)
	{
		switch (mission)
		{
			case CurrentMission.GetCoin: return System.Math.Min(5 * world, 20); // no more than the treasure's 20
			case CurrentMission.DontLoseLife: return 25;
			case CurrentMission.ItemsCombination: return 2;
			case CurrentMission.WithoutUsing: return 6;
			default: return 0;
		}
	}
}

/*
 * Holds inspector-set world, stage-mission and power-up unlock data and converts between world and
 * stage numbers, list indices and level names. FillMissionLabel and GetStageCount take 1-based
 * numbers, while GetWorldName and GetStageName take 0-based ones and add one.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WorldContainer : MonoBehaviour 
{

	[Serializable]
	public class World
	{
		public string 	worldName;
		public int 		stageCount;

		public List<Mission>		stageMissions;
	}

	[Serializable]
	public class Mission
	{
		public CurrentMission	mission1_Id;
		public CurrentMission	mission2_Id;

		public float	mission_1_Value;
		public float	mission_2_Value;		
		public float	combinationValue2;
	}

    [Serializable]
    public class PowerUpInfo
    {
        public PowerUpType type;
        public int worldToUnlock;
        public int levelToUnlock;
    }

	public List<World>		worlds; 
    public List<PowerUpInfo> powerUpsInfo;

	public static WorldContainer Instance
	{
		get
		{
			if(wd_instance == null)
				wd_instance = (WorldContainer) FindObjectOfType(typeof(WorldContainer));
			
				return wd_instance;
		}
	}

	public string FillMissionLabel(int map, int stage, int index)
	{
		Debug.Log("Map: "+map);
		// Shifts the 1-based map and stage to list indices; values out of range throw from the
		// list indexers.
		--map;
		--stage;

		string label = string.Empty;
		CurrentMission mission = CurrentMission.GetCoin;
		float value = 0;
		float combinationValue = 0;

		if (index == 0)
		{
			mission 	= worlds[map].stageMissions[stage].mission1_Id;
			value 		= worlds[map].stageMissions[stage].mission_1_Value;

		}
		else{
			mission 	= worlds[map].stageMissions[stage].mission2_Id;
			value 		= worlds[map].stageMissions[stage].mission_2_Value;
		}
		
		combinationValue = worlds[map].stageMissions[stage].combinationValue2;
		
		if (mission != CurrentMission.Nope)
		{
			label = Localization.Localize("MissionDescription_" + mission.ToString());

			// The numbered tokens are replaced before #value, because replacing #value first would
			// also match the start of #value1 and #value2.
			label = label.Replace("#value1", value.ToString());
			label = label.Replace("#value2", combinationValue.ToString());
			
			label = label.Replace("#value", value.ToString());
		}

		return label;
	}

    public List<PowerUpType> GetUnlockedPowerUps(int p_world, int p_level)
    {
        List<PowerUpType> rtn = new List<PowerUpType>();

        for (int i = 0; i < powerUpsInfo.Count;i++ )
        {
            if (powerUpsInfo[i].type == PowerUpType.None)
                continue;

            // Any later world unlocks the power-up regardless of level, while in the unlock world
            // the level must be reached. For example, world 2 level 5 unlocks at world 2 level 5
            // or at any level of world 3, but not at world 2 level 4.
            if (p_world > powerUpsInfo[i].worldToUnlock)
                rtn.Add(powerUpsInfo[i].type);
            else if (p_world == powerUpsInfo[i].worldToUnlock)
            {
                if (p_level >= powerUpsInfo[i].levelToUnlock)
                    rtn.Add(powerUpsInfo[i].type);
            }
        }

        return rtn;
    }

	public int GetWorldCount()
	{
		return worlds.Count;
	}

	public int GetStageCount(int world)
	{
		world--;
		int rtn = 0;
		// A world number outside 1 to worlds.Count, including 0, gives 0 stages instead of
		// throwing.
		if((world >= 0) && (world < worlds.Count))
		{
			rtn = worlds[world].stageCount;
		}

		return rtn;
	}

	public string GetWorldName(int world)
	{
		world++;
		return string.Format("world_" + world);
	}

	public string GetStageName(int world, int stage)
	{
		world++;
		stage++;
		return string.Format("level{0}-{1}", world, stage);
	}

	public int GetWorldByName(string worldName)
	{
		// Skips the six-character "world_" prefix, so "world_3" gives 3; a shorter or non-numeric
		// name throws.
		int rtn = int.Parse(worldName.Substring(6));
		return rtn;
	}

	public int GetStageByName(string stageName)
	{
		// Skips seven characters, which for a single-digit world such as "level2-5" leaves the
		// stage number 5.
		int rtn = int.Parse(stageName.Substring(7));
		return rtn;
	}


	static WorldContainer wd_instance;

}

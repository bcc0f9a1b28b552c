/*
 * Loads boss tuning values from an XML text asset in Awake and copies them onto components of the
 * stage nodes held by the BossController on the same GameObject. BossConfig nests one serializable
 * class per boss, and each boss's values go to the node at index boss number minus one. Boss3T has
 * no fields, so node 2 receives nothing.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

public class BossConfigurationFile : MonoBehaviour 
{
	
	/// <summary>
	/// The XML source read in Awake; it must be assigned, because its text is read without a check.
	/// </summary>
	public TextAsset  textAsset;

	public string configFile = "BossConfig";
    /// <summary>
    /// Holds the field-initializer defaults until Awake replaces it with the deserialized object.
    /// </summary>
    public BossConfig bossConfig = new BossConfig();

	[Serializable]
	public class BossConfig
	{
		[Serializable]
		public class Boss1T
		{
			/// <summary>
			/// Defaults for the first boss: the timings and TilesAppearBehindCount go to
			/// Boss1FlameSpawner, and the two other counts go to BossHealth and BossPlayerHealth.
			/// </summary>
			public float FlamesAppearBehindPlayerSec = 10;
			public float FlamesMoveTime = 0.3f;
			public float FlamesTilesPerSecond = 2;

			public int SwitchToDestroyCount = 4;
			public int PlayerHealthCount = 3;
			public int TilesAppearBehindCount = 3;
		};
		public Boss1T Boss1 = new Boss1T();
		
		[Serializable]
		public class Boss2T
		{
			/// <summary>
			/// For the second boss, the distance, the three timings and explosionTileCount all go
			/// to Boss2SwitchLogic.
			/// </summary>
			public int RandomSwitchMinDistance = 10;
			public float SecondsToAppearSwitches = 10;
			public float SecondsToExplodeSwitches = 20;
			public float SecondsToFlamesStay = 5;

			public int SwitchToDestroyCount = 4;
			public int PlayerHealthCount = 3;
			public int explosionTileCount = 2;
		};
		public Boss2T Boss2 = new Boss2T();
		
		[Serializable]
		public class Boss3T
		{
		};
		public Boss3T Boss3 = new Boss3T();
		
		[Serializable]
		public class Boss4T
		{
			public int SwitchToDestroyCount = 12;
			public int PlayerHealthCount = 3;
			public float SecondsToAppearFlames = 10;
			public float SecondsToFlamesStay = 5;
		};
		public Boss4T Boss4 = new Boss4T();
		
		[Serializable]
		public class Boss5T
		{
			public int SwitchToDestroyCount = 8;
			public int PlayerHealthCount = 3;
			public float SecondsToAppearFlames = 10;
			public float SecondsToFlamesStay = 5;
		};
		public Boss5T Boss5 = new Boss5T();
		
		[Serializable]
		public class Boss6T
		{
			public int SwitchToDestroyCount = 8;
	
			/// <summary>
			/// Both timings go to Boss6FlameLogic; PlayerHealthCount defaults to one here, while
			/// the other bosses default to three.
			/// </summary>
			public float TimeBossAttackAfterPlayerTeleportSec = 10;
			public float TimeFlamesStaySec = 10;
				
			public int PlayerHealthCount = 1;
		};
		public Boss6T Boss6 = new Boss6T();
	};

	/// <summary>
	/// Needs at least six entries in bossStageNodes, and each targeted node must carry the named
	/// components, because every GetComponent result is used without a null check.
	/// </summary>
	void Awake()
	{
		bossConfig = XMLSerializeHelper.Deserialize<BossConfig> (textAsset.text);

		BossController bc = GetComponent<BossController>();

        // Each value overwrites whatever the component held from the scene.
        bc.bossStageNodes[0].GetComponent<BossHealth>().switchToDestroyCount = bossConfig.Boss1.SwitchToDestroyCount;
        bc.bossStageNodes[0].GetComponent<BossPlayerHealth>().playerHealthCount = bossConfig.Boss1.PlayerHealthCount;
		bc.bossStageNodes[0].GetComponent<Boss1FlameSpawner>().flamesAppearBehindPlayerSec = bossConfig.Boss1.FlamesAppearBehindPlayerSec;
		bc.bossStageNodes[0].GetComponent<Boss1FlameSpawner>().flamesMoveTime = bossConfig.Boss1.FlamesMoveTime;
		bc.bossStageNodes[0].GetComponent<Boss1FlameSpawner>().flamesTilesPerSecond = bossConfig.Boss1.FlamesTilesPerSecond;
		bc.bossStageNodes[0].GetComponent<Boss1FlameSpawner>().TilesAppearBehindCount = bossConfig.Boss1.TilesAppearBehindCount;

        bc.bossStageNodes[1].GetComponent<BossHealth>().switchToDestroyCount = bossConfig.Boss2.SwitchToDestroyCount;
        bc.bossStageNodes[1].GetComponent<BossPlayerHealth>().playerHealthCount = bossConfig.Boss2.PlayerHealthCount;
        bc.bossStageNodes[1].GetComponent<Boss2SwitchLogic>().randomSwitchMinDistance = bossConfig.Boss2.RandomSwitchMinDistance;
        bc.bossStageNodes[1].GetComponent<Boss2SwitchLogic>().secondsToAppearSwitches = bossConfig.Boss2.SecondsToAppearSwitches;
        bc.bossStageNodes[1].GetComponent<Boss2SwitchLogic>().secondsToExplodeSwitches = bossConfig.Boss2.SecondsToExplodeSwitches;
        bc.bossStageNodes[1].GetComponent<Boss2SwitchLogic>().secondsToFlamesStay = bossConfig.Boss2.SecondsToFlamesStay;
        bc.bossStageNodes[1].GetComponent<Boss2SwitchLogic>().explosionTileCount = bossConfig.Boss2.explosionTileCount;

        // Boss4 and Boss5 both set secondsToAppearFlames and secondsToFlamesStay, but on different
        // flame logic types.
        bc.bossStageNodes[3].GetComponent<BossHealth>().switchToDestroyCount = bossConfig.Boss4.SwitchToDestroyCount;
        bc.bossStageNodes[3].GetComponent<BossPlayerHealth>().playerHealthCount = bossConfig.Boss4.PlayerHealthCount;
        bc.bossStageNodes[3].GetComponent<Boss4FlameLogic>().secondsToAppearFlames = bossConfig.Boss4.SecondsToAppearFlames;
        bc.bossStageNodes[3].GetComponent<Boss4FlameLogic>().secondsToFlamesStay = bossConfig.Boss4.SecondsToFlamesStay;

        bc.bossStageNodes[4].GetComponent<BossHealth>().switchToDestroyCount = bossConfig.Boss5.SwitchToDestroyCount;
        bc.bossStageNodes[4].GetComponent<BossPlayerHealth>().playerHealthCount = bossConfig.Boss5.PlayerHealthCount;
        bc.bossStageNodes[4].GetComponent<Boss5FlameLogic>().secondsToAppearFlames = bossConfig.Boss5.SecondsToAppearFlames;
        bc.bossStageNodes[4].GetComponent<Boss5FlameLogic>().secondsToFlamesStay = bossConfig.Boss5.SecondsToFlamesStay;

		bc.bossStageNodes[5].GetComponent<BossHealth>().switchToDestroyCount = bossConfig.Boss6.SwitchToDestroyCount;
		bc.bossStageNodes[5].GetComponent<BossPlayerHealth>().playerHealthCount = bossConfig.Boss6.PlayerHealthCount;
		
		
		bc.bossStageNodes[5].GetComponent<Boss6FlameLogic>().timeBossAttackAfterPlayerTeleportSec = bossConfig.Boss6.TimeBossAttackAfterPlayerTeleportSec;
		bc.bossStageNodes[5].GetComponent<Boss6FlameLogic>().timeFlamesStaySec = bossConfig.Boss6.TimeFlamesStaySec;
		

	}

}

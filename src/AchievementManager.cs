using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AchievementManager : MonoBehaviour {
	private static AchievementManager instance;
	private static AchievementManager Instance {
		get {
			// The instance is looked up lazily, so static calls before this Awake still find the
			// scene object.
			if(!instance)
				instance = (AchievementManager)FindObjectOfType(typeof(AchievementManager));
			return instance;
		}
	}

	private List<Achievement> achievements;
	private int lastCompleted;
	/// <summary>
	/// Retorna o ultimo achievment completado desde que o jogo comecou, se nao tiver nenhum completado retorna null
	/// </summary>
	public static Achievement LastCompleted {
		get {
			if (Instance.lastCompleted == -1)
				return null;
			return Instance.achievements[Instance.lastCompleted];
		}
	}

	/// <summary>
	/// The children are collected before Load, because Load matches saved entries to them by name.
	/// </summary>
	void Awake() {
		achievements = GetComponentsInChildren<Achievement>().ToList();
		Load();
	}

	void OnApplicationQuit() {
		Save();
	}

	/// <summary>
	/// The save runs on pause because on mobile the app can be killed without a quit event.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(paused)
			Save();
	}

	/// <summary>
	/// Marca que um achievement foi completado, essencial para que ele seja salvo nos dados no fechar do jogo
	/// </summary>
	/// <param name="achievement">Achievment completado na atualizacao</param>
	public static void NewCompleted(Achievement achievement) {
		// This stores an index into achievements, so it is -1 when the achievement is not a child
		// of this manager.
		Instance.lastCompleted = Instance.achievements.FindIndex(ach => ach == achievement);
	}

	public void Load() {
		Data data = Data.Load();
		// With no save file, -1 means nothing has been completed yet.
		if(data == null) {
			lastCompleted = -1;
			return;
		}

		foreach(var achievementData in data.achievementsData) {
			// Find returns null when the save has a name that no child achievement has.
			var achievement = achievements.Find(ach => ach.Name == achievementData.name);
			if(achievement == null)
				continue;
			achievement.CurrentData = achievementData;
		}

		lastCompleted = data.lastCompleted;
	}

	public void Save() {
		var data = new Data();
		data.achievementsData = new List<Achievement.Data>();
		achievements.ForEach(achievement => data.achievementsData.Add(achievement.CurrentData));
		data.lastCompleted = lastCompleted;

		data.Save();
	}

	public class Data : PersistentData {
		static string fileName = "AchievementManager.xml";
		public List<Achievement.Data> achievementsData;
		public int lastCompleted;

		public Data() : base(fileName) {}

		public static Data Load() {
			var data = (Data)new Data().ReadXML();
			return data;
		}

		public void Save() {
			WriteXML();
		}
	}
}

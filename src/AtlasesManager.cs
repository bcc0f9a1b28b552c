/*
 * Chooses an atlas quality mode once at startup from the device's reported system memory. Awake
 * walks the memory thresholds in ascending order, and the result is read through AtlasQualityMode
 * on the instance that Instance finds lazily.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AtlasesManager : MonoBehaviour
{

	public enum QualityMode
	{
		High,
		Low
	}

	private static AtlasesManager _instance;

	private QualityMode currentMode = QualityMode.Low;

	private Dictionary<int, QualityMode> qualities = new Dictionary<int, QualityMode> {
		{ 700, QualityMode.Low },
		{ int.MaxValue, QualityMode.High }
	};


	public static AtlasesManager Instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = GameObject.FindObjectOfType( typeof(AtlasesManager) ) as AtlasesManager;
			}
			return _instance;
		}
	}

	public QualityMode AtlasQualityMode
	{
		get
		{
			return currentMode;
		}
	}

	void Awake()
	{
		int memorySize = SystemInfo.systemMemorySize;
		Debug.Log("memorySize: " + memorySize + " MB");

		List<int> keys = qualities.Keys.ToList();
		keys.Sort();

		// Each key is a memory threshold in MB. With 512 MB the loop breaks at 700 and the mode
		// stays Low. With 2048 MB it passes 700 (Low), then reaches int.MaxValue, which no int
		// exceeds, so the else-if branch assigns High.
		foreach(var key in keys)
		{
			if (memorySize > key)
			{
				currentMode = qualities[key];
			}
			else if (key == int.MaxValue)
			{
				currentMode = qualities[key];
				break;
			}
			else
			{
				break;
			}
		}

		Debug.Log("Loading " + currentMode + " quality.");
	}

	private void LoadAtlases()
	{

	}
}

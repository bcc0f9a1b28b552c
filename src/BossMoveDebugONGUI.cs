/*
 * Debug tool. Number keys 1 to 6 and on-screen buttons move the avatar that many tiles, through
 * the boss grid on boss stages or the normal board otherwise. A toggleable IMGUI cheat panel
 * grants lives, coins, experience, a boss key or an instant win. The version box, FPS box and
 * Cheats button draw only when m_showOnGUI is set, while the key shortcuts always work.
 */
using UnityEngine;

public class BossMoveDebugONGUI : MonoBehaviour 
{
	public bool m_showCheats	= false;
	public bool m_showOnGUI		= false;
	public Rect m_baseRect		= new Rect(0, 50, 100, 60);

	public string m_version = "version 1.2";

	private void Awake()
	{
	}
	
	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			MoveAvatar(1);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2))
		{
			MoveAvatar(2);;
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha3))
		{
			MoveAvatar(3);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha4))
		{
			MoveAvatar(4);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha5))
		{
			MoveAvatar(5);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha6))
		{
			MoveAvatar(6);
		}
	}

	private void OnGUI()
	{
		if (!m_showOnGUI)
		{
			return;
		}

		GUI.Box(new Rect(0, 10, 100, 20), m_version);
		GUI.Box(new Rect(0, 30, 100, 20), FPS());

		if (GUI.Button(new Rect(100, 10, 100, 40), "Cheats"))
		{
			m_showCheats = !m_showCheats;
		}

		if (m_showCheats)
		{
			DrawCheats();
		}
	}

	private void DrawCheats()
	{
		// The buttons stack downward from m_baseRect, each one rect height below the last.
		Rect _baseRect = m_baseRect;
		if (GUI.Button(_baseRect, "+Life"))
		{
			PlayerDataController.Instance.SetLives(1);
		}

		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "+Coin"))
		{
			PlayerDataController.Instance.SetCoins(12);
		}

		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "+XP"))
		{
			PlayerDataController.Instance.SetExperience(10.0f);
		}
		
		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "UseBossKey"))
		{
			BossController.Instance.UseKey();
		}
		
		_baseRect.y += _baseRect.height;
		// The button is evaluated first so it always draws, but the win fires only while a stage
		// is playing.
		if (GUI.Button(_baseRect, "Instant Win") && StageManager.Instance.IsPlaying)
		{
			UIMenuManager.Instance.OnWinGame();
		}
		
		// The second column starts again at the top, one rect width to the right.
		_baseRect.y = m_baseRect.y;
		_baseRect.x += _baseRect.width;
		
		// i stays 0 when no walk button was pressed this event, so no move is made.
		int i = 0;
		if (GUI.Button(_baseRect, "Walk 1 Tile"))
		{
			i = 1;
		}

		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "Walk 2 Tiles"))
		{
			i = 2;
		}
		
		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "Walk 3 Tiles"))
		{
			i = 3;
		}
		
		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "Walk 4 Tiles"))
		{
			i = 4;
		}
		
		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "Walk 5 Tiles"))
		{
			i = 5;
		}
		
		_baseRect.y += _baseRect.height;
		if (GUI.Button(_baseRect, "Walk 6 Tiles"))
		{
			i = 6;
		}

		if (i != 0)
		{
			MoveAvatar(i);
		}
	}

	private void MoveAvatar(int n)
	{
		if (StageManager.Instance.IsPlaying)
		{
			// Boss stages send the move through the grid's number selection, with grid clicks
			// turned off first; other stages cast GameBoard to GameBoardNormal for its debug move.
			if (BossController.Instance.IsBossStage())
			{
				BossController.Instance.grid.AcceptClick = false;
				BossController.Instance.grid.SelectNumber(n);
			}
			else
			{
				(StageManager.Instance.GameBoard as GameBoardNormal).MoveAvatarDebug(n);
			}
		}
	}

	private string FPS()
	{
		// Instant rate from the last frame's duration, not an average; 0.016 s gives 62.50 fps.
		float f_fps = 1.0f / Time.deltaTime;
		return string.Format("{0:0.00} fps", f_fps);
	}
}

// The Game scene's boss parts: under BossController one closed arena a world (tiles with switches, flames, the boss and the
// avatar that a boss stage moves), the boss configuration it reads (Resources/BossConfig.xml), and the boss HUD on the HUD.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	const float TileWidth = 184f, TileHeight = 112f;
	static BossController Boss;

	/// <summary>
	/// Worlds 1-3, 5 and 6 fight on a ring of ten tiles (start at 0; switches at 3, 4, 7 and 9, none in world 2,
	/// whose boss places its own; in world 6 tile 5 is a shortcut back to the start, where the boss's attack begins).
	/// World 4 has five platforms of three tiles whose last tile is a shortcut to the next, the boss burning whole
	/// platforms; walking back from a platform's first tile leads to the one before.
	/// </summary>
	static BossController BossStages(BossController boss)
	{
		Boss = boss;
		boss.gameObject.AddComponent<BossConfigurationFile>().textAsset = (TextAsset)Resources.Load("BossConfig", typeof(TextAsset));
		tk2dSpriteCollectionData tiles = TileMembers[0].sprite.Collection;
		tk2dSpriteCollectionData art = Sprites("BossSprites", 200, 200, "boss_1", "boss_2", "boss_3", "boss_4", "boss_5", "boss_6", "tombstone", "flame");
		GameObject plain = Member(null, typeof(TileMember), tiles, "tileNormal").gameObject;
		BossSwitchTile switchTile = (BossSwitchTile)Member(null, typeof(BossSwitchTile), tiles, "tileSwitchOn");
		switchTile.FrontButton = Build.Obj("FrontButton", switchTile.transform);
		BossFlame flame = Build.Add<BossFlame>("Flame");
		flame.sprite = Sprite(flame.transform, "Sprite", art, "flame");
		foreach (GameObject prefab in new[] { plain, switchTile.gameObject, flame.gameObject }) Engine.MakeAsset(prefab);
		// The arena avatars walk with clips of their own (a blank animator would be asked for clips it lacks).
		tk2dSpriteAnimation walk = Asset<tk2dSpriteAnimation>("JowAnimations");
		tk2dSpriteAnimationFrame[] jow = { new tk2dSpriteAnimationFrame { spriteCollection = ((GameObject)Build.Get(AvatarPrefab, "normalSprite")).GetComponent<tk2dSprite>().Collection } };
		walk.clips = new[] { "idle", "walk" }.Select(n => new tk2dSpriteAnimationClip { name = n, frames = jow }).ToArray();
		boss.bossStageNodes = Enumerable.Range(1, WorldCount).Select(w =>
		{
			GameObject node = Build.Obj("BossStage" + w, boss.transform, 0, 0, 100);
			Transform board = Build.Add<BossBoard>("Board", node.transform).transform;
			bool platforms = w == 4;
			List<Tile> path = Enumerable.Range(0, platforms ? 15 : 10).Select(i =>
			{
				int x = platforms ? i % 3 : i < 4 ? i : i < 5 ? 3 : i < 9 ? 8 - i : 0, y = platforms ? i / 3 : i < 4 ? 2 : i < 5 ? 1 : i < 9 ? 0 : 1;
				Tile tile = Build.Add<Tile>("Tile_" + x + "_" + y, Build.Obj("Row" + i, board).transform, x * TileWidth, y * TileHeight);
				tile.gameObject.AddComponent<BossTile>();
				bool isSwitch = platforms ? i % 3 == 1 && i > 2 : w != 2 && (i == 3 || i == 4 || i == 7 || i == 9);
				bool isShortcut = platforms ? i % 3 == 2 : w == 6 && i == 5;
				TileMember member = Member(tile.transform, isSwitch ? typeof(BossSwitchTile) : isShortcut ? typeof(ShortcutTile) : typeof(TileMember), tiles, isSwitch ? "tileSwitchOn" : isShortcut ? "tileShortcut1" : "tileNormal");
				if (isSwitch)
				{
					((BossSwitchTile)member).messageTarget = node;
					((BossSwitchTile)member).FrontButton = Build.Obj("FrontButton", member.transform);
				}
				Build.Set(tile, "m_inGameTilesMember", new[] { member });
				return tile;
			}).ToList();
			for (int i = 0; i < path.Count; i++)
			{
				bool last = platforms && i % 3 == 2;
				path[i].nextTile = last ? null : path[(i + 1) % path.Count];
				path[i].previousTile = path[(i + path.Count - 1) % path.Count];
				ShortcutTile shortcut = path[i].InGameTilesMember[0] as ShortcutTile;
				if (shortcut == null) continue;
				shortcut.targetTile = path[last ? (i + 1) % path.Count : 0];
				shortcut.targetMessage = node;
				Build.Obj("Sprite", Build.Obj("Icon", shortcut.transform).transform);
			}
			BossAvatarMove move = node.AddComponent<BossAvatarMove>();
			move.bossController = boss;
			move.startTile = path[0];
			move.avatarBoard = ((GameObject)Object.Instantiate(AvatarPrefab.gameObject)).GetComponent<AvatarBoard>();
			move.avatarBoard.transform.parent = node.transform;
			move.avatarBoard.transform.localPosition = new Vector3(0, 0, -20);
			move.avatarBoard.m_spriteAnimator = ((GameObject)Build.Get(move.avatarBoard, "normalSprite")).AddComponent<tk2dSpriteAnimator>();
			move.avatarBoard.m_animations = new Animations { animations = Enumerable.Repeat(walk, 4).ToList() };
			move.avatarBoard.idleAnimation = "idle";
			move.avatarBoard.movingAnimation = "walk";
			node.AddComponent<BossHealth>().switchToDestroyCount = 3;
			node.AddComponent<BossPlayerHealth>();
			node.AddComponent<BossFlameContainer>().prefabBossFlame = flame.gameObject;
			node.AddComponent<BossPlayerHealthFlameDamage>();
			BossDeathAnimation death = node.AddComponent<BossDeathAnimation>();
			death.m_bossSprite = Sprite(node.transform, "Boss", art, "boss_" + w, platforms ? 4 * TileWidth : 1.5f * TileWidth, platforms ? 2 * TileHeight : TileHeight);
			death.m_bossSprite.gameObject.AddComponent<MeshRenderer>();
			// The boss's clips time its acts: attack, damage and celebrations last 1 second, death 2.
			tk2dSpriteAnimation clips = Asset<tk2dSpriteAnimation>("Boss" + w + "Animations");
			tk2dSpriteAnimationFrame[] frame = { new tk2dSpriteAnimationFrame { spriteCollection = art, spriteId = w - 1 } };
			clips.clips = new[] { "idle", "attack", "damage", "death", "hit_celebration_1", "hit_celebration_2" }.Select((n, i) => new tk2dSpriteAnimationClip { name = n, frames = Enumerable.Repeat(frame[0], i == 0 ? 1 : i == 3 ? 24 : 12).ToArray(), fps = 12 }).ToArray();
			(node.AddComponent<BossAnimation>().spriteAnimator = death.m_bossSprite.gameObject.AddComponent<tk2dSpriteAnimator>()).Library = clips;
			death.m_tombStoneSprite = Sprite(death.m_bossSprite.transform, "TombStone", art, "tombstone");
			death.m_tombStoneSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
			death.m_deathSmokeParticle = Build.Add<ParticleSystem>("DeathSmoke", death.m_bossSprite.transform);
			death.m_fadingSpeed = 1f;
			death.m_timeToSwitchSptrites = 0.5f;
			switch (w)
			{
				case 1: node.AddComponent<Boss1FlameSpawner>().flamePrefab = flame.gameObject; node.AddComponent<BossPlayerHealthBossFlameMoveDamage>(); break;
				case 2: Boss2SwitchLogic logic = node.AddComponent<Boss2SwitchLogic>(); logic.board = board.GetComponent<BossBoard>(); logic.prefabOriginalTile = plain; logic.prefabSwitchTile = switchTile.gameObject; break;
				case 4: node.AddComponent<Boss4FlameLogic>().platforms = path.Where((t, i) => i % 3 == 0).ToList(); break;
				case 5: node.AddComponent<Boss5FlameLogic>().baseTile = path[0]; break;
				case 6: node.AddComponent<Boss6FlameLogic>().tileToInitStateMachine = path[0]; break;
			}
			node.SetActive(false);
			return node;
		}).ToList();
		WorldCamera.GetComponent<BoardCamera>().m_bossOffset = new Vector2(0, 300);
		return boss;
	}

	/// <summary>
	/// The boss HUD: each boss's face and up to five lives, drained as switches hurt the boss.
	/// </summary>
	static T BossHud<T>(T hud) where T : Component
	{
		Transform h = (Boss.bossHud = Build.Obj("BossHud", hud.transform, 0, 300)).transform;
		Boss.m_faces = Enumerable.Range(1, WorldCount).Select(w => Sprite(h, "boss_face_" + w, -240, 0)).ToList();
		Boss.m_livesBg = Enumerable.Range(1, 5).Select(i => Sprite(h, "boss_life_bg", 60 * i - 180, 0)).ToList();
		Boss.m_lives = Enumerable.Range(1, 5).Select(i => Sprite(h, "boss_life", 60 * i - 180, 0)).ToList();
		return hud;
	}
}

/*
 * Boots the game through a host, then checks the loaded level, the welcome button, the theme
 * music, which screens are open, and that a save file was written.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void BootLoadsGameWithWelcomeScreenMusicAndANewSave()
	{
		using (Host host = new Host().Start())
		{
			string shown = host.Run("wait 2", "show");

			Assert.Equal("Game", Application.loadedLevelName);
			Assert.Contains("WelcomeScreen/PlayButton", shown);
			Assert.Contains("music Theme", shown);
			Assert.True(Host.Open("m_uiWelcomeScreen"));
			// After boot, every screen listed here must still be closed, leaving only the welcome
			// screen open.
			foreach (string screen in new[] { "m_uiMapSelect", "m_uiHud", "m_uiPreMatch", "m_uiShop", "m_uiResultsWin" })
			{
				Assert.False(Host.Open(screen));
			}
			Assert.True(File.Exists(Path.Combine(host.DataPath, "playerData.txt")));
		}
	}
}

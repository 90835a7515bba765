/*
 * Runs the built host as a separate dotnet process, feeds it scripted input lines and checks its
 * console log. The test's three starts share one fresh data folder, so each boots on what the one
 * before saved: first the tutorial, then a run to game over, then a bare boot whose logged high
 * score must be above zero.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

// The program as it is started: the built host, fed input lines, with its own data folder.
public class StartTests
{
	/// <summary>
	/// Closing standard input after writing lets the host read to the end of the script, and the
	/// whole output is read before WaitForExit, so a full output pipe cannot hold the host.
	/// </summary>
	static string run(string dataPath, string input, params string[] args)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false, WorkingDirectory = AppContext.BaseDirectory };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
		foreach (string a in args) info.ArgumentList.Add(a);
		info.Environment["GAME_DATA_PATH"] = dataPath;
		using (Process host = Process.Start(info))
		{
			host.StandardInput.Write(input);
			host.StandardInput.Close();
			string log = host.StandardOutput.ReadToEnd();
			host.WaitForExit();
			return log;
		}
	}

	/// <summary>
	/// Each line is searched for from just past the previous match, so the lines must appear in
	/// this order but may have other text between them; a missing one fails with the position
	/// reached.
	/// </summary>
	static void inOrder(string log, params string[] lines)
	{
		int at = 0;
		foreach (string line in lines)
		{
			int found = log.IndexOf(line, at, StringComparison.Ordinal);
			Assert.True(found >= 0, "missing after position " + at + ": " + line);
			at = found + line.Length;
		}
	}

	[Fact]
	public void TutorialThenARunFromTheMainMenuEndsOnTheMainMenuWithTheHighScoreSaved()
	{
		string data = Path.Combine(Path.GetTempPath(), "host-start-" + Guid.NewGuid().ToString("N"));
		try
		{
			string first = run(data, "wait 6\ntouch 0.5 0.2\nwait 25\nquit\n");
			inOrder(first, "[QUEST] Quest did start: tutorial_quest", "TutorialDidCompleteNotification");

			string second = run(data, "wait 5\ntouch 0.5 0.3\nwait 2\ndrag 0.35 0.25\nwait 2\ndrag 0.6 0.3\nwait 2\ndrag 0.5 0.3\nwait 60\npress Restart\nwait 3\nquit\n");
			inOrder(second, "[GAMECONTROL] bootstrap: EconomyController", "[NOTIFICATION] BootstrapDidCompleteNotification",
				"[PANELS] show FitoutPlay", "[NOTIFICATION] FirstPlayerInputNotification", "[QUEST] Quest did start: main_quest",
				"[NOTIFICATION] EnemyWasDestroyedNotification", "[NOTIFICATION] GameOverNotification",
				"[PANELS] show ScorePanel", "[PANELS] show GameOverMenu", "[PANELS] show FitoutPlay");

			string third = run(data, "wait 6\nquit\n");
			Match saved = Regex.Match(third, @"\[ECONOMY\] wallet (\d+), high score (\d+)");
			Assert.True(saved.Success);
			Assert.True(int.Parse(saved.Groups[2].Value) > 0);
			Assert.DoesNotContain("Exception:", first + second + third);
		}
		finally
		{
			if (Directory.Exists(data)) Directory.Delete(data, true);
		}
	}
}

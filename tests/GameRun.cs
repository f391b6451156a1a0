using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using SimpleJSON;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the start (the example program) with a command script and a player-prefs file, as its user would.
/// </summary>
static class GameRun {
	public static string NewPrefs() {
		return Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".prefs");
	}

	/// <summary>
	/// Commands are lines, or arrays of lines.
	/// </summary>
	public static string Run(string prefs, params object[] commands) {
		ProcessStartInfo info = new ProcessStartInfo("dotnet", "Example.dll \"" + prefs + "\"") {
			WorkingDirectory = AppContext.BaseDirectory,
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false
		};
		using (Process p = Process.Start(info)) {
			p.StandardInput.Write(string.Join("\n", commands.SelectMany(c => c as string[] ?? new[] { (string)c })) + "\n");
			p.StandardInput.Close();
			string output = p.StandardOutput.ReadToEnd();
			p.WaitForExit();
			Assert.DoesNotContain(output.Split('\n'), line => line.StartsWith("[error]") || line.StartsWith("! "));
			return output;
		}
	}

	/// <summary>
	/// The first run: through the tutorial pages to the playable Tutorial stage 1.
	/// </summary>
	public static readonly string[] PastTutorial = {
		"wait 1", "click Canvas/Tutorial/Page1/Panel/Button", "click Canvas/Tutorial/Page2/Panel/Button", "wait 1"
	};

	/// <summary>
	/// Board child indexes of a stage's question path: tiles are made row by row, so (x, y) is child y * width + x.
	/// </summary>
	public static int[] QuestionPath(string level, int stage) {
		JSONNode s = JSON.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Levels", level + ".json")))["stages"][stage - 1];
		int width = s["width"].AsInt;
		return s["question"].Value.Split(',').Select(c => int.Parse(c.Split(':')[0]) + width * int.Parse(c.Split(':')[1])).ToArray();
	}

	/// <summary>
	/// A drag through the whole question path, which solves the stage.
	/// </summary>
	public static string[] Solve(string level, int stage) {
		int[] path = QuestionPath(level, stage);
		List<string> commands = new List<string> { "down Main Camera/Content/Board/" + path[0] };
		commands.AddRange(path.Skip(1).Select(i => "move Main Camera/Content/Board/" + i));
		commands.Add("up Main Camera/Content/Board/" + path[path.Length - 1]);
		commands.Add("wait 2");
		return commands.ToArray();
	}

	/// <summary>
	/// The lines printed by the last "screen" command.
	/// </summary>
	public static string LastScreen(string output) {
		return output.Substring(output.LastIndexOf("> screen"));
	}
}

static class Prefs {
	/// <summary>
	/// A player-prefs file holding these keys and values, written through the game's own encrypted prefs.
	/// </summary>
	public static string With(params string[] keyValues) {
		string path = GameRun.NewPrefs();
		UnityEngine.PlayerPrefs.Open(path);
		Midelia.SPlayerPrefs.SetSecretKey(App.Manager<App.Config>.instance.get("cipher.key", ""), App.Manager<App.Config>.instance.get("cipher.iv", ""));
		for (int i = 0; i < keyValues.Length; i += 2) Midelia.SPlayerPrefs.SetString(keyValues[i], keyValues[i + 1]);
		UnityEngine.PlayerPrefs.Save();
		return path;
	}

	public static string Game(int level, int stage, bool finished, params string[] more) {
		return With(new[] { "tutorial_finished", "1", "currentGame",
			"{\"v\":1,\"lv\":" + level + ",\"stage\":" + stage + ",\"finished\":" + (finished ? "true" : "false") + ",\"time\":30,\"selectedNode\":\"\"}" }
			.Concat(more).ToArray());
	}
}

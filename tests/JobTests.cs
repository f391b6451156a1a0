using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static GameRun;

/// <summary>
/// One test a job, through the start as its user runs it: a command script in, the printed screen out.
/// </summary>
public class JobTests {
	const string Board = "Main Camera/Content/Board/";
	const string Items = "Main Camera/Content/Menu Camera/MenuContainer/MenuItems/";
	const string CloseButton = "Main Camera/Content/Menu Camera/MenuContainer/CloseButton";
	const string HudButton = "Main Camera/Content/Header/MenuButton";

	/// <summary>
	/// A tap on a menu button, then time for the menu it opens to lay out.
	/// </summary>
	static string[] Tap(string path) {
		return new[] { "tap " + path, "wait 0.5" };
	}

	static int Count(string text, string part) {
		return Regex.Matches(text, Regex.Escape(part)).Count;
	}

	static string Screens(string output, int n) {
		return output.Split("> screen")[n];
	}

	[Fact]
	public void StartShowsTheTutorialFirstAndTheStartMenuOverTheSavedGameLater() {
		string prefs = NewPrefs();
		string first = Run(prefs, "wait 1", "screen");
		Assert.Contains("TextLevel \"Tutorial 1\"", first);
		Assert.Contains("Page1", first);
		Assert.Contains("\"Next\"", first);
		Assert.DoesNotContain("MenuItems", first);

		Run(prefs, PastTutorial, Solve("Tutorial", 1));
		// The save data is encrypted with the key from config.
		Assert.DoesNotContain("selectedNode", File.ReadAllText(prefs));
		string second = LastScreen(Run(prefs, "wait 1", "screen"));
		Assert.DoesNotContain("Page1", second);
		Assert.Contains("DisplayText \"Next Stage\"", second);
		Assert.Contains("TextLevel \"Tutorial 1\"", second);
	}

	[Fact]
	public void TutorialPagesCloseIntoPlayWithTheHintUntilTheStageEnds() {
		string output = Run(NewPrefs(), "wait 1", "key Escape", "wait 5", "screen", "click Canvas/Tutorial/Page1/Panel/Button", "screen",
			"click Canvas/Tutorial/Page2/Panel/Button", "wait 2", "screen", "tap " + Board + "2", Solve("Tutorial", 1), "screen");
		// Under the pages, Escape opens no menu and the timer waits.
		Assert.Contains("Page1", Screens(output, 1));
		Assert.DoesNotContain("Menu Camera", Screens(output, 1));
		Assert.Contains("TimerDisplay \"00:00\"", Screens(output, 1));
		Assert.Contains("Page2", Screens(output, 2));
		Assert.Contains("\"Got it\"", Screens(output, 2));
		string playing = Screens(output, 3);
		Assert.Contains("Hint1", playing);
		Assert.DoesNotContain("Page2", playing);
		Assert.Contains("TimerDisplay \"00:02\"", playing);
		// Touch is enabled: the tap reaches the board.
		Assert.Contains("[sound] pitch1", playing);
		Assert.DoesNotContain("Hint1", Screens(output, 4));
	}

	[Fact]
	public void PathPlayFollowsTheSelectionRules() {
		// Tutorial 1 question path: cells 2, 5, 8, ... with numbers 1, 5, 4, ...
		string output = Run(NewPrefs(), PastTutorial,
			"down " + Board + "2", "move " + Board + "5", "move " + Board + "0", "move " + Board + "4", "wait 1", "screen",
			"move " + Board + "5", "up " + Board + "5", "wait 1", "screen",
			"tap " + Board + "5", "wait 1", "screen",
			"tap " + Board + "2", "wait 1", "screen",
			"down " + Board + "2", "move " + Board + "5", "move " + Board + "8", "up " + Board + "8",
			"down " + Board + "5", "wait 1", "screen",
			"up 540 1900", "down " + Board + "8", "up 540 1900", "down 540 1900", "up " + Board + "8", "wait 1", "screen");
		string[] screens = output.Split("> screen");
		// 0 is not a neighbour of 5 and is ignored; 4 is a neighbour but the wrong number.
		Assert.Contains("[sound] pitch1", screens[0]);
		Assert.Contains("[sound] pitch5", screens[0]);
		Assert.Contains("[sound] wrong", screens[0]);
		Assert.Equal(3, Count(screens[1], "TilePath(Clone)"));
		Assert.Equal(1, Count(screens[1], "WrongDisplay"));
		Assert.Contains("TilePath(Clone) [373,682 675x337] #808080FF", screens[1]);
		// Dragging back onto the tile before the last undoes a step.
		Assert.Equal(2, Count(screens[2], "TilePath(Clone)"));
		Assert.Equal(0, Count(screens[2], "WrongDisplay"));
		// A tap on the last tile removes it; lifting on the only tile clears the path.
		Assert.Equal(1, Count(screens[3], "TilePath(Clone)"));
		Assert.Equal(0, Count(screens[4], "TilePath(Clone)"));
		Assert.Contains("[sound] pitch4", screens[4]);
		// Pressing on a path tile dims the path after it.
		Assert.Equal(1, Count(screens[5], "TilePath(Clone) [710,682 337x675] #C8C8C8FF"));
		// A release on the last tile after a press on nothing is no tap, and keeps it.
		Assert.Equal(3, Count(screens[6], "TilePath(Clone)"));
	}

	[Fact]
	public void FinishingAStageSavesUnlocksAndShowsTheFinishedMenu() {
		string prefs = NewPrefs();
		string output = Run(prefs, PastTutorial, Solve("Tutorial", 1), "screen");
		string finished = LastScreen(output);
		Assert.Contains("Stage Clear!", finished);
		Assert.Contains("New Record!", finished);
		Assert.Contains("DisplayText \"Next Stage\"", finished);
		Assert.DoesNotContain("CloseButton", finished);
		Assert.Contains("[sound] pitch1\n[sound] pitch2\n[sound] pitch3\n[sound] pitch4\n[sound] pitch5\n[ads] interstitial not loaded", output);

		// Stage 3 is unlocked; a slower replay keeps the best time.
		output = Run(prefs, "wait 1", Tap(Items + "1"), Tap(Items + "0"), "screen", Tap(Items + "0"), "wait 5", Solve("Tutorial", 1), "screen");
		Assert.Equal(1, Count(Screens(output, 1), "FinishedIcon"));
		Assert.Equal(0, Count(Screens(output, 1), "LockIcon"));
		Assert.Matches("Time</color></size> 00:0[5-9]\\.\\d{3}.*Best</color></size> 00:01\\.\\d{3}", LastScreen(output));
		Assert.DoesNotContain("New Record!", LastScreen(output));
	}

	[Fact]
	public void MenuOpensPausesAndDimsTheBoard() {
		string output = Run(Prefs.Game(0, 2, false), "wait 1", "screen",
			Tap(CloseButton), "wait 2", "screen",
			"key Escape", "wait 2", "screen", "key Escape", "wait 1",
			Tap(HudButton), "wait 1", "tap Main Camera/Content/Menu Camera/CloseArea", "wait 1",
			"pause", "wait 1", "screen");
		string[] screens = output.Split("> screen");
		Assert.Contains("DisplayText \"Continue\"", screens[1]);
		Assert.Contains("Tile(Clone) [35,345 334x334] #B4B4B4FF", screens[1]);
		Assert.DoesNotContain("Menu Camera", screens[2]);
		Assert.DoesNotContain("#B4B4B4FF", screens[2]);
		Assert.Contains("TimerDisplay \"00:32\"", screens[2]);
		// The timer stops while the menu is open.
		Assert.Contains("Menu Camera", screens[3]);
		Assert.Contains("TimerDisplay \"00:32\"", screens[3]);
		// Saved at each of the three openings, and on quit.
		Assert.Equal(4, Count(output, "[log] save current game"));
		Assert.Contains("Menu Camera", screens[4]);
	}

	[Fact]
	public void LevelAndStageSelectShowLocksAndLoadOpenStages() {
		string output = Run(Prefs.Game(0, 1, false), "wait 1", Tap(Items + "1"), "screen",
			Tap(Items + "1"), Tap(Items + "0"), "screen",
			Tap(Items + "2"), "screen", Tap(Items + "3"), Tap(Items + "0"), "screen", Tap(Items + "1"), "screen");
		string[] screens = output.Split("> screen");
		Assert.Contains("\"<color=#FFC660FF>Tutorial</color> (0/3)\"", screens[1]);
		Assert.Contains("\"<color=grey>Beginner</color>\"", screens[1]);
		// A locked level and a locked stage do nothing; stage 3 shows its lock.
		Assert.Contains("DisplayText \"«\"", screens[2]);
		Assert.Equal(1, Count(screens[2], "LockIcon"));
		Assert.Contains("DisplayText \"«\"", screens[3]);
		// Back and in again: the fades of the first grid left the shared materials as they were.
		Assert.Equal(4, Count(screens[4], "#AFD047FF"));
		Assert.Contains("TextLevel \"Tutorial 2\"", screens[5]);
		Assert.DoesNotContain("Menu Camera", screens[5]);
	}

	[Fact]
	public void NextStageGoesOnToTheNextLevelAndEndsWithAMessage() {
		string output = Run(Prefs.Game(0, 3, true), "wait 1", Tap(Items + "0"), "screen");
		Assert.Contains("TextLevel \"Beginner 1\"", LastScreen(output));

		output = Run(Prefs.Game(40, 3, true), "wait 1", Tap(Items + "0"), "screen",
			"click Canvas/MessagePanel(Clone)/Button", "wait 1", "screen");
		string[] screens = output.Split("> screen");
		Assert.Contains("\"You have finished every stage. More stages are coming soon!\"", screens[1]);
		Assert.Contains("Overlay", screens[1]);
		Assert.DoesNotContain("MessagePanel(Clone)", screens[2]);
		Assert.DoesNotContain("Overlay", screens[2]);
		Assert.Contains("TextLevel \"Geek 3\"", screens[2]);
	}

	[Fact]
	public void SettingsTurnSoundOffAndChangeTheLanguage() {
		string prefs = Prefs.Game(0, 1, false);
		string output = Run(prefs, "wait 1", Tap(Items + "3"), Tap(Items + "0"), "screen",
			Tap(Items + "1"), Tap(Items + "1"), "screen",
			Tap(CloseButton), "down " + Board + "2", "up " + Board + "2");
		string[] screens = output.Split("> screen");
		Assert.Contains("\"Sound Effects: <color=#FFC660FF>Off</color>\"", screens[1]);
		Assert.Contains("\"音效: <color=#FFC660FF>关</color>\"", screens[2]);
		Assert.Contains("TextLevel \"教学 1\"", screens[2]);
		Assert.DoesNotContain("[sound]", output);

		string again = Run(prefs, "wait 1", "screen");
		Assert.Contains("DisplayText \"继续\"", again);
	}

	[Fact]
	public void AchievementsSignInAndReportPendingOnesAtSignIn() {
		string output = Run(Prefs.Game(0, 1, false), "wait 1", Tap(Items + "2"));
		Assert.Contains("[social] signed in as Player\n[social] achievements: (none)", output);

		// An earlier sign-in signs in again at start and reports a pending achievement from before; a level unlock reports its own.
		string stageSave = "{\"v\":1,\"totalTime\":10,\"levelUnlock\":{\"Tutorial\":true},\"stageSave\":{\"Tutorial\":{\"1\":{\"unlock\":true,\"finish\":true,\"bestTime\":10},\"2\":{\"unlock\":true,\"finish\":false},\"3\":{\"unlock\":true,\"finish\":false}}}}";
		output = Run(Prefs.Game(0, 2, false, "gamesave", stageSave, "GoogleUserName", "Player", "pendingAchievement", "YOUR_ACHIEVEMENT_ID_GENIUS"),
			"wait 2", Tap(CloseButton), Solve("Tutorial", 2), Tap(Items + "2"), Tap(Items + "1"), "screen");
		Assert.Contains("[social] signed in as Player\n[social] achievement YOUR_ACHIEVEMENT_ID_GENIUS 100%", output);
		Assert.Contains("[social] achievement YOUR_ACHIEVEMENT_ID_NOVICE 100%", output);
		Assert.Contains("\"Beginner (0/3)\"", output);
	}

	[Fact]
	public void QuitAsksAndYesEndsTheRun() {
		string prefs = Prefs.Game(0, 1, false);
		string output = Run(prefs, "wait 1", Tap(Items + "4"), "screen", Tap(Items + "2"), "screen",
			Tap(Items + "4"), Tap(Items + "1"), "screen");
		string[] screens = output.Split("> screen");
		Assert.Contains("\"Quit the game?\"", screens[1]);
		Assert.Contains("DisplayText \"Continue\"", screens[2]);
		Assert.Contains("[ads] banner destroyed", screens[2]);
		Assert.DoesNotContain("> wait 1", screens[2].Substring(screens[2].IndexOf("[ads] banner destroyed")));
		Assert.Equal(3, screens.Length);
	}

	[Fact]
	public void CurrentGameAndProgressAreRestoredAtTheNextStart() {
		string prefs = NewPrefs();
		Run(prefs, PastTutorial, Solve("Tutorial", 1), Tap(Items + "0"),
			"down " + Board + "0", "move " + Board + "1", "move " + Board + "2", "wait 1");
		string output = Run(prefs, "wait 1", "screen", Tap(CloseButton), "screen", Tap(HudButton), Tap(Items + "1"), "screen");
		Assert.Contains("TimerDisplay \"00:01\"", Screens(output, 1));
		string board = Screens(output, 2);
		Assert.Contains("TextLevel \"Tutorial 2\"", board);
		Assert.Equal(3, Count(board, "TilePath(Clone)"));
		Assert.Equal(3, Regex.Matches(board, @"Tile\(Clone\) \[[^\]]*\] #......4C").Count);
		Assert.Contains("\"<color=#FFC660FF>Tutorial</color> (1/3)\"", Screens(output, 3));
	}

	[Fact]
	public void TimerShowsMinutesAndSecondsOnlyWhilePlaying() {
		string output = Run(Prefs.Game(0, 2, false), "wait 3", "screen", Tap(CloseButton), "wait 62", "screen");
		Assert.Contains("TimerDisplay \"00:30\"", Screens(output, 1));
		Assert.Contains("TimerDisplay \"01:32\"", Screens(output, 2));
	}

	[Fact]
	public void AdsShowTheBannerAndAClosedAdReloadsWithoutIt() {
		string output = Run(Prefs.Game(0, 2, false), "wait 1", "screen", "closead", "wait 2", "screen");
		Assert.Contains("[ads] banner requested\n[ads] banner shown", output);
		Assert.Contains("AdsBanner [0,0 1080x150]", Screens(output, 1));
		Assert.Contains("LevelBackground1 [0,150 594x168]", Screens(output, 1));
		string reloaded = Screens(output, 2);
		Assert.Contains("AdsBanner [0,0 1080x0]", reloaded);
		Assert.Contains("LevelBackground1 [0,0 594x168]", reloaded);
		Assert.Contains("Tile(Clone) [35,195 334x334]", reloaded);
	}

	[Fact]
	public void LayoutFollowsTheScreen() {
		string output = Run(Prefs.Game(0, 2, false), "wait 1", "screen", "resize 540 960", "wait 1", "screen", "resume", "wait 1", "screen");
		Assert.Contains("Tile(Clone) [35,345 334x334]", Screens(output, 1));
		Assert.Contains("MenuButton [468,162 144x144]", Screens(output, 1));
		// Camera2D scales the content to the new screen.
		Assert.Contains("AdsBanner [0,0 540x75]", Screens(output, 2));
		Assert.Contains("Tile(Clone) [18,173 167x167]", Screens(output, 2));
		// A reflow lays out again: widths from the screen, dp at the same density, design pixels by Root2D's ratio.
		Assert.Contains("AdsBanner [0,0 540x150]", Screens(output, 3));
		Assert.Contains("LevelBackground1 [0,150 297x84]", Screens(output, 3));
	}
}

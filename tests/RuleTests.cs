/*
 * Xunit tests that check the game's rules through its real classes: saved progress, level and
 * stage order, layout reflow, generated stage puzzles, encrypted preferences and settings,
 * language files, the cipher, the path chain and shuffling. The static constructor opens a fresh
 * preference store and sets the encryption key once, before any test runs, so every test that
 * saves or reads encrypted values depends on it. The save test writes with save() and only then
 * reads through the game's shared GameSave.instance().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Midelia;
using Midelia.Collections;
using UnityEngine;
using Xunit;
using Path = Midelia.Collections.Path;
using State = GameLevel.Level;

/// <summary>
/// The rules the jobs rest on, through the classes themselves.
/// </summary>
public class RuleTests {
	/// <summary>
	/// Runs once, before the first test touches the class; the store is opened before the key is
	/// set.
	/// </summary>
	static RuleTests() {
		PlayerPrefs.Open(GameRun.NewPrefs());
		SPlayerPrefs.SetSecretKey(App.Manager<App.Config>.instance.get("cipher.key", ""), App.Manager<App.Config>.instance.get("cipher.iv", ""));
	}

	[Fact]
	public void GameSaveUnlocksStagesAndLevelsAndKeepsBestTimes() {
		GameSave save = new GameSave();
		// The first unlock reports true; a repeat finds the level already unlocked and reports
		// false.
		Assert.True(save.unlockLevel(State.Tutorial));
		Assert.False(save.unlockLevel(State.Tutorial));
		// A level is unlocked with its first two stages.
		Assert.True(save.isStageUnlocked(State.Tutorial, 2));
		Assert.False(save.isStageUnlocked(State.Tutorial, 3));
		// unlockNewStage returns the number of the stage it opened: the level started with stages
		// 1 and 2, so this is 3.
		Assert.Equal(3, save.unlockNewStage(State.Tutorial));
		// No stage past the level's last one.
		Assert.Equal(-1, save.unlockNewStage(State.Tutorial));

		// A time replaces the best only when it is lower: 20 is kept over 25, then 12.5 replaces
		// 20.
		save.setStageComplete(State.Tutorial, 1, 20f);
		save.setStageComplete(State.Tutorial, 1, 25f);
		Assert.Equal(20f, save.getStageBestTime(State.Tutorial, 1));
		save.setStageComplete(State.Tutorial, 1, 12.5f);
		Assert.Equal(12.5f, save.getStageBestTime(State.Tutorial, 1));
		// Stage 1 was finished three times but counts once.
		Assert.Equal(1, save.getLevelFinishedCount(State.Tutorial));
		// A stage never played reads a best time of 0.
		Assert.Equal(0f, save.getStageBestTime(State.Beginner, 1));

		// Unlocking the level after Tutorial opens Beginner and nothing past it.
		Assert.True(save.unlockNewLevel(State.Tutorial));
		Assert.True(save.isLevelUnlocked(State.Beginner));
		Assert.False(save.isLevelUnlocked(State.Intermediate));
		// The last level has no next one to unlock.
		Assert.False(save.unlockNewLevel(State.Geek));
		Assert.False(save.isLevelUnlocked(State.Unknown));
		// Must run before GameSave.instance() below, or the read-back would not see these changes.
		save.save();

		// Read back through the game's own save, loaded once a process.
		GameSave read = GameSave.instance();
		Assert.True(read.isStageFinished(State.Tutorial, 1));
		Assert.False(read.isStageFinished(State.Tutorial, 2));
		Assert.True(read.isStageUnlocked(State.Tutorial, 3));
		// Opening Beginner also opened its first two stages.
		Assert.True(read.isStageUnlocked(State.Beginner, 2));
		Assert.True(read.isLevelUnlocked(State.Beginner));
		Assert.Equal(12.5f, read.getStageBestTime(State.Tutorial, 1));
	}

	[Fact]
	public void LevelManagerKnowsTheEnds() {
		GameLevelManager levels = GameLevelManager.instance;
		// Tutorial has three stages, so stage 2 has a next stage and stage 3 does not.
		Assert.True(levels.HasNextStage(State.Tutorial, 2));
		Assert.False(levels.HasNextStage(State.Tutorial, 3));
		Assert.Equal(State.Beginner, levels.GetNextLevel(State.Tutorial));
		Assert.Equal(State.Geek, levels.GetNextLevel(State.Expert));
		// The last level has no next one, which the finished menu and the next-stage message rely on.
		Assert.Equal(State.Unknown, levels.GetNextLevel(State.Geek));
		Assert.Null(levels.GetNextStage(State.Geek, 3));
		// Asking for a stage past the last one gives null rather than throwing.
		Assert.Null(levels.GetStage(State.Geek, 4));
	}

	[Fact]
	public void LayoutRunsAReflowAskedForAfterItsOwnPass() {
		// Awake runs the first pass; a reflow asked for later runs one more, sizing the box anew.
		Object2D box = new GameObject("Box").AddComponent<Object2D>();
		box.widthType = Object2D.WidthLengthType.AbsolutePixel;
		box.width = 200;
		box.reflow();
		// Advances one frame so the reflow asked for above actually runs.
		Player.Frame();
		Assert.Equal(200f, box.transform.lossyScale.x);
	}

	[Fact]
	public void EveryStageQuestionIsAPathOverTheWholeBoard() {
		foreach (State level in new[] { State.Tutorial, State.Beginner, State.Intermediate, State.Expert, State.Geek }) {
			GameLevel gl = GameLevelManager.instance.GetGameLevel(level);
			Assert.Equal(3, gl.getTotalStage());
			for (int i = 1; i <= gl.getTotalStage(); i++) {
				GameStage stage = gl.getStageObj(i);
				Node[] q = stage.mQuestionArray;
				// The question has as many distinct non-null nodes as the board has cells, so it
				// visits every cell exactly once.
				Assert.Equal(stage.mWidth * stage.mHeight, q.Distinct().Count(n => n != null));
				// Each node must be linked to the one before it, so the question is one unbroken
				// path; the message names the level, stage and step that fail.
				for (int k = 1; k < q.Length; k++) Assert.True(q[k].isLinked(q[k - 1]), level + " " + i + " step " + k);
				// Every cell's number lies between 1 and 5.
				Assert.All(stage.mBoard.Cast<Node>(), n => Assert.InRange(n.getNumber(), 1, 5));
			}
		}
	}

	[Fact]
	public void SettingsAndPrefsAreStoredEncrypted() {
		SPlayerPrefs.SetString("secret", "hello");
		Assert.Equal("hello", SPlayerPrefs.GetString("secret"));
		// Stored under the key's md5, and not as plain text.
		Assert.True(PlayerPrefs.HasKey(Cipher.md5("secret")));
		Assert.NotEqual("hello", PlayerPrefs.GetString(Cipher.md5("secret")));
		Assert.Equal("default", SPlayerPrefs.GetString("missing", "default"));
		SPlayerPrefs.SetString("notanumber", "x");
		// A stored value that is not a number falls back to the default, here 7.
		Assert.Equal(7, SPlayerPrefs.GetInt("notanumber", 7));

		List<Settings.Key> changed = new List<Settings.Key>();
		Signal.SettingChangedHandler handler = k => changed.Add(k);
		Signal.onSettingChanged += handler;
		Settings.setInt(Settings.Key.sfx, 0);
		// The handler is removed at once, so later setting changes cannot add to the list.
		Signal.onSettingChanged -= handler;
		Assert.Equal(new[] { Settings.Key.sfx }, changed);
		Assert.Equal(0, Settings.getInt(Settings.Key.sfx, 1));
		// The setting is stored as the string "0" under its name with a leading underscore.
		Assert.Equal("0", SPlayerPrefs.GetString("_sfx"));
	}

	[Fact]
	public void LanguageFilesFallBackAndSkipComments() {
		I18N english = new I18N();
		english.setLanguage(SystemLanguage.Japanese);
		// No Japanese file: the default language is loaded; unknown keys read as themselves.
		Assert.Equal("Yes", english.GetText("menu.yes"));
		Assert.Equal("no.such.key", english.GetText("no.such.key"));

		I18N chinese = new I18N();
		chinese.setLanguage(SystemLanguage.Chinese);
		Assert.NotEqual("menu.yes", chinese.GetText("menu.yes"));
		Assert.NotEqual(english.GetText("menu.yes"), chinese.GetText("menu.yes"));

		// Writes a German file beside the tests: a comment line, a key and value padded with
		// spaces whose value itself holds "=", a blank line, a line with no "=", and one more
		// pair.
		File.WriteAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "German.txt"),
			"# kommentar=nein\n  key = value with = sign \n\nbroken line\nafter=lost\n");
		I18N german = new I18N();
		german.setLanguage(SystemLanguage.German);
		// The line is split at its first "=" and both sides are trimmed.
		Assert.Equal("value with = sign", german.GetText("key"));
		// The comment line is not loaded, so its key reads as itself.
		Assert.Equal("# kommentar", german.GetText("# kommentar"));
		// A line without "=" ends the file.
		Assert.Equal("after", german.GetText("after"));
	}

	[Fact]
	public void CipherRoundTripsAndReadsTheOldPadding() {
		// The key is 24 characters and the IV 8, matching TripleDES key and block sizes.
		Cipher cipher = new Cipher("S9a1fFcVF8ihT46CdtlEV8T3", "vJx5ALYx");
		// The text holds non-ASCII characters, so the round trip also covers UTF-8 encoding.
		string encoded = cipher.encodeString("{\"lv\":10,\"name\":\"中文\"}");
		Assert.NotEqual("{\"lv\":10,\"name\":\"中文\"}", encoded);
		Assert.Equal("{\"lv\":10,\"name\":\"中文\"}", cipher.decodeString(encoded));

		TripleDES old = TripleDES.Create();
		old.Key = Encoding.ASCII.GetBytes("S9a1fFcVF8ihT46CdtlEV8T3");
		old.IV = Encoding.ASCII.GetBytes("vJx5ALYx");
		old.Padding = PaddingMode.Zeros;
		// Eight bytes fill exactly one block, so zero padding adds nothing; decode must still
		// accept this unpadded data.
		byte[] oldBytes = old.CreateEncryptor().TransformFinalBlock(Encoding.UTF8.GetBytes("12345678"), 0, 8);
		Assert.Equal("12345678", Encoding.UTF8.GetString(cipher.decode(oldBytes)));
		// md5 returns the digest as uppercase hex.
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Cipher.md5("abc"));
	}

	[Fact]
	public void PathWalksItsChainFromTheHead() {
		GameStage stage = GameLevelManager.instance.GetStage(State.Tutorial, 1);
		Node a = stage.mBoard[0, 0], b = stage.mBoard[1, 0], c = stage.mBoard[1, 1], d = stage.mBoard[2, 2];
		Path path = new Path();
		path.edgeTo(a, b);
		path.edgeTo(b, c);
		// Two edges join three nodes, so size counts nodes.
		Assert.Equal(3, path.size());
		Assert.Equal(new[] { a, b, c }, path.toArray());
		// From head a, the chain ends at c.
		Assert.Equal(c, path.findEnd(a, null));
		Assert.Equal(2, path.getEdgeOf(b).Length);
		// b, on the top edge of the 3x3 board, has five neighbours; a and c are on the path already.
		Assert.Equal(3, path.getUnvisitedNeighbors(b).Length);
		path.edgeTo(c, d);
		// Walking from a, the edge that reaches c (b-c) is moved to a-c.
		path.changeClosestEdgeOfVertexTo(c, a);
		// After the move, b keeps only its edge to a.
		Assert.Single(path.getEdgeOf(b));
		Assert.Equal(2, path.getEdgeOf(a).Length);
		// An empty path has no head.
		Assert.Null(new Path().headNode());
	}

	[Fact]
	public void RandomizeKeepsEveryElement() {
		List<int> list = Enumerable.Range(0, 50).ToList();
		List<int> shuffled = ArrayHelper.Randomize(list);
		Assert.Equal(Enumerable.Range(0, 50), shuffled.OrderBy(i => i));
		// A shuffle of 50 items leaving them all in order has a chance of 1 in 50!, so this check
		// is taken as sure.
		Assert.NotEqual(Enumerable.Range(0, 50), shuffled);
		ArrayList arr = new ArrayList(Enumerable.Range(0, 50).ToArray());
		// The ref overload works on the list passed in and returns nothing.
		ArrayHelper.Randomize(ref arr);
		Assert.Equal(Enumerable.Range(0, 50), arr.Cast<int>().OrderBy(i => i));
	}
}

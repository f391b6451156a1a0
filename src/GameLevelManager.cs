/*
 * Loads puzzle level definitions from text assets under Resources "Levels/", or its "debug/"
 * subfolder when loadDebugLevel is set, named after the level enum value. Each asset is parsed
 * into a GameLevel and cached by level, so GetGameLevel reads it once and serves later requests
 * from the cache. Awake preloads Tutorial, and the stage and navigation queries all go through
 * GetGameLevel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameLevelManager : App.Manager<GameLevelManager> {
	private bool loadDebugLevel = false;

	private List<GameLevel> gameLevels = new List<GameLevel>();
	/// <summary>
	/// Holds the same GameLevel objects as gameLevels, keyed by level for cache lookups.
	/// </summary>
	private Dictionary<GameLevel.Level, GameLevel> levelMap = new Dictionary<GameLevel.Level, GameLevel>();

	protected GameLevelManager() {}

	public void Awake() {
		ReadLevel(GameLevel.Level.Tutorial);
	}

	public GameLevel GetGameLevel(GameLevel.Level level) {
		if (levelMap.ContainsKey(level)) {
			return levelMap [level];
		}

		// found none in cache? read from resources and that's gonna bring to the cache
		return ReadLevel(level);
	}

	public GameStage GetStage(GameLevel.Level level, int stageIndex) {
		return GetGameLevel(level).getStageObj(stageIndex);
	}

	public bool HasNextStage(GameLevel.Level level, int stageIndex) {
		GameLevel gl = GetGameLevel(level);
		// Stage indices are 1-based: a level with 10 stages has a next stage for index 9 but not
		// for index 10.
		return gl.getTotalStage() > stageIndex;
	}

	public GameStage GetNextStage(GameLevel.Level level, int stageIndex) {
		GameLevel gl = GetGameLevel(level);
		if (gl.getTotalStage() > stageIndex) {
			return gl.getStageObj(stageIndex + 1);
		}

		return null;
	}

	public GameLevel.Level GetNextLevel(GameLevel.Level current) {
		GameLevel.Level[] values = (GameLevel.Level[]) Enum.GetValues(typeof(GameLevel.Level));
		// A level not in the enum gives Tutorial; the last level, Geek, gives Unknown (no next level),
		// and Unknown gives itself back.
		GameLevel.Level next = GameLevel.Level.Tutorial;
		for (int i = 0, length = values.Length; i < length; i++) {
			if (current == values[i]) {
				if (i < length - 1) {
					next = values[i + 1];
				} else {
					next = current;
				}

				break;
			}
		}

		return next;
	}
	
	private GameLevel ReadLevel(GameLevel.Level level) {
		string levelFolder = "Levels/";
		string prefixFolder = loadDebugLevel ? "debug/" : string.Empty;
		// Resources.Load returns null for a missing asset, and reading rawFile.text then throws.
		TextAsset rawFile = Resources.Load<TextAsset>(levelFolder + prefixFolder + level.ToString());

		return AddLevel(level, new GameLevel(rawFile.text));
	}

	private GameLevel AddLevel(GameLevel.Level level, GameLevel gameLevel) {
		gameLevels.Add(gameLevel);
		// Dictionary.Add throws if this level is already cached.
		levelMap.Add(level, gameLevel);

		return gameLevel;
	}
}

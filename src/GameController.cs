/*
 * Runs a path-tracing puzzle in which the player drags across board tiles to build a path whose
 * numbers must match the stage's question sequence. Touch events go through the nested listener,
 * which calls attemptSelect, attemptBack and moveBack to grow or shrink gameData.mSelectedNodes,
 * and each change redraws the path and the question highlights. When the path matches,
 * checkGameFinish raises a flag and Update runs endGame on a later frame, which records the
 * completion, unlocks stages, levels and achievements, saves, and opens the finished menu.
 * Progress and the timer value are saved on pause, quit, menu opening and finish, and Start
 * restores them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Midelia;
using Midelia.Collections;
using UnityEngine;

public partial class GameController : App.Manager<GameController> {
	/// <summary>
	/// Turns raw touch events into path edits and keeps the per-drag state between begin, move and
	/// end.
	/// </summary>
	private TileTouchListener touchListener;

	/// <summary>
	/// Pitch indices that endGame plays together as the finishing sound.
	/// </summary>
	private int[] pitchIndexies = { 0, 1, 2, 3, 4 };
	
	/// <summary>
	/// Set by checkGameFinish when the path matches. Update consumes it, so endGame runs once from
	/// the frame loop rather than inside the touch handler that completed the path.
	/// </summary>
	bool onGameFinishedHandler;
	public GameData gameData;
	/// <summary>
	/// False while updateAllUI is redrawing; openStartMenu opens the menu only once this is true.
	/// </summary>
	bool finishGameLoaded;

	private void Awake() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// The cipher key and IV come from app config and are empty if absent. They are set before
		// this class reads or writes any SPlayerPrefs value.
		SPlayerPrefs.SetSecretKey(App.Manager<App.Config>.instance.get("cipher.key", string.Empty), 
			App.Manager<App.Config>.instance.get("cipher.iv", string.Empty));

		touchListener = new TileTouchListener(this);

		try {
			// An empty or unrecognised saved language makes Enum.Parse throw, so the catch falls
			// back to the default language setup.
			SystemLanguage lang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Settings.getString(Settings.Key.language, string.Empty));
			I18N.instance.setLanguage(lang);
		} catch {
			Debug.Log("Cant load lang from setting, using default");
			I18N.instance.init();
		}

		TouchController.instance.Init();
		GameLevelManager.instance.Init();
		GameSave.instance();
	}

	private void Start() {
		// Returns false when the saved game's level is Unknown. In that case tutorial stage 1 is
		// loaded without resetting or starting the timer.
		bool hasLastStage = loadLastStage();
		if (!hasLastStage) {
			loadStageOnly(GameLevel.Level.Tutorial, 1);
		}
		
		StartCoroutine(updateAllUI());

		if (!TutorialManager.instance.isFinishedTutorial()) {
			TutorialManager.instance.showTutorial();
		} else {
			StartCoroutine(openStartMenu());
		}

		// Sign-in runs one second after start when an earlier sign-in left a saved user name, or
		// when the game data asks for auto-linking.
		string savedUserName = SPlayerPrefs.GetString("GoogleUserName", string.Empty);
		if (!savedUserName.Equals(string.Empty) || gameData.autoLinkGMS) {
			StartCoroutine(delayCall(() => {
				GMSManager.instance.Signin(null);
			}, 1));
		}
	}
	
	/// <summary>
	/// Calls onEnd once after delayTime seconds of scaled game time.
	/// </summary>
	IEnumerator delayCall(Action onEnd, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		onEnd();
	}
	
	private void Update() {
		if (onGameFinishedHandler) {
			onGameFinishedHandler = false;
			endGame();
		}
	}

	/// <summary>
	/// Does nothing while the tutorial or the first-stage hint is shown. Otherwise, on pause, it
	/// stops the timer, saves and opens the menu, as onPauseRequested does. Resuming does nothing
	/// here; the timer restarts only through onMenuClosed.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if (TutorialManager.instance.mIsTutorialShow)
			return;

		if (TutorialManager.instance.mFirstStageHintEnable)
			return;

		if (pauseStatus) {
			GameTimer.instance.stopTimer();
			saveGame();
			StartCoroutine(MenuController.instance.openMenu());
		}
	}

	private void OnApplicationQuit() {
		saveGame();
	}
	
	public void onPauseRequested() {
		if (TutorialManager.instance.mIsTutorialShow)
			return;
		if (TutorialManager.instance.mFirstStageHintEnable)
			return;
		GameTimer.instance.stopTimer();
		saveGame();
		StartCoroutine(MenuController.instance.openMenu());
	}

	public void onMenuClosed() {
		GameTimer.instance.startTimer();
	}

	IEnumerator openStartMenu() {
		// After 0.1 s the start menu opens only if updateAllUI has already finished; otherwise no
		// start menu opens.
		yield return new WaitForSeconds(0.1f);
		if (finishGameLoaded)
			StartCoroutine(MenuController.instance.openMenu(string.Empty, null, !gameData.mIsFinished));
	}

	public bool loadLastStage() {
		gameData = GameData.loadLastGame();
		// The timer resumes from the saved elapsed time, not from zero.
		GameTimer.instance.reset(gameData.mTime);
		return gameData.mLevel != GameLevel.Level.Unknown;
	}

	void loadStageOnly(GameLevel.Level level, int stageNo) {
		// Unlike loadStage, this leaves the timer, the UI and the game-started signal alone; Start
		// draws the UI itself right after.
		gameData = GameData.loadFromStage(level, stageNo);
	}

	public void loadStage(GameLevel.Level level, int stageNo) {
		gameData = GameData.loadFromStage(level, stageNo);
		GameTimer.instance.reset(gameData.mTime);
		// updateAllUI is a coroutine that can wait for the ad banner, so the timer may start
		// before the board is drawn.
		StartCoroutine(updateAllUI());
		Signal.GameStarted();
		GameTimer.instance.startTimer();
	}

	public bool loadNextStage() {
		// Stage numbers are 1-based. With 10 stages, stage 9 advances to stage 10 of the same
		// level, and stage 10 moves to stage 1 of the next level. After the last level a message
		// is shown and false is returned.
		if (GameLevelManager.instance.HasNextStage(gameData.mLevel, gameData.mStageNo)) {
			loadStage(gameData.mLevel, gameData.mStageNo + 1);
			return true;
		}

		GameLevel.Level next = GameLevelManager.instance.GetNextLevel(gameData.mLevel);
		if (next != GameLevel.Level.Unknown) {
			loadStage(next, 1);
			return true;
		}

		MessagePanelManager.instance.showMessage(I18N.get("msg.nomorestage"));
		return false;
	}

	private void saveGame() {
		// The live timer value is copied into gameData first, so the saved game resumes at the
		// right time; SPlayerPrefs.Save then writes everything to storage.
		gameData.mTime = GameTimer.instance.getTime();
		gameData.saveGame();
		SPlayerPrefs.Save();
	}

	void endGame() {
		GameTimer.instance.stopTimer();

		Signal.GameEnded();
		OnTouchEnd();

		float finishedTime = GameTimer.instance.getTime();

		GameSave gameSave = GameSave.instance();
		// Read before setStageComplete, so the new-stage unlock below happens only the first time
		// this stage is finished.
		bool isStageFinished = gameSave.isStageFinished(gameData.mLevel, gameData.mStageNo);
		gameSave.setStageComplete(gameData.mLevel, gameData.mStageNo, finishedTime);

		if (!isStageFinished && GameLevelManager.instance.HasNextStage(gameData.mLevel, gameData.mStageNo)) {
			gameSave.unlockNewStage(gameData.mLevel);
		}
		
		int total = GameLevelManager.instance.GetGameLevel(gameData.mLevel).getTotalStage();
		int finishedCount = gameSave.getLevelFinishedCount(gameData.mLevel);
		// Finishing at least half of the level's stages unlocks the next level and the level
		// achievements. With 15 stages, 8 finished gives 16 >= 15, while 7 gives 14, which is not
		// enough. Finishing every stage also grants the mastery achievement. Both run again on
		// each later finish past the threshold.
		if ((finishedCount * 2) >= total) {
			gameSave.unlockNewLevel(gameData.mLevel);
			GMSManager.instance.UnlockLevel(gameData.mLevel);
		}
		if (finishedCount >= total) {
			GMSManager.instance.MasterLevel(gameData.mLevel);
		}

		gameSave.save();
		
		// checkGameFinish has already set gameData.mIsFinished, so the finished state is saved
		// here.
		saveGame();
		
		MenuController.instance.openFinishedMenu(finishedTime,
			gameSave.getStageBestTime(gameData.mLevel, gameData.mStageNo));
		
		SoundManager.instance.playPitch(pitchIndexies);
		StartCoroutine(AdsBannerManager.instance.showFullScreenAds());
	}

	/* For Finish Menu */	
	public void reloadLevel(bool hadSelectStage) {
		Application.LoadLevel(Application.loadedLevel);
	}

	/* End */
	
	IEnumerator updateAllUI() {
		// Cleared first so openStartMenu cannot open the menu over a half-drawn board.
		finishGameLoaded = false;
		UIManager.instance.reset();

		// Drawing waits, polling every 0.2 s, until the ad banner's area is laid out, so the board
		// layout accounts for it.
		while (!(AdsBannerManager.instance.isReady)) {
			yield return new WaitForSeconds(0.2f);
		}
		
		UIManager.instance.drawGameBoard(gameData.mGameStage.mBoard);
		UIManager.instance.drawQuestion(gameData.mGameStage.mQuestionArray);
		int wrongPosition = getWrongPosition();
		UIManager.instance.drawTilePath(gameData.mSelectedNodes.ToArray(), wrongPosition);
		UIManager.instance.updateDifficultyDisplay(gameData.mLevel, gameData.mStageNo);
		
		// Tile highlighting and re-selection of the saved path wait until the end of the frame in
		// which the board and path were drawn.
		yield return new WaitForEndOfFrame();
		UIManager.instance.highlightQuestionTile(gameData.mSelectedNodes.ToArray(), wrongPosition);
		foreach (Node n in gameData.mSelectedNodes) {
			UIManager.instance.selectTile((int)n.getPosition().x, (int)n.getPosition().y, true);
		}
		finishGameLoaded = true;
	}

	private void checkGameFinish() {
		// A path is complete only when it has exactly as many nodes as the question and every
		// number matches in order. A full-length path with a mistake does not finish the game.
		if (gameData.mSelectedNodes.Count == gameData.mGameStage.mQuestionArray.Length) {
			bool completed = true;
			for (int i = 0, count = gameData.mSelectedNodes.Count; i < count; i++) {
				if (gameData.mSelectedNodes[i].getNumber() != gameData.mGameStage.mQuestionArray[i].getNumber()) {
					completed = false;
					break;
				}
			}

			if (completed) {
				onGameFinishedHandler = true;
				gameData.mIsFinished = true;
				
			}
		}
		
	}

	/// <summary>
	/// The first tile can be any tile. After that, a tile must not already be in the path and must
	/// be linked to the last selected node.
	/// </summary>
	private bool isSelectable(int x, int y) {
		// allow 1st selection
		if (gameData.mSelectedNodes.Count == 0)
			return true;

		// no selected node must match with selected one, so check if selected already
		Vector2 position = new Vector2(x, y);
		foreach(Node n in gameData.mSelectedNodes)
			if (n.getPosition() == position) return false;

		Node cNode = gameData.mGameStage.mBoard[x, y];
		
		// is linked, so allow select
		return cNode.isLinked(getLastSelectedNode());
	}

	private Node getLastSelectedNode() {
		// Precondition: the path is non-empty. An empty list gives index -1 and throws.
		return gameData.mSelectedNodes[gameData.mSelectedNodes.Count - 1];
	}

	private int getWrongPosition() {
		// Returns the index of the first path node whose number differs from the question at the
		// same index, or -1 while everything matches. For example, question 1,2,3 and path 1,3
		// gives 1. This relies on the path being no longer than the question, which attemptSelect
		// enforces.
		int wrongPosition = -1;
		
		for (int i = 0, count = gameData.mSelectedNodes.Count; i < count; i++) {
			Node sel = gameData.mSelectedNodes[i];
			Node q = gameData.mGameStage.mQuestionArray[i];
			
			if (sel.getNumber() != q.getNumber()) {
				wrongPosition = i;
				break;
			}
		}
		
		return wrongPosition;
	}
	
	private bool attemptSelect(int x, int y, int previousX, int previousY) {
		// if current position isnt at last of selected, then make it to be last
		if (previousX != -1 && previousY != -1 && !isAtSelectedPosition(previousX, previousY, -1)) {
			int selectedPosition = getSelectedPosition(previousX, previousY);
			if (selectedPosition != -1) {
				moveBack(gameData.mSelectedNodes.Count - selectedPosition - 1);
			}
		}

		// only select when not selected and movable, and while the path is shorter than the question
		if (isSelectable(x, y) && gameData.mSelectedNodes.Count < gameData.mGameStage.mQuestionArray.Length) {
			// get statistic and add selected
			Node n = gameData.mGameStage.mBoard[x,y];
			gameData.mSelectedNodes.Add(n);

			// set tile to UI
			Node ans = gameData.mGameStage.mQuestionArray[gameData.mSelectedNodes.Count - 1];

			UIManager.instance.selectTile(x, y, true);
			int wrongPosition = getWrongPosition();
			UIManager.instance.drawTilePath(gameData.mSelectedNodes.ToArray(), wrongPosition);
			UIManager.instance.highlightQuestionTile(gameData.mSelectedNodes.ToArray(), wrongPosition);
			
			// tile is correct, play sound
			if (wrongPosition == -1 && n.getNumber() == ans.getNumber()) {
				SoundManager.instance.playPitch(n.getNumber() - 1);
			} else
				SoundManager.instance.playWrongPitch();

			checkGameFinish();
			return true;
		}
		return false;
	}

	private bool attemptBack(int curX, int curY, int oldX, int oldY) {
		Node lastSelected = getLastSelectedNode();
		
		// A step back means moving from the last selected tile onto the one before it; that
		// removes the last node.
		if (oldX == lastSelected.getPosition().x) {
			if (oldY == lastSelected.getPosition().y) {
				if (isAtSelectedPosition(curX, curY, -2))
					return moveBack();
			}
		}

		return false;
	}

	private bool moveBack(int backCount = 1) {
		// Nodes are removed from the end. With 5 nodes and backCount 2, index 3 is removed first,
		// then index 3 again (the former last), leaving indices 0 to 2. Asking for more nodes than
		// the path holds removes nothing and returns false.
		if (gameData.mSelectedNodes.Count >= backCount) {
			for (; backCount > 0; backCount--) {
				Node n = gameData.mSelectedNodes[gameData.mSelectedNodes.Count - backCount];
				gameData.mSelectedNodes.RemoveAt(gameData.mSelectedNodes.Count - backCount);
				UIManager.instance.selectTile((int)n.getPosition().x, (int)n.getPosition().y, false);
			}
			int wrongPosition = getWrongPosition();
			UIManager.instance.drawTilePath(gameData.mSelectedNodes.ToArray(), wrongPosition);
			UIManager.instance.highlightQuestionTile(gameData.mSelectedNodes.ToArray(), wrongPosition);

			return true;
		}

		return false;
	}

	private bool isAtSelectedPosition(int x, int y, int checkAt) {
		// A negative checkAt counts from the end: with 4 nodes, -1 means index 3 and -2 means
		// index 2. An index outside the path returns false.
		int selectPos = checkAt;
		if (checkAt < 0)
			selectPos += gameData.mSelectedNodes.Count;

		if (selectPos >= 0 && selectPos < gameData.mSelectedNodes.Count) {
			Node n = gameData.mGameStage.mBoard[x, y];
			Node s = gameData.mSelectedNodes[selectPos];
			return n == s;
		}
		
		return false;
	}

	/// <summary>
	/// Returns the path index of the tile at (x, y), or -1 if that tile is not selected.
	/// </summary>
	private int getSelectedPosition(int x, int y) {
		for (int i = 0, count = gameData.mSelectedNodes.Count; i < count; i++) {
			Node n = gameData.mSelectedNodes[i];

			if (n.getPosition().x == x) {
				if(n.getPosition().y == y) {
					return i;
				}
			}
		}

		return -1;
	}

	private void clearIfLastNode(int x, int y) {
		// Ending a touch on the only selected tile clears the path, so a single tile can be
		// removed.
		if (gameData.mSelectedNodes.Count == 1) {
			if (gameData.mSelectedNodes[0].getPosition().x == x) {
				if (gameData.mSelectedNodes[0].getPosition().y == y) {
					clearAllSelected();
				}
			}
		}
	}

	void clearAllSelected() {
		foreach (Node n in gameData.mSelectedNodes) {
			UIManager.instance.selectTile((int)n.getPosition().x, (int)n.getPosition().y, false);
		}
		gameData.mSelectedNodes.Clear();
		UIManager.instance.drawTilePath(gameData.mSelectedNodes.ToArray(), -1);
		UIManager.instance.highlightQuestionTile(gameData.mSelectedNodes.ToArray(), -1);
	}

	/* Event Handler */
	
	public void OnTouchBegin() {
		touchListener.OnTouchBegin();
	}

	public void OnTouchMoved() {
		touchListener.OnTouchMoved();
	}

	public void OnTouchEnd() {
		touchListener.OnTouchEnd();
	}

	public void OnTap() {
		touchListener.OnTap();
	}
	
	class TileTouchListener : ITouchEvent {
		private GameController gc;

		/// <summary>
		/// beginTouch marks a drag in progress. hadMovedTo marks that the touch began by selecting
		/// a new tile. previousTile is the last tile handled, and preventTap records that the touch
		/// moved across tiles.
		/// </summary>
		bool beginTouch;
		bool hadMovedTo;
		Tile previousTile;
		bool preventTap;

		public TileTouchListener(GameController controller) {
			gc = controller;
		}

		public void OnTouchBegin() {
			GameObject curTouch = Touchable.onTouchReceiver;
			if (!beginTouch && curTouch != null) {
				beginTouch = true;
				Tile startTile = curTouch.GetComponent<Tile>();
				previousTile = startTile;
				// Touching a tile already in the path calls setDimTilePath with the index after it
				// and lets the drag continue from that tile. Any other tile that cannot be
				// selected clears beginTouch, so the moves that follow are ignored.
				if (gc.attemptSelect(startTile.getPositionX(), startTile.getPositionY(), -1, -1)) {
					hadMovedTo = true;
				} else {
					int position = gc.getSelectedPosition(startTile.getPositionX(), startTile.getPositionY());
					if (position != -1) {
						UIManager.instance.setDimTilePath(true, position + 1);
					} else {
						beginTouch = false;
					}
				}
			}
		}

		public void OnTouchMoved() {
			if (beginTouch) {
				GameObject curTouch = Touchable.onTouchReceiver;
				if (curTouch != null) {
					Tile currentTile = curTouch.GetComponent<Tile>();
					// Moves within the same tile are ignored. A move onto another tile tries a
					// step back first and only then a new selection; previousTile advances only if
					// one of them succeeds.
					if (currentTile == previousTile) {
						return;
					}
					
					preventTap = true;
					if (gc.attemptBack(currentTile.getPositionX(), currentTile.getPositionY(), previousTile.getPositionX(), previousTile.getPositionY())) {
						previousTile = currentTile;
					} else if (gc.attemptSelect(currentTile.getPositionX(), currentTile.getPositionY(), previousTile.getPositionX(), previousTile.getPositionY())) {
						previousTile = currentTile;
					}
				}
			}
		}

		public void OnTouchEnd() {
			// All drag state is reset. A touch ending on a tile outside the path passes -1 + 1 = 0
			// to setDimTilePath.
			beginTouch = false;
			hadMovedTo = false;
			previousTile = null;
			preventTap = false;

			GameObject curTouch = Touchable.onTouchReceiver;
			if (curTouch != null) {
				Tile currentTile = curTouch.GetComponent<Tile>();
				if (currentTile != null) {
					gc.clearIfLastNode(currentTile.getPositionX(), currentTile.getPositionY());
					UIManager.instance.setDimTilePath(false, gc.getSelectedPosition(currentTile.getPositionX(), currentTile.getPositionY()) + 1);
				}
			} else {
				UIManager.instance.setDimTilePath(false, 0);
			}
		}

		public void OnTap() {
			if (hadMovedTo)
				return;
			
			GameObject curTouch = Touchable.onTouchReceiver;
			if (curTouch != null) {
				Tile curTile = curTouch.GetComponent<Tile>();
				// Removes the last path tile only when the tapped tile is that tile and neither
				// hadMovedTo nor preventTap is set.
				if (!preventTap && gc.isAtSelectedPosition(curTile.getPositionX(), curTile.getPositionY(), -1)) {
					gc.moveBack();
				}
			}
		}
	}
}

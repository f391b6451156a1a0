/*
 * Runs the pause and result menus as a stack of MenuItem lists. The list on top of menuStack is
 * the one on screen: menuGoto pushes a list and draws it, menuBack pops and redraws, and closing
 * clears the stack. openMenu is a coroutine that picks the starting list, which is either the main
 * menu built from the current game state or a list passed in, such as the finished-stage list. It
 * then fades the container in, shows the title block and switches the main camera to a culling
 * mask without the hidden layers. Each list is drawn as new MenuButton instances placed by
 * Object2D anchors, either in a column or in a square grid for stage numbers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MenuController : App.Manager<MenuController> {

    // 建立選單物件關聯
    public Camera menuCamera;
    public GameObject menuContainer;
    public GameObject menuItemContainer;
    public GameObject menuTopContainer;
    /// <summary>
    /// closeButton and closeArea are shown or hidden together according to the closable argument of
    /// openMenu.
    /// </summary>
    public GameObject closeButton;
    public GameObject closeArea;

    /// <summary>
    /// Used for the column layout; menuGridButtonPrefab below is used for the stage grid.
    /// </summary>
    public MenuButton menuButtonPrefab;
    public MenuButton menuGridButtonPrefab;

    // MenuItems: 抽象選單按鈕定義
    // Root MenuItems: 主選單的物件
    // Level MenuItems: 關卡主選單
    // Setting MenuItems: 設定主選單
    // Quit MenuItems: 離開遊戲確認
    // Menu Stack (Back Stack): 選單堆疊
    // 目前不用 (m) 前綴
    List<MenuItem> finishedMenuItems;
    /// <summary>
    /// Set only at the end of openMenu and cleared in onMenuCloseTap; Update and openMenu both read
    /// it.
    /// </summary>
    bool menuOpened = false;
    /// <summary>
    /// False while a non-closable menu such as the finished menu is open, so menuBack at the root
    /// list does nothing instead of closing.
    /// </summary>
    bool canClose = true;

    // UI Layer control
    public LayerMask hiddenFromMenuCullingMask;
    /// <summary>
    /// Main camera mask captured in Start and restored when the menu closes.
    /// </summary>
    LayerMask defaultCullingMask;
    /// <summary>
    /// Used while the menu is open. The XOR flips every layer set in hiddenFromMenuCullingMask, so
    /// those layers that the main camera was rendering stop being drawn.
    /// </summary>
    LayerMask menuCullingMask;

    // Menu Options
    List<MenuItem> levelMenuItems = new List<MenuItem>() {
        new LevelMenuItem("level.0", "onLevelSelected", GameLevel.Level.Tutorial),
        new LevelMenuItem("level.10", "onLevelSelected", GameLevel.Level.Beginner),
        new LevelMenuItem("level.20", "onLevelSelected", GameLevel.Level.Intermediate),
        new LevelMenuItem("level.30", "onLevelSelected", GameLevel.Level.Expert),
        new LevelMenuItem("level.40", "onLevelSelected", GameLevel.Level.Geek),
        new MenuItem("menu.back", "menuBack", MenuItem.MenuItemType.Button)
    };

    /// <summary>
    /// The sound entry displays its current value, using "1" when the sfx setting is unset.
    /// </summary>
    List<MenuItem> settingMenuItems = new List<MenuItem>() {
        new SettingMenuItem("menu.settings.sfx", "onSoundEffectTap", Settings.Key.sfx, "1"),
        new MenuItem("menu.settings.language", "onLanguageTap", MenuItem.MenuItemType.Button),
        new MenuItem("menu.back", "menuBack", MenuItem.MenuItemType.Button)
    };

    /// <summary>
    /// Each option's value goes to Enum.Parse for SystemLanguage in onLanguageChange, so it must
    /// match a member name exactly.
    /// </summary>
    List<MenuItem> languageMenuItems = new List<MenuItem>() {
        new SettingOptionsMenuItem("English", "onLanguageChange", Settings.Key.language, "English"),
        new SettingOptionsMenuItem("中文", "onLanguageChange", Settings.Key.language, "Chinese"),
        new MenuItem("menu.back", "menuBack", MenuItem.MenuItemType.Button)
    };

    /// <summary>
    /// The text entry has a null action and only displays the question.
    /// </summary>
    readonly List<MenuItem> quitMenuItems = new List<MenuItem>() {
        new MenuItem("menu.quit.title", null, MenuItem.MenuItemType.Text),
        new MenuItem("menu.yes", "onQuitYes", MenuItem.MenuItemType.Button),
        new MenuItem("menu.no", "onQuitNo", MenuItem.MenuItemType.Button)
    };

    // Menu Back Stack
    Stack<List<MenuItem>> menuStack = new Stack<List<MenuItem>>();

    // Getter
    public bool isMenuOpened {
        get { return menuOpened; }
    }

    /// <summary>
    /// Built fresh on each call so the first entry reflects the current game state; the remaining
    /// four entries are fixed.
    /// </summary>
    List<MenuItem> getMainMenuItems(bool refresh = false) {
        var items = new List<MenuItem>();

        GameData gameData = GameController.instance.gameData;
        // An mTime of exactly 0 is checked before the finished flag, so it wins even if
        // mIsFinished is set.
        if (gameData.mTime == 0f) {
            // Game just started (not yet solved any puzzle)
            items.Add(new MenuItem("menu.main.start", "onMenuCloseTap", MenuItem.MenuItemType.Button));
        } else if (gameData.mIsFinished) {
            // Level finished
            items.Add(new MenuItem("menu.finish.nextstage", "onNextStage", MenuItem.MenuItemType.Button));
        } else {
            // In game, paused
            items.Add(new MenuItem("menu.main.continue", "onMenuCloseTap", MenuItem.MenuItemType.Button));
        }

        items.Add(new MenuItem("menu.main.level", "onLevelTap", MenuItem.MenuItemType.Button));
        items.Add(new MenuItem("menu.main.achievement", "onAchievementTap", MenuItem.MenuItemType.Button));
        items.Add(new MenuItem("menu.main.settings", "onSettingTap", MenuItem.MenuItemType.Button));
        items.Add(new MenuItem("menu.main.quit", "onQuitTap", MenuItem.MenuItemType.Button));

        return items;
    }

    void initMenuItem() {
        finishedMenuItems = new List<MenuItem>();
        // The next-stage entry gets its own colour and size. Its hiddenCondition is evaluated on
        // each column draw and hides it when the current level has neither a further stage nor a
        // further level; on the last stage of the last level only two entries remain.
        finishedMenuItems.Add(new MenuItem("menu.finish.nextstage", "onNextStage", MenuItem.MenuItemType.Button) { color = new Color32(0xff,0xc6,0x60,0xff), size = 120, hiddenCondition = () => {
            GameData gameData = GameController.instance.gameData;
            bool hasNextStage = GameLevelManager.instance.HasNextStage(gameData.mLevel, gameData.mStageNo);
            bool hasNextLevel = GameLevelManager.instance.GetNextLevel(gameData.mLevel) != GameLevel.Level.Unknown;
            return ! hasNextLevel && ! hasNextStage;
        } });
        finishedMenuItems.Add(new MenuItem("menu.finish.stagemenu", "onBackToStageSelect", MenuItem.MenuItemType.Button));
        finishedMenuItems.Add(new MenuItem("menu.finish.mainmenu", "onBackToMain", MenuItem.MenuItemType.Button));
    }

    void Awake() {
        // Built in Awake so finishedMenuItems exists before openFinishedMenu can be called from
        // other objects' Start methods.
        initMenuItem();
    }

    // Use this for initialization
    void Start () {
        // The main camera's mask at this point becomes the default that onMenuCloseTap restores.
        var mask = Camera.main.cullingMask;
        defaultCullingMask = mask;
        menuCullingMask = mask ^ hiddenFromMenuCullingMask;

        iTween.Init(closeButton);
        iTween.Init(menuContainer);
        iTween.Init(menuItemContainer);
    }

    // Update is called once per frame
    void Update() {
        // When the menu is closed, Escape goes through GameController's pause request rather than
        // opening the menu directly. When it is open, Escape acts as one back step, which closes
        // the menu only from the root list of a closable menu.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            if (! isMenuOpened) {
                onMenuShowTap();
            } else {
                menuBack();
            }
        }
    }

    public void onMenuShowTap() {
        GameController.instance.onPauseRequested();
    }

    public void onMenuCloseTap() {
        // A close request is ignored while any iTween is still running on menuContainer, such as
        // the 0.2 s fade-in from openMenu.
        if (iTween.Count(menuContainer) > 0) {
            return;
        }

        menuCamera.gameObject.SetActive(false);

        Camera.main.cullingMask = defaultCullingMask;

        // Clearing the stack makes the next openMenu start from a fresh root list.
        menuStack.Clear();

        menuOpened = false;

        GameController.instance.onMenuClosed();
        Signal.MenuClosed();
    }

    public IEnumerator openMenu(string title = "", List<MenuItem> items = null, bool closable = true, string subtitle = "") {

        // Calls made while a menu is shown do nothing; the flag is only set at the very end of
        // this coroutine.
        if (menuOpened) {
            yield break;
        }
        yield return new WaitForEndOfFrame();

        // Set starting menu
        if (items == null) {
            // The starting list is pushed without its own fade because menuContainer as a whole is
            // faded in just below.
            menuGoto(getMainMenuItems(), false);
        } else {
            menuGoto(items, false);
        }

        // Show menus
        menuCamera.gameObject.SetActive(true);
        menuFadeIn(menuContainer);
        menuTopShow(title, subtitle);

        yield return new WaitForEndOfFrame();

        // Menu close button
        if (closable) {
            closeButton.SetActive(true);
            closeArea.SetActive(true);
        } else {
            closeButton.SetActive(false);
            closeArea.SetActive(false);
        }
        // Stored for menuBack, which may close the menu from the root list only when this is true.
        canClose = closable;

        Camera.main.cullingMask = menuCullingMask;

        menuOpened = true;
        Signal.MenuOpened();
    }

    /// <summary>
    /// Formats both times as mm:ss.fff. For example, 125.5 gives min 2 and sec 5.5, printed as
    /// "02:05.500". The cast truncates the time before the integer division by 60.
    /// </summary>
    public void openFinishedMenu(float time, float bestTime) {
        int min = (int)time / 60;
        float sec = time - 60 * min;

        int bMin = (int)bestTime / 60;
        float bSec = bestTime - 60 * bMin;

        string s = string.Format("{0:00}:{1:00.000}", min, sec);
        string s2 = string.Format("{0:00}:{1:00.000}", bMin, bSec);

        string subtitle;
        // Times within a millisecond of each other count as a new record, shown as one large time.
        // Otherwise the time used and the best time are listed on two lines.
        if (Mathf.Abs(time - bestTime) < 0.001) {
            subtitle = string.Format("<color=>{0}</color> <color=#ffea2dff><size=300>{1}</size></color>", I18N.get("menu.finish.newrecord"), s);
        } else {
            subtitle = string.Format("<size=180><color=#ffffffaa>{0}</color></size> {1}\n<size=180><color=#ffffffaa>{2}</color></size> {3}", I18N.get("menu.finish.timeused"), s, I18N.get("menu.finish.besttime"), s2);
        }

        // Opened as non-closable with finishedMenuItems, so Escape or back at the root can't
        // dismiss it; only its own buttons leave it.
        StartCoroutine(openMenu("<color=#fff2adff>" + I18N.get("menu.finish.title") + "</color>", finishedMenuItems, false, subtitle));
    }

    void onLevelTap() {
        menuGoto(levelMenuItems);
    }

    void onSettingTap() {
        menuGoto(settingMenuItems);
    }

    void onQuitTap() {
        menuGoto(quitMenuItems);
    }

    /// <summary>
    /// If the player isn't signed in, sign-in is tried first and the achievements UI opens only
    /// when the callback reports success.
    /// </summary>
    void onAchievementTap() {
        if (GMSManager.instance.isSignIn()) {
            Social.ShowAchievementsUI();
        } else {
            GMSManager.instance.Signin((success) => {
                if (success) {
                    Social.ShowAchievementsUI();
                }
            });
        }
    }

    /// <summary>
    /// Same sign-in-first flow as onAchievementTap, for the leaderboard UI.
    /// </summary>
    void onLeaderboardTap() {
        if (GMSManager.instance.isSignIn()) {
            Social.ShowLeaderboardUI();
        } else {
            GMSManager.instance.Signin((success) => {
                if (success) {
                    Social.ShowLeaderboardUI();
                }
            });
        }
    }

    /// <summary>
    /// The stack is cleared before the push, so main becomes the root at depth 1. Back from there
    /// closes only if the menu was opened closable.
    /// </summary>
    void onBackToMain() {
        // Clear back stack
        menuStack.Clear();

        // Back to main menu
        menuGoto(getMainMenuItems());
    }

    /// <summary>
    /// Rebuilds the stack as main, then the level list, then (through _onLevelSelected) the stage
    /// grid of the current level. Back steps therefore go from the grid to the levels and then to
    /// main.
    /// </summary>
    void onBackToStageSelect() {
        // Clear back stack
        menuStack.Clear();

        // Back to stage selection
        menuStack.Push(getMainMenuItems());
        menuStack.Push(levelMenuItems);

        _onLevelSelected(GameController.instance.gameData.mLevel);
    }

    /// <summary>
    /// If loadNextStage reports failure, the menu stays open on the same list.
    /// </summary>
    void onNextStage() {
        // Load next stage
        bool loaded = GameController.instance.loadNextStage();

        // Close menu
        if (loaded) {
            onMenuCloseTap();
        }
    }

    /// <summary>
    /// Any argument that isn't a LevelMenuItem is ignored.
    /// </summary>
    void onLevelSelected(object selected) {
        var item = selected as LevelMenuItem;
        if (item != null) {
            _onLevelSelected(item.level);
        }
    }

    /// <summary>
    /// Builds buttons titled 1 to totalStage for the given level, followed by a back button, and
    /// pushes them as a grid without a fade.
    /// </summary>
    void _onLevelSelected(GameLevel.Level selectedLevel) {
        GameLevel level = GameLevelManager.instance.GetGameLevel(selectedLevel);

        // Generate stage menu
        var stageItems = new List<MenuItem>();
        int totalStage = level.getTotalStage();
        for (int i = 1; i <= totalStage; i ++) {
            stageItems.Add(new StageMenuItem("" + i, "onStageSelected", selectedLevel, i));
        }

        // Add back button
        stageItems.Add(new MenuItem("«", "menuBack", MenuItem.MenuItemType.Button));

        // Calculate grid count
        int gridCount = 2;
        // Finds the smallest square grid with at least 2 columns that fits every button. For
        // example, 15 stages plus back makes 16 items and gives 4 columns, while 17 items give 5.
        while (gridCount * gridCount < stageItems.Count) {
            gridCount += 1;
        }

        // Show grid menu
        menuGoto(stageItems, false, gridCount);
    }

    /// <summary>
    /// Loads the chosen stage and closes the menu; any argument that isn't a StageMenuItem does
    /// nothing.
    /// </summary>
    void onStageSelected(object selected) {
        StageMenuItem item = selected as StageMenuItem;
        if (item != null) {
            GameLevel.Level level = item.level;
            int stage = item.stage;

            // Load stage
            GameController.instance.loadStage(level, stage);

            // Close menu
            onMenuCloseTap();
        }
    }

    void onSoundEffectTap() {
        // Toggles between 0 and 1: 1 becomes 0 and 0 becomes 1, and any other stored value also
        // becomes 0.
        int sfxSetting = Settings.getInt(Settings.Key.sfx, 1);
        sfxSetting = sfxSetting == 0 ? 1 : 0;
        Settings.setInt(Settings.Key.sfx, sfxSetting);

        // Only the button that received the touch is refreshed, so its label shows the new value
        // without redrawing the whole list.
        var touched = Touchable.onTouchReceiver;
        if (touched != null) {
            var touchedMenuButton = touched.GetComponent<MenuButton>();
            if (touchedMenuButton != null) {
                touchedMenuButton.refresh();
            }
        }
    }

    void onLanguageTap() {
        menuGoto(languageMenuItems);
    }

    void onLanguageChange(object selected) {
        var item = selected as SettingOptionsMenuItem;
        if (item != null) {
            // Enum.Parse throws for a string that isn't a SystemLanguage member name; both
            // "English" and "Chinese" are member names.
            var lang = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), item.value);
            I18N.instance.setLanguage(lang);

            // Stored as the enum name, which matches the option values, so
            // SettingOptionsMenuItem.isActive highlights the chosen language.
            Settings.setString(Settings.Key.language, lang.ToString());

            menuBack();
        }
    }

    void onQuitYes() {
        GoogleAds.instance.destroyAll();
        Application.Quit();
    }

    void onQuitNo() {
        menuBack();
    }

    /// <summary>
    /// Pushes before drawing, so the top of menuStack is the list being shown.
    /// </summary>
    void menuGoto(List<MenuItem> items, bool fadeIn = true, int gridCount = 0) {
        menuStack.Push(items);
        changeToMenuItems(items, fadeIn, gridCount);
    }

    /// <summary>
    /// Redraws the top list in place, without a fade and in the column layout.
    /// </summary>
    void menuRefresh() {
        changeToMenuItems(menuStack.Peek(), false);
    }

    /// <summary>
    /// With more than one list stacked, it pops and redraws the list below with a fade. At the root
    /// it closes the menu when canClose is true and otherwise does nothing. The redraw passes no
    /// gridCount, so it uses the column layout.
    /// </summary>
    void menuBack() {
        if (menuStack.Count > 1) {
            menuStack.Pop();
            changeToMenuItems(menuStack.Peek());
        } else if (canClose) {
            onMenuCloseTap();
        }
    }

    /// <summary>
    /// A gridCount above 0 selects the grid layout with that many columns; 0 selects the column
    /// layout.
    /// </summary>
    void changeToMenuItems(List<MenuItem> items, bool fadeIn = true, int gridCount = 0) {
        if (gridCount > 0) {
            drawMenuItemsGrid(items, gridCount);
        } else {
            drawMenuItems(items);
        }

        if (fadeIn) {
            menuFadeIn(menuItemContainer);
        }
    }

    /// <summary>
    /// FadeFrom animates from alpha 0 up to the current alpha over 0.2 s. ignoretimescale keeps the
    /// tween running while Time.timeScale is 0.
    /// </summary>
    void menuFadeIn(GameObject target) {
        iTween.FadeFrom(target, iTween.Hash(
            "alpha", 0.0f,
            "time", 0.2f,
            "ignoretimescale", true,
            "easetype", iTween.EaseType.easeInCubic
        ));
    }

    /// <summary>
    /// Expects children named Title and SubTitle that carry TextMesh components. The block pops in
    /// from zero scale with a slight overshoot (easeOutBack).
    /// </summary>
    void menuTopShow(string title = "", string subtitle = "") {
        if (menuTopContainer != null) {
            menuTopContainer.transform.Find("Title").GetComponent<TextMesh>().text = title;
            menuTopContainer.transform.Find("SubTitle").GetComponent<TextMesh>().text = subtitle;

            iTween.ScaleFrom(menuTopContainer, iTween.Hash(
                "x", 0f, "y", 0f,
                "time", 0.3f,
                "ignoretimescale", true,
                "easetype", iTween.EaseType.easeOutBack
            ));
        }
    }

    /// <summary>
    /// Old buttons are destroyed first; Destroy takes effect at the end of the frame, so they
    /// remain children during this call.
    /// </summary>
    void drawMenuItems(List<MenuItem> items) {
        foreach (Transform child in menuItemContainer.transform) {
            Destroy(child.gameObject);
        }

        // New buttons are spawned far from the origin and then placed through their Object2D
        // anchors.
        Vector3 modelPos = new Vector3(-1000, -1000, 0);
        var parentObj2D = menuItemContainer.GetComponent<Object2D>();
        var visibleMenuItems = new List<MenuItem>();
        foreach (var v in items) {
            // Hidden items are filtered out first, so the height is shared only among visible
            // items.
            if (! v.isHidden()) {
                visibleMenuItems.Add(v);
            }
        }
        float separate = 1f / visibleMenuItems.Count;
        int i = 0;
        foreach (MenuItem m in visibleMenuItems) {
            var button = Instantiate(menuButtonPrefab, modelPos, Quaternion.identity) as MenuButton;
            button.transform.parent = menuItemContainer.transform;
            button.setMenuItem(m);

            // measure pos
            var obj2D = button.GetComponent<Object2D>();
            obj2D.horizontalAnchorTarget = parentObj2D;
            obj2D.verticalAnchorTarget = parentObj2D;
            obj2D.widthReferenceTarget = parentObj2D;

            // The offset is the midpoint of this button's equal share of the parent, minus half
            // its height scaled by its width. For example, with 4 visible items separate is 0.25,
            // and the second button (i = 1) centres at (0.25 + 0.5) / 2 = 0.375.
            obj2D.anchorOffsetHeight = (separate * i + separate * (i + 1)) / 2f - (obj2D.height / 2f * obj2D.width);

            ++i;
        }
    }

    /// <summary>
    /// Unlike drawMenuItems, this layout doesn't check isHidden and lays out every item it is
    /// given.
    /// </summary>
    void drawMenuItemsGrid(List<MenuItem> items, int columns) {
        foreach (Transform t in menuItemContainer.transform) {
            Destroy(t.gameObject);
        }

        Vector3 modelPos = new Vector3(-1000, -1000, 0);

        // Get vars
        var parentObj2D = menuItemContainer.GetComponent<Object2D>();
        int i = 0;
        Object2D prevObj2D = null;
        Object2D verticalAnchorTarget = parentObj2D;

        // Run all the menu items
        foreach (MenuItem m in items) {

            // Instantiate
            var button = Instantiate(menuGridButtonPrefab, modelPos, Quaternion.identity) as MenuButton;
            button.transform.parent = menuItemContainer.transform;
            button.setMenuItem(m);
            var curObj2D = button.GetComponent<Object2D>();

            // Horizontal Anchor: First element for each row is Left, others are right.
            curObj2D.horizontalAnchorTarget = (i % columns == 0) ? parentObj2D : prevObj2D ?? parentObj2D;
            // A button that starts a row (i % columns == 0) anchors inside the parent's left edge
            // with the pivot flag cleared. Every other button sits just outside the right side of
            // the previous button.
            curObj2D.horizontalAnchor = (curObj2D.horizontalAnchorTarget == parentObj2D) ? Object2D.HAnchor.LeftInside : Object2D.HAnchor.RightOutside;
            if (curObj2D.horizontalAnchorTarget == parentObj2D) {
                curObj2D.isHorizontalAnchorTargetCenterPivot = false;
            }

            // Vertical Anchor: First element for rows 1+ are Bottom of prevObj2D
            if (i != 0 && i % columns == 0) {
                // From the second row on, the first button of a row anchors below the last button
                // of the previous row, and the rest of that row keeps the same target. For
                // example, with 4 columns, items 4 to 7 all anchor under item 3.
                verticalAnchorTarget = prevObj2D;
            }
            curObj2D.verticalAnchorTarget = verticalAnchorTarget;
            // Only the first row uses the parent's top inside edge.
            curObj2D.verticalAnchor = (verticalAnchorTarget == parentObj2D) ? Object2D.VAnchor.TopInside : Object2D.VAnchor.BottomOutside;
            if (curObj2D.verticalAnchorTarget == parentObj2D) {
                curObj2D.isVerticalAnchorTargetCenterPivot = false;
            }

            // Sizes: height equals width
            curObj2D.widthReferenceTarget = parentObj2D;
            // The width is one column's share of the parent, minus 3 divided by the parent's world
            // x scale. For example, 4 columns with a lossyScale.x of 100 gives 0.25 − 0.03 = 0.22.
            // The height is then set to 100% of this width, which makes each cell square.
            curObj2D.width = 1f / columns - (3f / parentObj2D.transform.lossyScale.x);
            curObj2D.heightType = Object2D.HeightLengthType.ThisWidthPercent;
            curObj2D.heightReferenceType = Object2D.ReferenceType.Width;
            curObj2D.height = 1f;

            prevObj2D = curObj2D;
            i += 1;
        }
    }

    // VO: Value Object
    public class MenuItem {

        public enum MenuItemType: int { Text, Button };

        // Menu items
        public string title;
        public MenuItemType type;
        /// <summary>
        /// Returned by onTap; it is null for text items.
        /// </summary>
        string action;
        public Color color = Color.white;
        /// <summary>
        /// Rich-text colour used to highlight active items in ToString.
        /// </summary>
        public string activeColor = "#FFC660FF";
        public bool active;
        /// <summary>
        /// Checked by isHidden during column drawing; when null, the item is never hidden.
        /// </summary>
        public Func<bool> hiddenCondition;

        // param(s)
        Hashtable parameters;
        public int size;

        /// <summary>
        /// A null parameters table is replaced by an empty Hashtable, so the param accessors never
        /// meet null.
        /// </summary>
        public MenuItem(string title, string action, MenuItemType type, bool active = false, Hashtable parameters = null) {
            this.title = title;
            this.action = action;
            this.type = type;
            this.active = active;
            if (parameters != null) {
                this.parameters = parameters;
            } else {
                this.parameters = new Hashtable();
            }
        }

        public void setParam(string key, object value) {
            // Hashtable.Add throws if the key is already present.
            parameters.Add(key,  value);
        }

        // Get param value from parameter holder. returns default if param value with key doesn't exists.
        public object getParam(string key, object defaultValue) {
            if (parameters.ContainsKey(key)) {
                return parameters[key];
            }
            return defaultValue;
        }

        public int getParamInt(string key, int defaultValue = 0) {
            if (parameters.ContainsKey(key)) {
                // This unboxing cast throws InvalidCastException if the stored value isn't a boxed
                // int.
                return (int)parameters[key];
            }
            return defaultValue;
        }

        public virtual bool isActive() {
            return active;
        }

        public bool isHidden() {
            if (hiddenCondition != null) {
                return hiddenCondition();
            }
            return false;
        }

        /// <summary>
        /// Returns the action string unchanged; locked level and stage items override this to
        /// return an empty string.
        /// </summary>
        public virtual string onTap() {
            return action;
        }

        public override string ToString() {
            // The localized title is wrapped in activeColor rich text when isActive returns true.
            return isActive() ? "<color=" + activeColor + ">" + I18N.get(title) + "</color>" : I18N.get(title);
        }
    }

    public class SettingMenuItem : MenuItem {
        Settings.Key key;
        string defaultValue;

        public SettingMenuItem(string title, string action, Settings.Key key, string defaultValue) : base(title, action, MenuItem.MenuItemType.Button) {
            this.key = key;
            this.defaultValue = defaultValue;
        }

        public override string ToString() {
            // Shows "title: value", where the value is localized from the title plus the stored
            // setting. For example, menu.settings.sfx with setting 1 looks up menu.settings.sfx.1.
            return I18N.get(title) + ": <color=" + activeColor + ">" + I18N.get(title + "." + Settings.getString(key, defaultValue)) + "</color>";
        }
    }

    public class SettingOptionsMenuItem : MenuItem {
        Settings.Key key;
        public string value;

        public SettingOptionsMenuItem(string title, string action, Settings.Key key, string value) : base(title, action, MenuItem.MenuItemType.Button) {
            this.key = key;
            this.value = value;
        }

        public override string ToString () {
            return isActive() ? "<color=" + activeColor + ">" + I18N.get(title) + "</color>" : I18N.get(title);
        }

        public override bool isActive () {
            // Active when the stored setting equals this option's value; an unset setting reads as
            // "" and matches neither option shown.
            return Settings.getString(key, "") == value;
        }
    }

    public class LevelMenuItem : MenuItem {
        public GameLevel.Level level;

        public LevelMenuItem(string title, string action, GameLevel.Level level) : base(title, action, MenuItem.MenuItemType.Button) {
            this.level = level;
        }

        public override string ToString () {
            // The current level is highlighted and followed by a finished/total count such as "
            // (3/10)". An unlocked level shows the count without a highlight, and a locked level
            // is grey with no count.
            int totalStage = GameLevelManager.instance.GetGameLevel(level).getTotalStage();
            int finishedCount = GameSave.instance().getLevelFinishedCount(level);
            string s = I18N.get(title);
            string c = " ("  + finishedCount + "/" + totalStage + ")";
            if (isActive()) {
                return "<color=" + activeColor + ">" + s + "</color>" + c;
            } else if (isUnlocked()) {
                return s + c;
            }
            return "<color=grey>" + s + "</color>";
        }

        public override string onTap() {
            // Locked levels return an empty action.
            return isUnlocked() ? base.onTap() : "";
        }

        public override bool isActive() {
            return GameController.instance.gameData.mLevel == level;
        }

        public bool isUnlocked() {
            return GameSave.instance().isLevelUnlocked(level);
        }
    }

    public class StageMenuItem : MenuItem {

        public GameLevel.Level level;
        public int stage;

        public StageMenuItem(string title, string action, GameLevel.Level level, int stage) : base (title, action, MenuItem.MenuItemType.Button) {
            this.level = level;
            this.stage = stage;
        }

        public bool isUnlocked() {
            return GameSave.instance().isStageUnlocked(level, stage);
        }

        public override bool isActive() {
            // Here "active" means the stage is finished.
            return GameSave.instance().isStageFinished(level, stage);
        }

        public override string ToString () {
            // Finished and unlocked stages both show the plain number; only locked stages turn
            // grey.
            return isActive() ? title : isUnlocked() ? title : "<color=grey>" + title + "</color>";
        }

        public override string onTap() {
            return isUnlocked() ? base.onTap() : "";
        }
    }
}

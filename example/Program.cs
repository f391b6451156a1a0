// The start: does the engine's part and no more. It builds the loader scene and InGameScene the way the
// game's scene files would hold them, from the real classes of src/, runs frames on the stand-in engine,
// feeds the commands typed on standard input and prints the text screen.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;

// Marks a quad whose mesh is pivoted at its top-left corner (tiles, question tiles, tile paths), for the screen print.
public class TopLeftQuad : MonoBehaviour { }

public static class Program {
	/// <summary>
	/// BuildGameScene sets this to the "Content" object under the main camera, the parent of every
	/// laid-out part of the game scene.
	/// </summary>
	static GameObject contentRoot;

	public static int Main(string[] args) {
		Console.OutputEncoding = Encoding.UTF8;
		// The first argument names the prefs file, and "player.prefs" is used when none is given.
		PlayerPrefs.Open(args.Length > 0 ? args[0] : "player.prefs");
		// Both scenes are registered by name with their builder delegates before the first
		// LoadScene, so a later load of either name can find its builder.
		Player.RegisterScene("Loader", () => new GameObject("GotoGame").AddComponent<GotoGame>());
		Player.RegisterScene("InGameScene", BuildGameScene);
		Player.LoadScene("Loader");

		string line;
		// The loop stops on quit or at the end of input. Each command is echoed with "> " before
		// it runs, and its exception is printed with "! " so that one bad command does not end the
		// session.
		while (!Player.HasQuit && (line = Console.ReadLine()) != null) {
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try {
				Run(line);
			} catch (Exception e) {
				Console.WriteLine("! " + e.Message);
			}
		}
		// End of input quits as the app does.
		if (!Player.HasQuit) {
			Application.Quit();
			Player.Frame();
		}
		return 0;
	}

	static void Run(string line) {
		// The split is at the first space only, so the argument keeps its inner spaces: "tap 10
		// 20" gives the command "tap" and the argument "10 20".
		string[] words = line.Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0]) {
		// The argument is seconds in invariant culture, e.g. "wait 0.5", handed to Player.Run.
		case "wait": Player.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
		// Began and Ended go at the same point, each in its own frame, because Touch runs a frame
		// after every event.
		case "tap": Touch(TouchPhase.Began, arg); Touch(TouchPhase.Ended, arg); break;
		case "down": Touch(TouchPhase.Began, arg); break;
		case "move": Touch(TouchPhase.Moved, arg); break;
		case "up": Touch(TouchPhase.Ended, arg); break;
		// The argument must be a KeyCode member name, matched with case, e.g. "key Escape".
		case "key": Input.SimulateKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), arg)); Player.Frame(); break;
		// This calls the Button's onClick directly, with no touch, so no collider is needed; the
		// object must carry a Button.
		case "click": Find(arg).GetComponent<Button>().onClick.Invoke(); Player.Frame(); break;
		// OnApplicationPause(true) is broadcast to every object, as the app gets when it goes to
		// the background; "resume" sends false.
		case "pause": Player.SendToAll("OnApplicationPause", true); Player.Frame(); break;
		case "resume": Player.SendToAll("OnApplicationPause", false); Player.Frame(); break;
		case "resize":
			string[] size = arg.Split(' ');
			// The argument is "W H" in pixels, e.g. "resize 1080 1920", and the true is the
			// full-screen flag.
			Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
			Player.Frame();
			break;
		case "closead": BannerView.SimulateAdClosed(); Player.Frame(); break;
		// Each root tree is printed in depth-first order; inactive objects and everything below
		// them are left out.
		case "screen": foreach (GameObject go in Player.RootObjects) Print(go, 0); break;
		default: throw new ArgumentException("unknown command: " + words[0]);
		}
	}

	/// <summary>
	/// The previous touch position, so each simulated touch carries a delta. It starts at zero, so
	/// the first touch's delta equals its position.
	/// </summary>
	static Vector2 lastTouch;

	// P is "X Y" in screen pixels from the top left, or a hierarchy path meaning the centre of its collider.
	static void Touch(TouchPhase phase, string p) {
		// Text that is not two invariant-culture numbers falls through to a path lookup, so a bad
		// coordinate pair ends up as a "not found" error.
		Vector2 pos;
		string[] xy = p.Split(' ');
		float x, y;
		if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
			// The y value is flipped from the top-left origin to the bottom-left one: with a
			// screen 1920 high, "100 200" becomes (100, 1720).
			pos = new Vector2(x, Screen.height - y);
		} else {
			BoxCollider box = Find(p).GetComponent<BoxCollider>();
			if (box == null) throw new ArgumentException("no collider at " + p);
			Transform t = box.transform;
			Vector3 s = t.lossyScale;
			// The collider centre is scaled by lossyScale without rotation and then projected by
			// the main camera. For a tile scaled 120 with centre (0.5, -0.5), the point is 60
			// right of and 60 below its pivot.
			pos = Camera.main.WorldToScreenPoint(t.position + new Vector3(box.center.x * s.x, box.center.y * s.y, 0));
		}
		Input.SimulateTouch(phase, pos, pos - lastTouch);
		lastTouch = pos;
		Player.Frame();
	}

	// Names split by "/"; a number picks the n-th child (from 0).
	static GameObject Find(string path) {
		Transform cur = null;
		foreach (string part in path.Split('/')) {
			Transform next = null;
			int index;
			// A number is an index only after the first part; as the first part it is matched as a
			// root name. An index past the last child gives null, which is reported below.
			if (cur != null && int.TryParse(part, out index)) {
				next = index < cur.childCount ? cur.GetChild(index) : null;
			} else if (cur == null) {
				foreach (GameObject go in Player.RootObjects)
					if (go.name == part && (next == null || go.activeSelf)) next = go.transform;
			} else {
				foreach (Transform child in cur)
					if (child.name == part && (next == null || child.gameObject.activeSelf)) next = child;
			}
			if (next == null) throw new ArgumentException("not found: " + path);
			cur = next;
		}
		return cur.gameObject;
	}

	static void Print(GameObject go, int depth) {
		if (!go.activeSelf) return;
		StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
		BoxCollider box = go.GetComponent<BoxCollider>();
		Renderer r = go.renderer;
		Transform t = go.transform;
		// A rectangle is printed for a collider, or for a renderer that is neither a LineRenderer
		// nor a text mesh, because text scale does not give an area.
		if (box != null || (r != null && !(r is LineRenderer) && go.GetComponent<TextMesh>() == null)) {
			Vector3 s = t.lossyScale;
			// The object's scale is taken as its size. The box centre is the collider centre
			// scaled, or the pivot when there is no collider.
			Vector3 c = box != null ? new Vector3(box.center.x * s.x, box.center.y * s.y, 0) : Vector3.zero;
			// A top-left-pivoted quad without a collider has its centre half a scale right of and
			// below its pivot. With scale (100, 50) at the origin, c is (50, -25), and the corners
			// below become (0, 0) and (100, -50).
			if (box == null && go.GetComponent<TopLeftQuad>() != null) c = new Vector3(s.x / 2, -s.y / 2, 0);
			Vector3 a = ToScreen(t.position + c - new Vector3(s.x / 2, -s.y / 2, 0));
			Vector3 b = ToScreen(t.position + c + new Vector3(s.x / 2, -s.y / 2, 0));
			// Min and Abs make the result independent of which corner projects higher, so the
			// output is always left, top, width and height in top-left pixels.
			sb.AppendFormat(CultureInfo.InvariantCulture, " [{0:0},{1:0} {2:0}x{3:0}]", Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Abs(b.x - a.x), Math.Abs(b.y - a.y));
		}
		TextMesh tm = go.GetComponent<TextMesh>();
		Text text = go.GetComponent<Text>();
		// Newlines in a text mesh are escaped so that each object stays on one output line; UI
		// Text is printed raw.
		if (tm != null) sb.Append(" \"").Append(tm.text.Replace("\n", "\\n")).Append('"');
		if (text != null) sb.Append(" \"").Append(text.text).Append('"');
		if (r != null && r.sharedMaterial != null) {
			Color32 col = r.sharedMaterial.color;
			// The material colour is converted to Color32 and printed as RRGGBBAA hex.
			sb.AppendFormat(" #{0:X2}{1:X2}{2:X2}{3:X2}", col.r, col.g, col.b, col.a);
		}
		Console.WriteLine(sb);
		foreach (Transform child in t) Print(child.gameObject, depth + 1);
	}

	static Vector3 ToScreen(Vector3 world) {
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		// The y value is flipped so that printed coordinates share the top-left origin that Touch
		// accepts.
		return new Vector3(p.x, Screen.height - p.y, 0);
	}

	// ---- InGameScene, as its scene file would hold it ----

	static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0, float w = 1, float h = 1) {
		GameObject go = new GameObject(name);
		// The parent is set before the local position and scale, so x, y, z, w and h are relative
		// to the parent; w and h become the scale, and z scale stays 1.
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		go.transform.localScale = new Vector3(w, h, 1);
		return go;
	}

	static Material Mat(Color c) {
		// Each call creates its own material, so changing one object's colour never changes
		// another's.
		return new Material(Shader.Find("Unlit/Transparent")) { color = c };
	}

	static T Draw<T>(GameObject go, Color c, bool topLeftQuad = false) where T : Renderer {
		T r = go.AddComponent<T>();
		r.sharedMaterial = Mat(c);
		// The marker only changes how Print places the rectangle.
		if (topLeftQuad) go.AddComponent<TopLeftQuad>();
		return r;
	}

	static TextMesh Label(string name, Transform parent, float x = 0, float y = 0, int fontSize = 60) {
		GameObject go = Make(name, parent, x, y);
		// The text mesh gets a white material, and Print shows its text rather than a rectangle.
		go.AddComponent<MeshRenderer>().sharedMaterial = Mat(Color.white);
		TextMesh tm = go.AddComponent<TextMesh>();
		tm.fontSize = fontSize;
		return tm;
	}

	static Texture Tex(string name) {
		return new Texture() { name = name };
	}

	static Object2D Layout(GameObject go, Object2D hTarget, Object2D.HAnchor h, Object2D vTarget, Object2D.VAnchor v) {
		Object2D o = go.AddComponent<Object2D>();
		o.horizontalAnchorTarget = hTarget;
		o.horizontalAnchor = h;
		o.verticalAnchorTarget = vTarget;
		o.verticalAnchor = v;
		return o;
	}

	static Object2D Size(Object2D o, Object2D.WidthLengthType wt, float w, Object2D.HeightLengthType ht, float h, Object2D reference = null) {
		o.widthType = wt;
		o.width = w;
		o.heightType = ht;
		o.height = h;
		// One reference target serves for both width and height; with none given, both stay null.
		o.widthReferenceTarget = reference;
		o.heightReferenceTarget = reference;
		return o;
	}

	static Touchable MakeTouchable(GameObject go, GameObject target, string message, float centerX = 0, float centerY = 0) {
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = new Vector3(centerX, centerY, 0);
		// A unit collider is scaled with the object, so it covers the drawn quad; centerX and
		// centerY shift it, as (0.5, -0.5) does for a quad pivoted at its top-left.
		box.size = new Vector3(1, 1, 0);
		Touchable t = go.AddComponent<Touchable>();
		t.target = target;
		t.onTapOverride = message;
		return t;
	}

	static Text UIText(string name, Transform parent) {
		return Make(name, parent).AddComponent<Text>();
	}

	static GameObject Prefab(GameObject go) {
		// The object is registered with Player.MakePrefab and returned unchanged, so construction
		// can chain on it.
		Player.MakePrefab(go);
		return go;
	}

	static void BuildGameScene() {
		const Object2D.WidthLengthType WPercent = Object2D.WidthLengthType.TargetPercentage;
		const Object2D.HeightLengthType HPercent = Object2D.HeightLengthType.TargetPercentage;
		const Object2D.HeightLengthType HOfWidth = Object2D.HeightLengthType.ThisWidthPercent;

		// Pixel camera with the layout content below it.
		GameObject cameraGO = new GameObject("Main Camera") { tag = "MainCamera" };
		cameraGO.AddComponent<Camera>();
		contentRoot = Make("Content", cameraGO.transform);
		cameraGO.AddComponent<Camera2D>();
		cameraGO.AddComponent<Root2D>();
		Transform content = contentRoot.transform;

		// Managers whose Start the game controller's Start reads come first.
		GameObject banner = Make("AdsBanner", content);
		Draw<MeshRenderer>(banner, new Color(0.2f, 0.2f, 0.2f));
		Object2D bannerLayout = Size(Layout(banner, null, Object2D.HAnchor.LeftInside, null, Object2D.VAnchor.TopInside),
			WPercent, 1, Object2D.HeightLengthType.DP, 50);
		AdsBannerManager ads = banner.AddComponent<AdsBannerManager>();
		new GameObject("GoogleAds").AddComponent<GoogleAds>();

		GameObject menuControllerGO = new GameObject("MenuController");

		// Header: level, timer and the menu button.
		GameObject header = Make("Header", content);
		// Its height is in design pixels, scaled by Root2D's screen-to-design ratio.
		Object2D headerLayout = Size(Layout(header, null, Object2D.HAnchor.LeftInside, bannerLayout, Object2D.VAnchor.BottomOutside),
			WPercent, 1, Object2D.HeightLengthType.RelativePixel, 168);
		GameObject levelBackground1 = Make("LevelBackground1", header.transform);
		Draw<MeshRenderer>(levelBackground1, Color.white);
		Size(Layout(levelBackground1, headerLayout, Object2D.HAnchor.LeftInside, headerLayout, Object2D.VAnchor.TopInside),
			WPercent, 0.55f, HPercent, 1, headerLayout);
		GameObject levelBackground2 = Make("LevelBackground2", header.transform);
		Draw<MeshRenderer>(levelBackground2, Color.white);
		Size(Layout(levelBackground2, headerLayout, Object2D.HAnchor.RightInside, headerLayout, Object2D.VAnchor.TopInside),
			WPercent, 0.3f, HPercent, 1, headerLayout);
		GameObject levelDisplay = Make("LevelDisplay", header.transform);
		Layout(levelDisplay, headerLayout, Object2D.HAnchor.LeftInside, headerLayout, Object2D.VAnchor.Middle).anchorOffsetWidth = 0.05f;
		Label("TextLevel", levelDisplay.transform);
		GameObject timer = Make("Timer", header.transform);
		Layout(timer, headerLayout, Object2D.HAnchor.RightInside, headerLayout, Object2D.VAnchor.Middle).anchorOffsetWidth = 0.1f;
		Label("TimerDisplay", timer.transform);
		timer.AddComponent<GameTimer>();
		GameObject menuButton = Make("MenuButton", header.transform);
		Draw<MeshRenderer>(menuButton, Color.white);
		Size(Layout(menuButton, headerLayout, Object2D.HAnchor.Middle, headerLayout, Object2D.VAnchor.Middle),
			Object2D.WidthLengthType.DP, 48, HOfWidth, 1);
		MakeTouchable(menuButton, menuControllerGO, "onMenuShowTap");

		// Board, tile paths, question row.
		GameObject board = Make("Board", content);
		Object2D boardLayout = Size(Layout(board, null, Object2D.HAnchor.Middle, headerLayout, Object2D.VAnchor.BottomOutside),
			WPercent, 0.94f, HOfWidth, 1);
		boardLayout.isThisCenterPivot = false;
		// The board sits 8 dp below the header's bottom edge.
		boardLayout.anchorOffsetHeightType = Object2D.LengthType.DP;
		boardLayout.anchorOffsetHeight = 8;
		GameObject paths = Make("Paths", content);
		GameObject lines = Make("Lines", content);
		GameObject question = Make("Question", content);
		Object2D questionLayout = Size(Layout(question, null, Object2D.HAnchor.Middle, boardLayout, Object2D.VAnchor.BottomOutside),
			WPercent, 0.94f, HOfWidth, 0.2f);
		questionLayout.isThisCenterPivot = false;
		questionLayout.isVerticalAnchorTargetCenterPivot = false;
		// These three layouts hang in a chain from the banner, so the banner manager is given
		// every layout that must be laid out again when the banner changes.
		ads.requireReflow = new Object2D[] { headerLayout, boardLayout, questionLayout };

		// Prefabs: a tile, a question tile and a tile path are quads pivoted at their top-left corner.
		GameObject tile = Prefab(new GameObject("Tile"));
		Draw<MeshRenderer>(tile, Color.white);
		// The tile is not marked as a top-left quad. Its collider centre at (0.5, -0.5) places
		// both touches and Print's rectangle over its top-left-pivoted quad.
		MakeTouchable(tile, null, null, 0.5f, -0.5f);
		tile.AddComponent<Tile>();
		GameObject questionTile = Prefab(new GameObject("QuestionTile"));
		Draw<MeshRenderer>(questionTile, Color.white, true);
		Draw<MeshRenderer>(Make("AnswerDisplay", questionTile.transform), Color.white, true);
		Draw<MeshRenderer>(Make("WrongDisplay", questionTile.transform), Color.white, true);
		QuestionTile qt = questionTile.AddComponent<QuestionTile>();
		qt.normalTexture = Tex("question-normal");
		qt.correctTexture = Tex("question-correct");
		qt.wrongTexture = Tex("question-wrong");
		GameObject tilePath = Prefab(new GameObject("TilePath"));
		Draw<MeshRenderer>(tilePath, Color.white, true);
		TilePath tp = tilePath.AddComponent<TilePath>();
		tp.tileTexture = new TilePath.TileTexture() {
			rightTexture = Tex("path-right"), downTexture = Tex("path-down"),
			downRightTexture = Tex("path-downright"), originTexture = Tex("path-origin")
		};

		GameObject listButton = Prefab(new GameObject("MenuListButton"));
		Draw<MeshRenderer>(listButton, new Color(0.3f, 0.3f, 0.35f));
		MakeTouchable(listButton, null, null);
		Object2D listLayout = Size(Layout(listButton, null, Object2D.HAnchor.Middle, null, Object2D.VAnchor.TopInside),
			WPercent, 1, HOfWidth, 0.14f);
		listLayout.isHorizontalAnchorTargetCenterPivot = false;
		listLayout.isVerticalAnchorTargetCenterPivot = false;
		// The list button and the grid button both set extraRunPasses to 2.
		listLayout.extraRunPasses = 2;
		Label("DisplayText", listButton.transform);
		MenuButton listMenuButton = listButton.AddComponent<MenuButton>();

		GameObject gridButton = Prefab(new GameObject("MenuGridButton"));
		Draw<MeshRenderer>(gridButton, Color.white);
		MakeTouchable(gridButton, null, null);
		Object2D gridLayout = Size(gridButton.AddComponent<Object2D>(), WPercent, 0.3f, HOfWidth, 1);
		gridLayout.extraRunPasses = 2;
		gridLayout.scaleWithChild = true;
		Label("DisplayText", gridButton.transform);
		Draw<MeshRenderer>(Make("LockIcon", gridButton.transform, 0, 0, 0, 0.4f, 0.4f), Color.white);
		Draw<MeshRenderer>(Make("FinishedIcon", gridButton.transform, 0.3f, -0.3f, 0, 0.3f, 0.3f), Color.white);
		StageMenuButton stageMenuButton = gridButton.AddComponent<StageMenuButton>();
		stageMenuButton.lockTexture = Tex("lock");
		stageMenuButton.tickTexture = Tex("tick");

		UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
		ui.tilePrefab = tile.GetComponent<Tile>();
		ui.questionTilePrefab = qt;
		ui.tilePathPrefab = tp;
		ui.tileContainer = board;
		ui.pathContainer = paths;
		ui.questionContainer = question;
		ui.lineContainer = lines;
		ui.menuObjects = new GameObject[] { banner, header };
		ui.levelDisplay = levelDisplay;
		ui.levelBackground1 = levelBackground1;
		ui.levelBackground2 = levelBackground2;
		ui.menuButtonPrefab = stageMenuButton;

		// Menu, in front of the board: its camera object holds it and is shown only while a menu is open.
		GameObject menuCamera = Make("Menu Camera", content);
		menuCamera.AddComponent<Camera>();
		// The centre at (540, -960) with scale 1080 by 1920 makes the half-transparent close area
		// span x 0 to 1080 and y 0 to -1920 in its parent's units.
		GameObject closeArea = Make("CloseArea", menuCamera.transform, 540, -960, 50, 1080, 1920);
		Draw<MeshRenderer>(closeArea, new Color(0, 0, 0, 0.5f));
		MakeTouchable(closeArea, menuControllerGO, "onMenuCloseTap");
		GameObject menuContainer = Make("MenuContainer", menuCamera.transform, 0, 0, 10);
		Draw<MeshRenderer>(menuContainer, new Color(0.15f, 0.15f, 0.2f));
		Object2D menuLayout = Size(Layout(menuContainer, null, Object2D.HAnchor.Middle, null, Object2D.VAnchor.Middle),
			WPercent, 0.86f, HOfWidth, 1.3f);
		GameObject menuTop = Make("MenuTop", menuContainer.transform);
		Object2D topLayout = Size(Layout(menuTop, menuLayout, Object2D.HAnchor.LeftInside, menuLayout, Object2D.VAnchor.TopInside),
			WPercent, 1, HOfWidth, 0.3f, menuLayout);
		Label("Title", menuTop.transform, 0, 0.2f, 90);
		Label("SubTitle", menuTop.transform, 0, -0.2f, 60);
		GameObject menuItems = Make("MenuItems", menuContainer.transform);
		Object2D itemsLayout = Size(Layout(menuItems, menuLayout, Object2D.HAnchor.Middle, topLayout, Object2D.VAnchor.BottomOutside),
			WPercent, 0.9f, HOfWidth, 1.05f, menuLayout);
		itemsLayout.isThisCenterPivot = false;
		GameObject closeButton = Make("CloseButton", menuContainer.transform);
		Draw<MeshRenderer>(closeButton, Color.white);
		Size(Layout(closeButton, menuLayout, Object2D.HAnchor.RightInside, menuLayout, Object2D.VAnchor.TopInside),
			Object2D.WidthLengthType.DP, 40, HOfWidth, 1);
		MakeTouchable(closeButton, menuControllerGO, "onMenuCloseTap");
		// The menu camera is hidden once everything under it is built, so Print skips the whole
		// menu until MenuController activates it.
		menuCamera.SetActive(false);

		MenuController menu = menuControllerGO.AddComponent<MenuController>();
		menu.menuCamera = menuCamera.GetComponent<Camera>();
		menu.menuContainer = menuContainer;
		menu.menuItemContainer = menuItems;
		menu.menuTopContainer = menuTop;
		menu.closeButton = closeButton;
		menu.closeArea = closeArea;
		menu.menuButtonPrefab = listMenuButton;
		menu.menuGridButtonPrefab = stageMenuButton;

		// Sound: blank clips, named.
		GameObject sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		SoundManager sm = sound.AddComponent<SoundManager>();
		sm.pitchWrong = new AudioClip() { name = "wrong" };
		sm.pitch = new AudioClip[5];
		// The clips are named pitch1 to pitch5 to match their array index plus one.
		for (int i = 0; i < 5; i++) sm.pitch[i] = new AudioClip() { name = "pitch" + (i + 1) };

		new GameObject("MaterialTween").AddComponent<MaterialTween>();

		// UI canvas: overlay, message panel, tutorial pages.
		GameObject canvas = new GameObject("Canvas");
		canvas.AddComponent<Canvas>();
		Make("Overlay", canvas.transform).SetActive(false);
		GameObject panel = Prefab(new GameObject("MessagePanel"));
		UIText("Text", panel.transform);
		GameObject panelButton = Make("Button", panel.transform);
		panelButton.AddComponent<Button>();
		UIText("Text", panelButton.transform);
		MessagePanelManager messages = new GameObject("MessagePanelManager").AddComponent<MessagePanelManager>();
		messages.panelPrefab = panel;
		messages.canvas = canvas.GetComponent<Canvas>();

		GameObject tutorial = Make("Tutorial", canvas.transform);
		Make("Hint1", tutorial.transform);
		TutorialManager tutorialManager = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		// The page count comes from the manager's mMaxBubble, and only the first page starts
		// active.
		GameObject[] pages = new GameObject[tutorialManager.mMaxBubble];
		for (int i = 0; i < pages.Length; i++) {
			pages[i] = Make("Page" + (i + 1), tutorial.transform);
			Transform pagePanel = Make("Panel", pages[i].transform).transform;
			UIText("Text", pagePanel);
			GameObject pageButton = Make("Button", pagePanel);
			UIText("Text", pageButton.transform);
			pages[i].SetActive(i == 0);
		}
		// The buttons are wired in a second loop, so every page already exists when a listener
		// refers to the next one. Page and next are declared inside the loop, so each closure
		// keeps its own pair; the last page's button closes the tutorial instead.
		for (int i = 0; i < pages.Length; i++) {
			GameObject page = pages[i], next = i + 1 < pages.Length ? pages[i + 1] : null;
			// The path is reachable by the click command as "Canvas/Tutorial/Page1/Panel/Button".
			Button button = page.transform.Find("Panel/Button").gameObject.AddComponent<Button>();
			button.onClick.AddListener(() => {
				page.SetActive(false);
				if (next != null) next.SetActive(true);
				else tutorialManager.onTutorialClosed();
			});
		}
		// The tutorial root is hidden, while each page keeps its own active state for when the
		// root is shown.
		tutorial.SetActive(false);
		tutorialManager.mTutorialGO = tutorial;

		// The game controller is added last, after every manager and reference above it exists.
		new GameObject("GameController").AddComponent<GameController>();
	}
}

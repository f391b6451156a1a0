/// <summary>
/// Static events for the app. Subscribers stay attached until they remove themselves, so handlers
/// on destroyed objects still get called.
/// </summary>
public class Signal
{

	// setting changed signal
	public delegate void SettingChangedHandler(Settings.Key key);

	private static SettingChangedHandler _settingChanged;

	public static event SettingChangedHandler onSettingChanged
	{
		add
		{
			_settingChanged += value;
		}
		remove
		{
			_settingChanged -= value;
		}
	}

	// emitter trigger
	public static void SettingChanged(Settings.Key key)
	{
		// A null handler means nobody is listening; raising the event then does nothing.
		if (_settingChanged != null)
		{
			_settingChanged(key);
		}
	}

	// menu open signal
	public delegate void MenuOpenedHandler();

	private static MenuOpenedHandler _menuOpened;

	public static event MenuOpenedHandler onMenuOpened
	{
		add
		{
			_menuOpened += value;
		}
		remove
		{
			_menuOpened -= value;
		}
	}

	// emitter trigger
	public static void MenuOpened()
	{
		if (_menuOpened != null)
		{
			_menuOpened();
		}
	}

	// menu closed signal
	public delegate void MenuClosedHandler();

	private static MenuClosedHandler _menuClosed;

	public static event MenuClosedHandler onMenuClosed
	{
		add
		{
			_menuClosed += value;
		}
		remove
		{
			_menuClosed -= value;
		}
	}

	// emitter trigger
	public static void MenuClosed()
	{
		if (_menuClosed != null)
		{
			_menuClosed();
		}
	}

	// game started signal
	public delegate void GameStartedHandler();

	private static GameStartedHandler _gameStarted;

	public static event GameStartedHandler onGameStarted
	{
		add
		{
			_gameStarted += value;
		}
		remove
		{
			_gameStarted -= value;
		}
	}

	// emitter trigger
	public static void GameStarted()
	{
		if (_gameStarted != null)
		{
			_gameStarted();
		}
	}


	// game ended signal
	public delegate void GameEndedHandler();

	/// <summary>
	/// TutorialManager subscribes here in Start and removes itself in its own handler or when destroyed.
	/// </summary>
	private static GameEndedHandler _gameEnded;

	public static event GameEndedHandler onGameEnded
	{
		add
		{
			_gameEnded += value;
		}
		remove
		{
			_gameEnded -= value;
		}
	}

	// emitter trigger
	public static void GameEnded()
	{
		if (_gameEnded != null)
		{
			_gameEnded();
		}
	}


}

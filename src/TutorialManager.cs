/*
 * Runs the in-game tutorial overlay. Start fills its bubble pages with localised text, and
 * showTutorial pauses touch input and the game timer while the overlay is open. onTutorialClosed
 * resumes both, records completion in player prefs and may show a first-stage hint. A game-end
 * signal hides the overlay and the hint.
 */
using UnityEngine;
using UnityEngine.Events;
using App;
using UnityEngine.UI;
using Midelia;

public class TutorialManager : Manager<TutorialManager>
{

    public GameObject mTutorialGO;

    /// <summary>
    /// Start expects children Page1 through Page&lt;mMaxBubble&gt; under the tutorial object, each
    /// with Panel/Text and Panel/Button/Text. If one is missing, Find returns null and the next
    /// lookup throws.
    /// </summary>
    public int mMaxBubble = 2;

    private bool mIsShowTutorial;
    private bool mFisrtStageHintEnable;
    private GameObject mHintGO;

    private string mTutorialKey = "tutorial_finished";

    protected TutorialManager()
    {
    }

    public bool mFirstStageHintEnable
    {
        get { return mFisrtStageHintEnable; }
    }
    public bool mIsTutorialShow
    {
        get {return mIsShowTutorial;}
    }

	void Awake ()
    {
	}
	
	void Start () {
		if (mTutorialGO != null)
        {
            // Transform.Find returns null when there is no child named Hint1, and reading
            // gameObject from that null throws.
            mHintGO = mTutorialGO.transform.Find("Hint1").gameObject;

            // Subscribed only when the tutorial object is set; gameEndHandler and OnDestroy
            // unsubscribe it, so this fires for one game end per Start.
            Signal.onGameEnded += gameEndHandler;

            for (int i = 1; i <= mMaxBubble; i++)
            {
                Transform panel = mTutorialGO.transform.Find("Page" + i).Find("Panel");
                panel.Find("Text").GetComponent<Text>().text = I18N.get("tutorial.bubble" + i);

                // Every page but the last gets the next label on its button, and the last page
                // gets the close label.
                if (i != mMaxBubble)
                {
                    panel.Find("Button").Find("Text").GetComponent<Text>().text = I18N.get("tutorial.next");
                }
                else
                {
                    panel.Find("Button").Find("Text").GetComponent<Text>().text = I18N.get("tutorial.close");
                }

            }
        }
	}

    void OnDestroy()
    {
        Signal.onGameEnded -= gameEndHandler;

        base.OnDestroy();
    }

    public bool isFinishedTutorial()
    {
        // A missing key reads as 0, so a player with no record counts as not finished.
        return SPlayerPrefs.GetInt(mTutorialKey, 0) == 1;
    }

    public void setFinishedTutorial()
    {
        SPlayerPrefs.SetInt(mTutorialKey, 1);
    }

    public void showTutorial()
    {
        if (mTutorialGO != null)
        {
            mTutorialGO.SetActive(true);
            mHintGO.SetActive(false);
            mIsShowTutorial = true;

            // stop the game.
            App.Manager<TouchController>.instance.disable();
            GameTimer.instance.stopTimer();
        }
        else
        {
            Debug.LogWarning("Tutorial GameObject not set");
        }

    }

    public void onTutorialClosed()
    {
        mIsShowTutorial = false;

        App.Manager<TouchController>.instance.enable();
        GameTimer.instance.startTimer();

        setFinishedTutorial();

        showFirstStageHint();

    }

    public void showFirstStageHint()
    {
        if (mHintGO != null)
        {
            GameController gameController = GameController.instance;
            // The hint shows only on Tutorial stage 1; on any other stage the call leaves it
            // hidden.
            if (gameController.gameData.mLevel == GameLevel.Level.Tutorial && gameController.gameData.mStageNo == 1)
            {
				mHintGO.SetActive(true);
                mFisrtStageHintEnable = true;
			}

		}
        else
        {
            Debug.LogWarning("mHintGO GameObject not found");
        }
    }

    public void gameEndHandler()
    {
        if (mHintGO != null)
        {
			mHintGO.SetActive(false);
		}
        
        mFisrtStageHintEnable = false;

        if (mTutorialGO != null)
        {
			mTutorialGO.SetActive(false);
            
		}

        // Removing a handler that is not subscribed does nothing for C# delegates, so the later
        // removal in OnDestroy is harmless.
        Signal.onGameEnded -= gameEndHandler;
	}
}

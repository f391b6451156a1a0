using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using State = GameLevel.Level;
using Midelia;
using Midelia.Collections;
using App;

/// <summary>
/// Snapshot of the game in progress: level, stage, selected cells and elapsed time, saved as JSON
/// under "currentGame".
/// </summary>
public class GameData
{

	// level and stage
	public State mLevel = State.Unknown;
    public int mStageNo;

    public GameStage mGameStage;

    public List<Node> mSelectedNodes = new List<Node>();

    public bool mIsFinished = false;

    public bool mFreshGame = true;

    public float mTime = 0f;

    public bool autoLinkGMS = false;

	// json save data version (reserve use)
	private int saveDataVersion = 1;

    /// <summary>
    /// Private so instances come only from loadLastGame or loadFromStage.
    /// </summary>
    private GameData()
    {
    }

	/// <summary>
	/// Serializes to Json.
	/// </summary>
	/// <returns>The to json.</returns>
	private JSONNode serializeToJson()
	{

		JSONNode root = new JSONClass();
		root["v"].AsInt = saveDataVersion;
		root["lv"].AsInt = (int) mLevel;
		root["stage"].AsInt = mStageNo;
		root["finished"].AsBool = mIsFinished;
        root["time"].AsFloat = mTime;
		string[] arr = new string[mSelectedNodes.Count];
        for (int i = 0; i < mSelectedNodes.Count;i ++ )
		{
            // Each selected cell is written as "x:y" and the cells are joined with commas, e.g.
            // cells (0,1) and (2,3) give "0:1,2:3".
            arr[i] = mSelectedNodes[i].getPosition().x.ToString() + ":" + mSelectedNodes[i].getPosition().y.ToString();
		}
        root["selectedNode"] = string.Join(",",arr);
        return root;
	}

	/// <summary>
	/// Deserializes from json.
	/// </summary>
	/// <param name="json">Json.</param>
	private void deserializeFromJson(string json)
	{
		// Assume json is correct. deserialize it.
		deserializeFromJson(JSON.Parse(json));
	}

	/// <summary>
	/// Deserializes the json.
	/// </summary>
	/// <param name="jsonnode">Jsonnode.</param>
	private void deserializeFromJson(JSONNode jsonnode)
	{
		saveDataVersion = jsonnode["v"].AsInt;
		mLevel = (State)jsonnode["lv"].AsInt;
		mStageNo = jsonnode["stage"].AsInt;
		mIsFinished = jsonnode["finished"].AsBool;
        mTime = jsonnode["time"].AsFloat;

		// The stage is rebuilt from its level definition before the selected cells are read,
		// because those cells are looked up in mGameStage.mBoard.
		mGameStage = GameLevelManager.instance.GetGameLevel(mLevel).getStageObj(mStageNo);

        mSelectedNodes = new List<Node>();
        string selectNodeCoord = jsonnode["selectedNode"].Value;
        // An empty string means nothing was selected; splitting it would yield one empty entry and
        // int.Parse would throw.
        if (selectNodeCoord.Length > 0)
        {
            string[] selectedNodeStr = selectNodeCoord.Split(',');
            for (int i = 0; i < selectedNodeStr.Length; i++)
            {

                string[] coord = selectedNodeStr[i].Split(':');
                // Coordinates must fall inside the board or indexing throws, and the caller treats
                // that as a failed load.
                mSelectedNodes.Add(mGameStage.mBoard[int.Parse(coord[0]), int.Parse(coord[1])]);
            }
		}
	}

    public void saveGame()
    {
        SPlayerPrefs.SetString("currentGame", serializeToJson().ToString());
        Debug.Log("save current game");
    }

    /// <summary>
    /// Loads the data.
    /// return true if the data is valid
    /// </summary>
    private bool _loadData()
    {
        if (SPlayerPrefs.HasKey("currentGame"))
        {
            string json = SPlayerPrefs.GetString("currentGame", string.Empty);
            // Any parse or lookup failure is swallowed; mFreshGame stays true so the caller treats
            // the data as a new game, though fields set before the failure remain.
            try
            {
                deserializeFromJson(json);
                mFreshGame = false;
                return true;
            }
            catch { }

        }
        return false;
    }


    /// <summary>
    /// Loads the data.
    /// return true if the data is valid
    /// </summary>
    /// <param name="key">Key.</param>
	[System.Obsolete]
    private bool _loadData(string key)
    {
        if (SPlayerPrefs.HasKey(key))
        {
            string json = SPlayerPrefs.GetString(key, string.Empty);
            try
            {
                deserializeFromJson(json);
                return true;
            }
            catch
            {
                return false;
            }

        }
        return false;

    }

    /// <summary>
    /// Loads the last game.
    /// </summary>
    /// <returns>The game.</returns>
    public static GameData loadLastGame()
    {
        // Always returns an instance, even when nothing is stored; check mFreshGame to tell the
        // two apart.
        GameData gd = new GameData();
        gd._loadData();
        return gd;
    }
    
    /// <summary>
    /// Loads the from stage.
    /// Assume it is valid.
    /// </summary>
    /// <returns>The from stage.</returns>
    /// <param name="level">Level.</param>
    /// <param name="stageNumber">Stage number.</param>
    public static GameData loadFromStage(State level,int stageNumber)
    {
        // mFreshGame keeps its default of true and mSelectedNodes starts empty.
        return new GameData()
        {
            mLevel = level,
            mStageNo = stageNumber,
            mGameStage = GameLevelManager.instance.GetGameLevel(level).getStageObj(stageNumber)
        };
    }


}

using System.Collections.Generic;
using State = GameLevel.Level;
using UnityEngine;
using SimpleJSON;
using Midelia;
using Midelia.Collections;
using App;

/// <summary>
/// Persistent progress across all levels, stored as JSON under "gamesave"; reach it through
/// instance().
/// </summary>
public class GameSave
{
    public class StageSave {
        public bool mUnlocked = false;
        public bool mFinished = false;
        public float mBestTime;

        public StageSave()
        {

        }

        /// <summary>
        /// "finish" is written only for unlocked stages and "bestTime" only for finished ones;
        /// missing keys read back as false or 0.
        /// </summary>
        public JSONNode serializeToJson()
        {
            JSONNode node = new JSONClass();
            node["unlock"].AsBool = mUnlocked;
            if (mUnlocked)
            {
                node["finish"].AsBool = mFinished;
            }
            if (mFinished)
            {
                node["bestTime"].AsFloat = mBestTime;
            }
            return node;
        }

        /// <summary>
		/// Deserializes from json.
		/// </summary>
		/// <param name="json">Json.</param>
		public void deserializeFromJson(string json)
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
            mUnlocked = jsonnode["unlock"].AsBool;
            mFinished = jsonnode["finish"].AsBool;
            mBestTime = jsonnode["bestTime"].AsFloat;
        }


    }


	private static GameSave mInstance;

    public float mTotalTime;

    private bool mIsLoad;

	/// <summary>
	/// Keyed by level, which is serialized by enum name rather than by number.
	/// </summary>
	public Dictionary<State, bool> levelUnlocked = new Dictionary<State, bool>();

	public Dictionary<State, List<int>> stageUnlocked = new Dictionary<State, List<int>>();

    public Dictionary<State, List<int>> stageComplete = new Dictionary<State, List<int>>();

	/// <summary>
	/// Only stageSaveData2 is saved and loaded; stageUnlocked and stageComplete are rebuilt from it
	/// on load.
	/// </summary>
	public Dictionary<State, Dictionary<int, StageSave>> stageSaveData = new Dictionary<State, Dictionary<int, StageSave>>();

    // store all the stage save data
    public JSONClass stageSaveData2 = new JSONClass();

    // json save data version (reserve use)
    private int saveDataVersion = 1;


    public GameSave()
    {
        
    }

    /// <summary>
    /// Serializes to json.
    /// </summary>
    /// <returns>The to json.</returns>
    private JSONNode serializeToJson()
    {
        JSONNode root = new JSONClass();
        root["v"].AsInt = saveDataVersion;
        root["totalTime"].AsFloat = mTotalTime;

        JSONNode unlock = new JSONClass();
        foreach (State l in levelUnlocked.Keys)
        {
            unlock[l.ToString()].AsBool = levelUnlocked[l];
        }
        root["levelUnlock"] = unlock;

        root["stageSave"] = stageSaveData2;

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
        mTotalTime = jsonnode["totalTime"].AsFloat;

        JSONClass levelUnlockObj = jsonnode["levelUnlock"].AsObject;

        foreach (KeyValuePair<string, JSONNode> kp in levelUnlockObj)
        {
            State level = (State)System.Enum.Parse(typeof(State), kp.Key);
            bool unlockState = kp.Value.AsBool;
            // Add throws on a duplicate level; load catches that and drops the rest of the file.
            levelUnlocked.Add(level, unlockState);
        }

        stageSaveData2 = jsonnode["stageSave"].AsObject;

        foreach (KeyValuePair<string, JSONNode> levelkp in stageSaveData2)
        {
            State level = ((State)System.Enum.Parse(typeof(State), levelkp.Key));

            // build the optimize array store unlocked stage number for each level
            stageUnlocked[level] = new List<int>();
            // build the array store finished stage for each level
            stageComplete[level] = new List<int>();
            // loop through the stage data
            foreach (KeyValuePair<string, JSONNode> stagekp in levelkp.Value.AsObject)
            {
                int stagenum;
                // Stage keys that are not numbers are skipped, and a stage counts as complete only
                // when it is also unlocked.
                if (int.TryParse(stagekp.Key, out stagenum) && stagekp.Value["unlock"].AsBool) {
                    stageUnlocked[level].Add(stagenum);
                    if (stagekp.Value["finish"].AsBool)
                    {
                        stageComplete[level].Add(stagenum);
					}
                }
            }
        }

	}

    /// <summary>
    /// return true if this level is unlock
    /// </summary>
    /// <returns><c>true</c>, if level unlocked was ised, <c>false</c> otherwise.</returns>
    /// <param name="l">L.</param>
	public bool isLevelUnlocked(State l)
    {
        if (levelUnlocked.ContainsKey(l))
            return levelUnlocked[l];
        else
            return false;
    }

    public bool isStageUnlocked(State l, int stageno)
    {
        if (stageUnlocked.ContainsKey(l))
        {
            return stageUnlocked[l].Contains(stageno);
		}
        else
            return false;
    }


    public bool isStageFinished(State l, int stageno)
    {
        if (stageComplete.ContainsKey(l))
        {
            return stageComplete[l].Contains(stageno);
        }
        else
            return false;
    }

    public int getLevelFinishedCount(State l)
    {
        if (stageComplete.ContainsKey(l))
        {
            return stageComplete[l].Count;
        }
        else
            return 0;
    }


    public float getStageBestTime(State l,int stageno)
    {
        // Counts are checked before reading so that a missing level or stage gives 0.
        if (stageSaveData2[l.ToString()].Count>0 && stageSaveData2[l.ToString()][stageno.ToString()].Count>0) {
            return stageSaveData2[l.ToString()][stageno.ToString()]["bestTime"].AsFloat;
        }
        return 0;
    }

    public void save()
    {
        SPlayerPrefs.SetString("gamesave", serializeToJson().ToString());
        Debug.Log("save");
    }

    /// <summary>
    /// Load game save file.
    /// </summary>
    private void load()
    {
        // mIsLoad is never set here, so this check is always true; instance() is what keeps load
        // from running twice.
        if (!mIsLoad)
        {
            if (SPlayerPrefs.HasKey("gamesave"))
            {
                string json = SPlayerPrefs.GetString("gamesave", string.Empty);
                try
                {
                    deserializeFromJson(json);
                }
                catch
                {
                }
            }
            else
            {
                Debug.Log("new save");
                // On a first run the Tutorial level is unlocked, which also unlocks its first
                // stages.
                unlockLevel(State.Tutorial);
            }
        }
    }

    /// <summary>
    /// Stages the completed. Now only save the best result for each level
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="stageNo">Stage number.</param>
    /// <param name="totalTime">Total time.</param>
	public void setStageComplete(State level, int stageNo, float totalTime)
    {
        // Total play time increases on every completion, including replays.
        mTotalTime += totalTime;

        stageSaveData2[level.ToString()][stageNo.ToString()]["finish"].AsBool = true;
        float besttime = stageSaveData2[level.ToString()][stageNo.ToString()]["bestTime"].AsFloat;
        // A stored best time of 0 means no time was recorded, so any result replaces it.
        if (besttime == 0 || (besttime > 0 && totalTime < besttime))
        {
            stageSaveData2[level.ToString()][stageNo.ToString()]["bestTime"].AsFloat = totalTime;
        }

		if (stageComplete.ContainsKey(level))
        {
            if (!stageComplete[level].Contains(stageNo)){
                stageComplete[level].Add(stageNo);
            }
        } else {
			// The level gets a completed list here even if it was never present in stageComplete.
			stageComplete[level] = new List<int>(){stageNo};
        }
    }

	/// <summary>
	/// Unlocks new stage
	/// increament by one for existing stage or set to 1 for no stage unlocked
	/// return the stageno that new unlocked
	/// </summary>
	/// <param name="level">Level.</param>
	public int unlockNewStage(State level)
	{

        List<int> sarr;

        if (stageUnlocked.ContainsKey(level))
        {
            sarr = stageUnlocked[level];
            // Sorted so the last entry is the highest unlocked stage number.
            sarr.Sort();
        }
        else
        {
            sarr = new List<int>();
            stageUnlocked.Add(level, sarr);
        }


        // Returns -1 once the highest unlocked stage is already the last stage of the level.
        if (sarr.Count != 0)
        {
            int newlyUnlockStage = sarr[sarr.Count - 1] + 1;
			if (newlyUnlockStage <= GameLevelManager.instance.GetGameLevel(level).getTotalStage())
            {
				stageSaveData2[level.ToString()][newlyUnlockStage.ToString()]["unlock"].AsBool = true;
                sarr.Add(newlyUnlockStage);
                return newlyUnlockStage;
            }

        } else {
			// A level with no unlocked stages gets stages 1 and 2 at once, and 2 is returned.
			stageSaveData2[level.ToString()]["1"]["unlock"].AsBool = true;
            sarr.Add(1);
            stageSaveData2[level.ToString()]["2"]["unlock"].AsBool = true;
            sarr.Add(2);
            return 2;
		}
        return -1;

	}
    /// <summary>
    /// DEPRECATED
    /// level complete, add the complete time
    /// </summary>
    /// <returns>The completed.</returns>
    /// <param name="l">Level.</param>
    /// <param name="time">Time.</param>
	[System.Obsolete]
    public GameSave levelCompleted(GameLevel.Level l,float time)
    {
        mTotalTime += time;

        return this;
    }

    /// <summary>
    /// Unlocks the specified level, returns true if it was newly unlocked.
    /// </summary>
    /// <returns></returns>
    /// <param name="l">Level.</param>
    public bool unlockLevel(State l)
    {
        // Add throws if the key exists with false; in practice levels are only ever stored as true
        // here.
        if (!this.levelUnlocked.ContainsKey(l) || !this.levelUnlocked[l])
        {
            this.levelUnlocked.Add(l, true);
            this.unlockNewStage(l);
            return true;
        }	
        return false;
    }



    public bool unlockNewLevel(State currentlevel)
    {
        State next = GameLevelManager.instance.GetNextLevel(currentlevel);
        return next != State.Unknown && unlockLevel(next);
    }

	/// <summary>
	/// Created lazily and loaded once per process; later calls return the same object.
	/// </summary>
	public static GameSave instance()
	{
		if (mInstance == null)
		{
			mInstance = new GameSave();
			mInstance.load();
		}
		return mInstance;
	}
}

/*
 * Holds one difficulty level read from JSON with a name, a level and a stages array, keeping each
 * stage as raw JSON text. getStageObj parses that text into a new GameStage on every call, so each
 * caller gets its own board whose nodes it can look up by coordinate.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using Midelia.Collections;

public class GameLevel
{
    public enum Level
    {
        Tutorial = 0,
        Beginner = 10,
        Intermediate = 20,
        Expert = 30,
        Geek = 40,
        Unknown = 99
    }
	
    private string mName;
	private Level mLevel;

    private List<string> mStageJsonString;

    public GameLevel(string jsonstr)
    {
        deserializeFromJson(jsonstr);
    }

    private void deserializeFromJson(string json)
    {
        deserializeFromJson(JSON.Parse(json));
    }

    private void deserializeFromJson(JSONNode jsonnode)
    {
        mName = jsonnode["name"].Value;
        string levelStr = jsonnode["level"].Value;
        // Enum.Parse accepts a Level member name or a numeric string and throws on any other text.
        mLevel = (Level)System.Enum.Parse(typeof(Level), levelStr);

        JSONArray stageArr = jsonnode["stages"].AsArray;

        mStageJsonString = new List<string>();

        for (int i = 0, iLen = stageArr.Count; i < iLen; i++)
        {
            mStageJsonString.Add(stageArr[i].ToString());
        }

    }

    public GameStage getStageObj(int stageNo)
    {
        // Stage numbers start at 1, so stage 1 reads index 0. A stage of 0, or one past
        // getTotalStage, logs and returns null.
        int index = stageNo - 1;
        if (index >= 0 && index < mStageJsonString.Count)
        {
            return new GameStage(mStageJsonString[index]);
        }
        else
        {
            Debug.Log("Invalid stage num:" + stageNo);
            return null;
        }
    }

    public int getTotalStage()
    {
        return mStageJsonString.Count;
    }


}

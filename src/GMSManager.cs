using System;
using System.Collections.Generic;
using Midelia;
using UnityEngine;
#if PLATFORM_ANDROID
using GooglePlayGames;
#endif

public class GMSManager : App.Manager<GMSManager> {
	public static class Achievements {
		public static string JADELITE = "YOUR_ACHIEVEMENT_ID_JADELITE";
		public static string NOVICE = "YOUR_ACHIEVEMENT_ID_NOVICE";
		public static string INITIATE = "YOUR_ACHIEVEMENT_ID_INITIATE";
		public static string GENIUS = "YOUR_ACHIEVEMENT_ID_GENIUS";
		public static string SAPPHIRE = "YOUR_ACHIEVEMENT_ID_SAPPHIRE";
		public static string JEWEL = "YOUR_ACHIEVEMENT_ID_JEWEL";
		public static string OPALINE = "YOUR_ACHIEVEMENT_ID_OPALINE";
		public static string GRAPHITE = "YOUR_ACHIEVEMENT_ID_GRAPHITE";
	}
	
	bool signin = false;
	bool isPendingAchievementUnlocking = false;
	List<string> pendingAchievements = new List<string>();
	
	private void Awake() {
		DontDestroyOnLoad(this);
		init();
	}

	void init() {
		ReadPendingAchievement();
#if PLATFORM_ANDROID
		PlayGamesPlatform.Activate();
#endif
	}
	
	public void Signin(Action<bool> callback) {
		Social.localUser.Authenticate((bool success) => {
			signin = success;
			if (success) {
				SPlayerPrefs.SetString("GoogleUserName", GetUserName());
				SPlayerPrefs.SetString("GoogleUserId", GetUserId());
				if (!isPendingAchievementUnlocking) {
					UnlockPendingAchievement();
				}
			} else {
				Signout();
			}

			if (callback != null)
				callback(success);
		});
	}

	public void Signout() {
		SPlayerPrefs.DeleteKey("GoogleUserName");
		SPlayerPrefs.DeleteKey("GoogleUserId");
		if (isSignIn()) {
#if PLATFORM_ANDROID
			PlayGamesPlatform.Instance.SignOut();
#endif
			signin = false;
		}
	}

	public string GetUserName() {
		return signin ? Social.localUser.userName : null;
	}

	public string GetUserId() {
		return signin ? Social.localUser.id : null;
	}

	public void UnlockLevel(GameLevel.Level paramLevel) {
		switch (paramLevel) {
			case GameLevel.Level.Tutorial:
				UnlockAchievement(Achievements.NOVICE);
				break;
			case GameLevel.Level.Beginner:
				UnlockAchievement(Achievements.NOVICE);
				UnlockAchievement(Achievements.INITIATE);
				break;
			case GameLevel.Level.Intermediate:
				UnlockAchievement(Achievements.NOVICE);
				UnlockAchievement(Achievements.INITIATE);
				UnlockAchievement(Achievements.GENIUS);
				break;
			case GameLevel.Level.Expert:
			case GameLevel.Level.Geek:
				UnlockAchievement(Achievements.NOVICE);
				UnlockAchievement(Achievements.INITIATE);
				UnlockAchievement(Achievements.GENIUS);
				UnlockAchievement(Achievements.JADELITE);
				break;
		}
	}

	public void MasterLevel(GameLevel.Level paramLevel) {
		switch (paramLevel) {
			case GameLevel.Level.Beginner:
				UnlockAchievement(Achievements.SAPPHIRE);
				break;
			case GameLevel.Level.Intermediate:
				UnlockAchievement(Achievements.JEWEL);
				break;
			case GameLevel.Level.Expert:
				UnlockAchievement(Achievements.OPALINE);
				break;
			case GameLevel.Level.Geek:
				UnlockAchievement(Achievements.GRAPHITE);
				break;
		}
	}
	
	public void UnlockAchievement(string achievementID) {
		AddPendingAchievement(achievementID);
		if (isSignIn() && !isPendingAchievementUnlocking) {
			UnlockPendingAchievement();
		}
	}

	void UnlockPendingAchievement() {
		if (pendingAchievements.Count > 0) {
			isPendingAchievementUnlocking = true;
			Social.ReportProgress(pendingAchievements[0], 100.0, (bool success) => {
				if (success) {
					pendingAchievements.RemoveAt(0);
					UnlockPendingAchievement();
				} else {
					isPendingAchievementUnlocking = false;
					SavePendingAchievement();
				}
			});
		} else {
			isPendingAchievementUnlocking = false;
			SavePendingAchievement();
		}
	}

	void AddPendingAchievement(string achievementID) {
		if (!pendingAchievements.Contains(achievementID)) {
			pendingAchievements.Add(achievementID);
			SavePendingAchievement();
		}
	}

	void SavePendingAchievement() {
		SPlayerPrefs.SetString("pendingAchievement", string.Join(",", pendingAchievements.ToArray()));
	}

	void ReadPendingAchievement() {
		string saved = SPlayerPrefs.GetString("pendingAchievement", string.Empty);
		if (!string.Empty.Equals(saved)) {
			pendingAchievements.Clear();
			pendingAchievements.AddRange(saved.Split(',')); 
		}
	}

	public void increment(string achievementID) {
#if PLATFORM_ANDROID
		((PlayGamesPlatform)Social.Active).IncrementAchievement(achievementID, 1, (bool obj) => { });
#endif
	}

	public bool isSignIn() {
		return signin;
	}

	public bool isLinkedGMS() {
		return !string.Empty.Equals(SPlayerPrefs.GetString("GoogleUserId", string.Empty));
	}
}

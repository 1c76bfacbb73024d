/*
 * Serializable containers that LoadDataServ fills from server replies. Each reply is wrapped as a
 * JSON object keyed by one ItemDatabaseServ field name and parsed with JsonUtility. Those field
 * names and the member names of the item classes must therefore match the wrapper keys and the
 * server's JSON property names exactly. After parsing, one field is copied into the live itemDB
 * per request.
 */
using System.Collections.Generic;

[System.Serializable]
public class ItemDatabaseServ
{
	public User user = new User();
	public List<MessageUserData> messageUserData = new List<MessageUserData>();
	public List<RankingHighScore> rankingHighScore = new List<RankingHighScore>();
	public List<RankingTotalScore> rankingTotalScore = new List<RankingTotalScore>();
	public List<RewardRankingHighScore> rewardRankingHighScore = new List<RewardRankingHighScore>();
	public List<RewardRankingTotalScore> rewardRankingTotalScore = new List<RewardRankingTotalScore>();
	public RankingDayLeft rankingDayLeft = new RankingDayLeft();
	public KeysUserPerDay keysUserPerDay = new KeysUserPerDay();
	public List<UserProgressCheckInDailyReward> userProgressCheckInDailyReward = new List<UserProgressCheckInDailyReward>();
	public List<AdShowInfo> adShowInfo = new List<AdShowInfo>();
}

[System.Serializable]
public class User
{
	/// <summary>
	/// A value above zero marks a created guest account, and only then are credentials saved to
	/// PlayerPrefs.
	/// </summary>
	public int playerID;
	public string username;
	public string password;
	/// <summary>
	/// Login sets loggedIn only when this equals ROLE_USER.
	/// </summary>
	public string role;
}

[System.Serializable]
public class MessageUserData
{
	public int id;
	public string msg;
	public Type_Reward typeReward;
	public int amount;
	public System.DateTime expireDate;
}

/// <summary>
/// RankingHighScore and RankingTotalScore share one shape but map to separate JSON keys and lists.
/// </summary>
[System.Serializable]
public class RankingHighScore
{
	public int place;
	public string username;
	public Map_ID mapID;
	public Type_Stage typeStage;
	public Difficulty difficulty;
	public int score;
	public int rating;
}

[System.Serializable]
public class RankingTotalScore
{
	public int place;
	public string username;
	public Map_ID mapID;
	public Type_Stage typeStage;
	public Difficulty difficulty;
	public int score;
	public int rating;
}

[System.Serializable]
public class RewardRankingHighScore
{
	public int id;
	public string description;
	public Type_Reward typeReward;
	public int amount;
}

[System.Serializable]
public class RewardRankingTotalScore
{
	public int id;
	public string description;
	public Type_Reward typeReward;
	public int amount;
}

[System.Serializable]
public class RankingDayLeft
{
	public string dayLeft;
}

[System.Serializable]
public class KeysUserPerDay
{
	public int dailyReward;
}

[System.Serializable]
public class UserProgressCheckInDailyReward
{
	public int id;
	public Type_Reward typeReward;
	public int amount;
	public bool clear;
}

[System.Serializable]
public class AdShowInfo
{
	public StoreID storeID;
	public TypeAd typeAd;
}

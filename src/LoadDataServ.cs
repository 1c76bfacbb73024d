/*
 * Persistent server client. The first instance logs in with saved PlayerPrefs credentials or
 * creates a guest account, then fetches the user's daily keys. Other coroutines fetch or post
 * ranking, reward, message, check-in and ad data under ServerKey.url. Each GET reply is wrapped as
 * {"field": reply} so that JsonUtility, which cannot parse a top-level array, fills the matching
 * ItemDatabaseServ field, which is then copied into itemDB. Per-user requests put
 * itemDB.user.playerID in the URL or form, so they depend on login having finished; of the posts,
 * only PostMessageUserData reports success, through validationRequest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class LoadDataServ : MonoBehaviour
{
	public ItemDatabaseServ itemDB;

	[HideInInspector]
	public bool validationRequest;
	[HideInInspector]
	public bool loggedIn;
	public static LoadDataServ instance;

	/// <summary>
	/// Only the first instance starts the login chain and persists; duplicates in later scenes
	/// destroy themselves, so the chain runs once.
	/// </summary>
	void Awake()
	{
		if (!instance)
		{
			instance = this;
			StartCoroutine(LoadInformation());
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	/// <summary>
	/// Keys are fetched after login because their URL uses itemDB.user.playerID, which stays 0
	/// until login or guest creation fills it.
	/// </summary>
	IEnumerator LoadInformation()
	{
		yield return StartCoroutine(LogIn());
		yield return StartCoroutine(GetKeysUserPerDay());

	}

	IEnumerator LogIn()
	{
		string username = PlayerPrefs.GetString(PlayerPrefsKey.username, string.Empty);
		string password = PlayerPrefs.GetString(PlayerPrefsKey.password, string.Empty);
		// Both credentials blank means no saved account, so a guest is created; both present means
		// log in. If only one is blank, neither branch runs and the user stays unset.
		if(username.Trim() == string.Empty && password.Trim() == string.Empty)
		{
			yield return StartCoroutine(CreateUser());
		}
		else if(username.Trim() != string.Empty && password.Trim() != string.Empty)
		{
			yield return StartCoroutine(GetLogIn(username, password));
		}	
	}

	IEnumerator CreateUser()
	{
		yield return StartCoroutine(CreateDefaultUser());

		// Credentials are saved only after a positive playerID, so a failed creation leaves
		// PlayerPrefs empty and the next launch tries again.
		if (itemDB.user.playerID > 0)
		{
			PlayerPrefs.SetString(PlayerPrefsKey.username, itemDB.user.username);
			PlayerPrefs.SetString(PlayerPrefsKey.password, itemDB.user.password);
		}
	}

	IEnumerator GetLogIn(string username, string password)
	{
		WWWForm form = new WWWForm();
		form.AddField("username", username);
		form.AddField("password", password);
		UnityWebRequest www = UnityWebRequest.Post(ServerKey.url + "logIn/", form);
		yield return www.SendWebRequest();
		
		// Text and status code are read before Dispose, which releases the download handler.
		string data = www.downloadHandler.text;
		string responseCode = www.responseCode.ToString();
		www.Dispose();

		// Removing every bracket turns a one-element array such as [{...}] into a bare object,
		// which is then wrapped as {"user":{...}} for JsonUtility; this expects at most one row in
		// the reply.
		data = data.Replace("[", string.Empty).Replace("]", string.Empty);
		if (data.Length != 0 && responseCode == "200") 
		{
			data = "{\"user\":" + data + "}";
			itemDB.user = JsonUtility.FromJson<ItemDatabaseServ>(data).user;
			// itemDB.user is replaced even when the role differs; only loggedIn depends on
			// ROLE_USER.
			if(itemDB.user.role == "ROLE_USER") 
			{
				loggedIn = true;
			}
		}
	}
	
	public IEnumerator CreateDefaultUser()
	{
		string url = ServerKey.url + "createGuestUser/";
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		data = data.Replace("[", string.Empty).Replace("]", string.Empty);
		// Unlike GetLogIn, this only requires a non-blank body, not a 200 status.
		if (data.Trim() != string.Empty)
		{
			data = "{\"user\":" + data + "}";
			itemDB.user = JsonUtility.FromJson<ItemDatabaseServ>(data).user;
		}
	}

	public IEnumerator GetRankingHighScore(RankingTracksInfo rankingTracksInfo, bool getAllPlayers = true)
	{
		// Parameters travel as &-joined path segments, and the bool prints as True or False: map
		// 2, stage 1, difficulty 0, player 42 and the default give rankingHighScore/2&1&0&42&True.
		string url = ServerKey.url + "rankingHighScore/" + (int)rankingTracksInfo.mapID + "&" + (int)rankingTracksInfo.typeStage + "&" + (int)rankingTracksInfo.difficulty + "&" + itemDB.user.playerID + "&" + getAllPlayers;
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			// The reply stays an array, so wrapping it under rankingHighScore lets JsonUtility
			// parse it into the list; a blank reply keeps the previous list.
			data = "{\"rankingHighScore\":" + data + "}";
			itemDB.rankingHighScore = JsonUtility.FromJson<ItemDatabaseServ>(data).rankingHighScore;
		}
	}

	public IEnumerator GetRankingTotalScore(RankingTracksInfo rankingTracksInfo, bool getAllPlayers = true)
	{
		string url = ServerKey.url + "rankingTotalScore/" + (int)rankingTracksInfo.mapID + "&" + (int)rankingTracksInfo.typeStage + "&" + (int)rankingTracksInfo.difficulty + "&" + itemDB.user.playerID + "&" + getAllPlayers;
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			data = "{\"rankingTotalScore\":" + data + "}";
			itemDB.rankingTotalScore = JsonUtility.FromJson<ItemDatabaseServ>(data).rankingTotalScore;
		}
	}

	public void SaveRankingScoreData(Map_ID mapID, Type_Stage typeStage, Difficulty difficulty, int score, int rating)
	{
		// Starts the post on this object so plain methods can fire it without yielding; its
		// outcome is not reported back.
		StartCoroutine(PostRankingData(mapID, typeStage, difficulty, score, rating));
	}

	public IEnumerator PostRankingData(Map_ID mapID, Type_Stage typeStage, Difficulty difficulty, int score, int rating)
	{
		WWWForm form = new WWWForm();
		form.AddField("playerID", itemDB.user.playerID);
		form.AddField("mapID", (int)mapID);
		form.AddField("typeStage", (int)typeStage);
		form.AddField("difficulty", (int)difficulty);
		form.AddField("score", score);
		form.AddField("rating", rating);

		UnityWebRequest www = UnityWebRequest.Post(ServerKey.url + "rankingData/", form);
		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
		}
		else
		{
		}
	}

	public IEnumerator GetRewardRankingHighScore()
	{
		string url = ServerKey.url + "rewardRankingHighScore/";
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			data = "{\"rewardRankingHighScore\":" + data + "}";
			itemDB.rewardRankingHighScore = JsonUtility.FromJson<ItemDatabaseServ>(data).rewardRankingHighScore;
			
		}
	}

	public IEnumerator GetRewardRankingTotalScore()
	{
		string url = ServerKey.url + "rewardRankingTotalScore/";
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			data = "{\"rewardRankingTotalScore\":" + data + "}";
			itemDB.rewardRankingTotalScore = JsonUtility.FromJson<ItemDatabaseServ>(data).rewardRankingTotalScore;
			
		}
	}

	public IEnumerator GetMessageUserData()
	{
		string url = ServerKey.url + "messageUserData/" + itemDB.user.playerID;
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			data = "{\"messageUserData\":" + data + "}";
			itemDB.messageUserData = JsonUtility.FromJson<ItemDatabaseServ>(data).messageUserData;
			
		}
	}

	public IEnumerator CollectMessageData(MessageUserData messageUserData)
	{
		yield return StartCoroutine(PostMessageUserData(messageUserData));
	}

	public IEnumerator PostMessageUserData(MessageUserData messageUserData)
	{
		// Reset before sending, so a caller that yields CollectMessageData reads true only when
		// this request succeeded.
		validationRequest = false;

		WWWForm form = new WWWForm();
		form.AddField("playerID", itemDB.user.playerID);
		form.AddField("id", messageUserData.id);

		UnityWebRequest www = UnityWebRequest.Post(ServerKey.url + "messageUserData/", form);
		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
		}
		else
		{			
			validationRequest = true;
			// List.Remove matches by reference for this class, so the argument must be the
			// instance taken from itemDB.messageUserData.
			itemDB.messageUserData.Remove(messageUserData);
		}
	}

	public IEnumerator GetRankingLeftDay()
	{
		string url = ServerKey.url + "rankingLeftDay/";
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		data = data.Replace("[", string.Empty).Replace("]", string.Empty);
		if (data.Length != 0)
		{
			data = "{\"rankingDayLeft\":" + data + "}";
			itemDB.rankingDayLeft = JsonUtility.FromJson<ItemDatabaseServ>(data).rankingDayLeft;

		}

	}

	public IEnumerator GetKeysUserPerDay()
	{
		string url = ServerKey.url + "keysUserPerDay/" + itemDB.user.playerID;
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		data = data.Replace("[", string.Empty).Replace("]", string.Empty);
		if (data.Trim() != string.Empty)
		{
			data = "{\"keysUserPerDay\":" + data + "}";
			itemDB.keysUserPerDay = JsonUtility.FromJson<ItemDatabaseServ>(data).keysUserPerDay;

		}

	}

	public IEnumerator GetUserProgressCheckInReward()
	{
		string url = ServerKey.url + "userProgressCheckInDailyReward/" + itemDB.user.playerID;
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			data = "{\"userProgressCheckInDailyReward\":" + data + "}";
			itemDB.userProgressCheckInDailyReward = JsonUtility.FromJson<ItemDatabaseServ>(data).userProgressCheckInDailyReward;
			
		}
	}

	public IEnumerator PostCheckInDailyReward()
	{
		WWWForm form = new WWWForm();
		form.AddField("playerID", itemDB.user.playerID);

		UnityWebRequest www = UnityWebRequest.Post(ServerKey.url + "checkInDailyReward/", form);
		yield return www.SendWebRequest();

		if (www.isNetworkError || www.isHttpError)
		{
		}
		else
		{
		}
	}

	public IEnumerator GetAdShow()
	{
		// Needs ApplicationController.instance to exist, since its storeID integer is the last URL
		// segment.
		string url = ServerKey.url + "adShow/" + (int)ApplicationController.instance.storeID;
		UnityWebRequest www = UnityWebRequest.Get(url);
		yield return www.SendWebRequest();

		string data = www.downloadHandler.text;

		if (data.Trim() != string.Empty)
		{
			data = "{\"adShowInfo\":" + data + "}";
			itemDB.adShowInfo = JsonUtility.FromJson<ItemDatabaseServ>(data).adShowInfo;

		}
	}
}

/*
 * Central string and number values grouped into holder classes: tags, the server base url, build
 * and store identifiers, ad and analytics names, data file names, PlayerPrefs keys, an animation
 * name and inline icon tags. Every member is a const except ServerKey.url, a static field that can
 * be reassigned at run time. Const values are copied into the code that uses them at compile time.
 */
using UnityEngine;

/*
 * Class to set up const values.
*/
#region StaticKeys

public class TagKey
{
    /// <summary>
    /// Unity compares tags by exact string, so each value must match a tag defined in the project.
    /// </summary>
    public const string Tile = "Tile";
    public const string Tower = "Tower";
    public const string Map = "Map";
    public const string Enemy = "Enemy";
    public const string PortalEnemy = "PortalEnemy";
    public const string PortalLiveRef = "PortalLiveRef";
}

/// <summary>
/// Unlike its neighbours, url is not const, so code can set it at run time and every later reader
/// sees the new value.
/// </summary>
public class ServerKey
{
    // The game server's address; the host points it elsewhere (the example and the tests at 127.0.0.1).
    public static string url = "http://203.0.113.10:3977/tdawaken/";
}

public class BuildSettings
{
    public const string bundleVersion = "1.1.0";
    public const string productName = "TD Awaken";
    public const int bundleVersionCode = 0;
}

public class AppInfo
{
    public const string PlayStoreId = "YOUR_PLAY_STORE_APP_ID";
    public const string AppStoreId = "YOUR_APP_STORE_APP_ID";
}

public class UnityAdsKey
{
    public const string GameID_AppleAppStore = "YOUR_UNITY_ADS_APPLE_GAME_ID";
    public const string GameID_GooglePlayStore = "YOUR_UNITY_ADS_GOOGLE_GAME_ID";

    public const string AdMob_RewardedVideo = "admobrewardedmediation";
    public const string AdMob_SkippableVideo = "admobinterstitialmediation";
}

public class FileName
{
    /// <summary>
    /// Plain file names with their .json extension and no directory part.
    /// </summary>
    public const string saveDataFile = "saveData.json";
    public const string streamDataFile = "streamData.json";
    public const string streamDataRankingDataFile = "streamData_RankingData.json";

    public const string streamGamePlayGeneratorDataGroupFile = "streamGamePlayGeneratorDataGroup.json";
    public const string streamGamePlayGeneratorDataGroupEndlessFile = "streamGamePlayGeneratorDataGroupEndlessFile.json";
}

/// <summary>
/// PlayerPrefs stores each value under these exact strings, so changing a string leaves values
/// saved under the old key unread.
/// </summary>
public class PlayerPrefsKey
{
    //Account
    public const string username = "Username";
    public const string password = "Password";
    public const string register = "Register";

    //Setting
    public const string volumeSound = "volumeSound";
    public const string volumeMusic = "volumeMusic";
    public const string IsSoundMute = "IsSoundMute";
    public const string IsMusicMute = "IsMusicMute";

}

public class AnimKey
{
    /// <summary>
    /// The member name and its value differ; the string actually used is Walk.
    /// </summary>
    public const string Dwarf_Spider_Walk = "Walk";
}

public class GoogleAdsKey
{
    /// <summary>
    /// Event labels come first, then ad identifiers in separate iOS, Android and Amazon sets.
    /// </summary>
    public const string Event_Interstitial = "Interstitial";
    public const string Event_Rewarded = "Rewarded";

    public const string iOS_AppID = "YOUR_ADMOB_IOS_APP_ID";
    public const string iOS_RewardVideo = "YOUR_ADMOB_IOS_REWARD_VIDEO_ID";
    public const string iOS_Interstitial = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";
    public const string iOS_Banner = "YOUR_ADMOB_IOS_BANNER_ID";

    public const string Android_AppID = "YOUR_ADMOB_ANDROID_APP_ID";
    public const string Android_RewardVideo = "YOUR_ADMOB_ANDROID_REWARD_VIDEO_ID";
    public const string Android_Interstitial = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";
    public const string Android_Banner = "YOUR_ADMOB_ANDROID_BANNER_ID";

    public const string Amazon_AppID = "YOUR_ADMOB_AMAZON_APP_ID";
    public const string Amazon_RewardVideo = "YOUR_ADMOB_AMAZON_REWARD_VIDEO_ID";
    public const string Amazon_Interstitial = "YOUR_ADMOB_AMAZON_INTERSTITIAL_ID";
    public const string Amazon_Banner = "YOUR_ADMOB_AMAZON_BANNER_ID";

}
public class AnalyticEventKey
{
    public const string Device = "Device";
    public const string EventName_Register = "Register";
    public const string EventName_Login = "Login";

    public const string OnClick_Btn_Facebook = "OnClick_Btn_Facebook";
    public const string OnClick_Btn_Website = "OnClick_Btn_Website";
    public const string OnClick_Btn_Campaing = "OnClick_Btn_Campaing";
    public const string OnClick_Btn_UpgradeTowers = "OnClick_Btn_UpgradeTowers";
    public const string OnClick_Btn_Skills = "OnClick_Btn_Skills";
    public const string OnClick_Btn_Achievements = "OnClick_Btn_Achievements";

    public const string EventName_MapID = "MapID";

    public const string EventName_RequestAd = "RequestAd";
    public const string EventName_Advertisement = "Advertisement";
    public const string EventName_Reward = "Reward";

    public const string Param_GameMode = "GameMode";
    public const string Param_TypeScene = "TypeScene";
    public const string Param_EventType = "EventType";
    public const string Param_ResultEvent = "ResultEvent";
    public const string Param_Request_SkippableVideo = "SkippableVideo";
    public const string Param_Request_RewardVideo = "RewardVideo";

}

public class SpriteKey
{
    /// <summary>
    /// Inline sprite tags for the gold, gem and ruby icons, meant to be embedded inside text
    /// strings.
    /// </summary>
    public const string gold = "<sprite=3>";
    public const string gem = "<sprite=1>";
    public const string ruby = "<sprite=0>";
}

#endregion

/*
 * Sends Unity Analytics custom events. For a play-stage event, the name is EventName_MapID plus
 * "_" and the map ID, for example "_3" for map 3, with game mode and stage type plus difficulty as
 * parameters. A second, generic event carries one result parameter.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public static class AnalyticsClass
{
    public static void Event_PlayStage(GameConfig gameConfig)
    {
        Analytics.CustomEvent(AnalyticEventKey.EventName_MapID + "_" + gameConfig.mapID, new Dictionary<string, object>
        {
            { AnalyticEventKey.Param_GameMode, gameConfig.gameMode.ToString() },
            { AnalyticEventKey.Param_TypeScene, gameConfig.typeStage + "_" + gameConfig.difficulty }
        });
    }

    public static void Event_Serv(string eventName, string resultEvent)
    {
        Analytics.CustomEvent(eventName, new Dictionary<string, object>
        {
            { AnalyticEventKey.Param_ResultEvent, resultEvent }
        });
    }
}

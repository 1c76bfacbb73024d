/*
 * An asset that holds one stage's setup for a stage type and difficulty: map data, per-round
 * details, resources won per round, star ratings and tower build costs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemRoundInfoScriptableObject : ScriptableObject
{
    public Type_Stage typeStage;
    public Difficulty difficulty;
    public MapInfo mapInfo = new MapInfo();
    public List<RoundInfoDetail> roundInfoDetail = new List<RoundInfoDetail>();
    public List<ResourcesWinPerRoundDetail> resourcesWinPerRoundDetail = new List<ResourcesWinPerRoundDetail>();
    public List<RatingInfo> ratingInfo = new List<RatingInfo>();
    public List<CostToBuildTower> costToBuildTower = new List<CostToBuildTower>();
}

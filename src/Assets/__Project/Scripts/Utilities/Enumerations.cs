/*
 * Shared enum types. Game_Mode alone sits in the IEnum namespace, so callers need that qualifier
 * or a using directive; the others are global. Extensions.Next steps any of them in declaration
 * order, so reordering members changes what Next returns.
 */
namespace IEnum
{
    public enum Game_Mode { Easy, Medium, Hard, All, NA, Story, Ranking, MultiPlayer }
}

public enum Difficulty { Easy, Medium, Hard, All }

public enum Map_ID { WorldMap_ID_1 }

public enum Type_Stage { WorldMap_ID_1_Track_01, WorldMap_ID_1_Track_02, WorldMap_ID_1_Track_03, WorldMap_UIMenu, NA }

public enum Type_Enemy { Dwarf_Spider, Dwarf_Golem, Base_Core_Enemy, All }

public enum Type_EnemyMove { }

/// <summary>
/// Tower passes (int)towerID to the score manager, so Sharp_Tower is 0 and Base_Core_Tower is 6;
/// reordering changes those numbers.
/// </summary>
public enum Type_Tower { Sharp_Tower, Missile_Tower, Plasma_Tower, Sonic_Tower, Laser_Tower, Ice_Tower, Base_Core_Tower }

/// <summary>
/// The shooters set WaitingForNextShoot after each shot, and the build bar is handed it as the
/// state to enter.
/// </summary>
public enum State_Tower { Waiting, WaitingForNextShoot, Shooting }

/// <summary>
/// NA makes ShootPivotPoint skip creating its pools.
/// </summary>
public enum Type_Particle { Explosion, NA }

public enum Type_Skill
{
    Inc_Towers_Dmg, Inc_Towers_Range, Dec_Towers_Cooldown, Dec_Towers_BuildingTime, Dec_Towers_UgdCost, Dec_Towers_BuildCost,
    Inc_Resources_SellingTower, Inc_Resources_PerRound, Inc_Resources_PerEnemyDestroyed, Inc_Number_Lives, Dec_Enemy_Def, Dec_Enemy_Health
}

public enum Type_Skill_Category { Towers, Resources, Enemies }

public enum Type_Achievement { ClearStage, StageCompleted, DestroyEnemies, StarsAcquire, ResourcesUsed }

public enum Status_Achievement { Progress, Collect, Completed }

public enum Type_Reward { Gold, Gem, Ruby }

public enum Type_Tutorial { Home_Tutorial, Game_Tutorial }

public enum Type_ShopItem { }

public enum Reset_Data { RatingData, AchievementData, ResourcesUsedDetail, EnemiesDestroyedDetail, StagesCompletedDetail }

/// <summary>
/// StreamingAssets is an alias with the same value as StreamingPath.
/// </summary>
public enum Path_Mode { PersistentPath, StreamingPath, StreamingAssets = StreamingPath }

public enum StoreID { PlayStore, AppStore, Amazon }

public enum TypeAd { SkippableVideo, RewardVideo }

public enum Type_AudioSource { Sound, Music }

public enum Type_Audio { None, Home, WorldMap_ID_1, ButtonClick, Upgrade }

public enum Type_Scene { Intro, Home }

public enum StatusGame { play, GameOver, PlayerWins }

/// <summary>
/// Extensions.GetMessage maps each member to a fixed sentence.
/// </summary>
public enum ResponseRequestHttp
{
    ServerIsntResponding, SuccessfulLogin, FailedLogin, UsernameOrPasswordDoesntExist, SuccessfulRegister, FailedRegister, UserAlreadyExist
}

/*
 * Updates the campaign map's stars and padlocks whenever a difficulty button or CampaingManager's
 * option event fires. Start reads the rating list once and subscribes to the ModesManager and
 * CampaingManager on the same GameObject. Each update first empties every star and locks every
 * stage. It then unlocks stages up to the highest stage rated on the difficulty one step below,
 * and draws stars from the current difficulty's ratings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadCampaingRating : MonoBehaviour {
    public Sprite imgStar;
    public Sprite imgEmptyStar;

    CampaingManager campaingManager;

    List<RatingData> ratingData = new List<RatingData>();
    void Start() {
        LoadRoundsInformation();
        GetComponent<ModesManager>().EventClickGameMode += OnClickUpdateCampaingRating;
        campaingManager = GetComponent<CampaingManager>();
        campaingManager.EventClickOptionMenu += OnClickUpdateCampaingRating;
    }

    void LoadRoundsInformation() {
        if (!LoadData.instance.CheckIfItemDBIsNull()) {
            // Left as the empty list when CheckIfItemDBIsNull reports true. Every update then
            // keeps all stages locked, except the first track on Easy.
            ratingData = ObjectCopier.Clone(LoadData.instance.itemDB.ratingData);
        }
    }

    void OnClickUpdateCampaingRating() {
        if (ratingData != null) {
            SetEmptyStar();
            UpdateRatingsWithSaveData();
        }
        else {
            SetEmptyStar();
        }
    }

    //Rating
    void UpdateRatingsWithSaveData() {
        int rating = 0;
        Difficulty _difficulty = ApplicationController.instance.gameConfig.difficulty;

        Type_Stage _enableStage = GetLastMapEnabled();
        if (_enableStage != Type_Stage.NA) {
            campaingManager.listStages.ForEach(x => {
                // Takes the one rating for this stage at the current difficulty, or 0 when there
                // is none. SingleOrDefault throws if two entries match.
                rating = ratingData.Where(_rating => _rating.typeStage == x.typeStage
                                                   && _rating.difficulty == _difficulty)
                                   .Select(_rating => _rating.rating)
                                   .SingleOrDefault();
                // Unlocking follows stage enum order: every stage at or before the last enabled
                // one opens.
                if (_enableStage >= x.typeStage)
                    x.SetActivePadLock(false);
                if (rating != 0)
                    UpdateStarsObtainedByRating(x.listStars, rating);
            });
            if (_difficulty == Difficulty.Easy) {
                // Easy also opens the stage after the last enabled one, if that stage's value is
                // below the number of distinct stages in levelProgressionInfo. For example, last
                // enabled 3 with 10 distinct stages opens stage 4.
                int maxCount = LoadStreamData.instance.itemDBScript.levelProgressionInfo.Select(x => x.typeStage).Distinct().Count();
                if ((((int)_enableStage) + 1) < maxCount) {
                    var stage =campaingManager.listStages.Where(x => ((int)x.typeStage) == ((int)_enableStage) + 1).SingleOrDefault();
                    stage.SetActivePadLock(false);
                }
            }
        }
        else {
            // With no qualifying rating, only Easy opens anything, and it opens only the first
            // track.
            if (_difficulty == Difficulty.Easy) {
                var stage = campaingManager.listStages.Where(x => x.typeStage == Type_Stage.WorldMap_ID_1_Track_01).SingleOrDefault();
                stage.SetActivePadLock(false);
            }
        }

    }

    /// <summary>
    /// Fills stars from the front: a rating of 2 over three stars gives full, full, empty.
    /// </summary>
    void UpdateStarsObtainedByRating(List<Image> listStars, int _rating) {
        for (int index = 0; index < listStars.Count; index++) {
            if (_rating > 0) {
                listStars[index].sprite = imgStar;
                _rating--;
            }
            else
                listStars[index].sprite = imgEmptyStar;
        }
    }

    /// <summary>
    /// Runs before the saved data is applied, so stars and unlocks from the previously chosen
    /// difficulty are cleared first.
    /// </summary>
    void SetEmptyStar() {
        foreach (var stage in campaingManager.listStages) {
            foreach (var Star in stage.listStars) {
                Star.sprite = imgEmptyStar;
            }
            stage.SetActivePadLock(true);
        }
    }

    Type_Stage GetLastMapEnabled() {
        if (ratingData.Count > 0) {
            // Reads the difficulty whose value is one below the current one, clamped to 0 to 2.
            // Values 0 and 1 both read difficulty 0, and value 2 reads 1.
            int value = Mathf.Clamp((int)ApplicationController.instance.gameConfig.difficulty - 1, 0, 2);
            Difficulty _difficulty = (Difficulty)value;
            int ratingLevel = ratingData.Where(x => x.difficulty == _difficulty).Count();
            if (ratingLevel > 0) {
                return ratingData.Where(x => x.difficulty == _difficulty).Max(x => x.typeStage);
            }
        }
        return Type_Stage.NA;
    }
}

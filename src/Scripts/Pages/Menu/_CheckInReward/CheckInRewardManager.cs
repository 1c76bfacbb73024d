/*
 * Daily check-in reward page. In Awake, once the home tutorial is done, it asks the server for
 * today's keys and opens itself when dailyReward is above 0. Both that automatic opening and Show
 * go through LoadProgress. LoadProgress posts the check-in, fetches progress, fills the reward
 * slots and only then shows the page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CheckInRewardManager : SimpleMenuPage<CheckInRewardManager> {

    public Transform containerItems;

    KeysUserPerDay keysUserPerDay = new KeysUserPerDay();
    List<UserProgressCheckInDailyReward> userProgressCheckInDailyReward = new List<UserProgressCheckInDailyReward>();

    public override void Awake() {
        base.Awake();

        if (LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Home_Tutorial))
            StartCoroutine(Init());
    }

    IEnumerator Init() {
        yield return StartCoroutine(LoadDataServ.instance.GetKeysUserPerDay());
        keysUserPerDay = LoadDataServ.instance.itemDB.keysUserPerDay;
        if (keysUserPerDay.dailyReward > 0) {
            yield return StartCoroutine(LoadProgress());
            base.Show();
        }
    }

    /// <summary>
    /// Does not call base.Show itself. The page appears when LoadProgress finishes, so each opening
    /// also posts a check-in.
    /// </summary>
    public override void Show() {
        StartCoroutine(LoadProgress());
    }

    IEnumerator LoadProgress() {
        yield return StartCoroutine(LoadDataServ.instance.PostCheckInDailyReward());
        yield return StartCoroutine(LoadDataServ.instance.GetUserProgressCheckInReward());
        userProgressCheckInDailyReward = LoadDataServ.instance.itemDB.userProgressCheckInDailyReward;
        SetUp();
        base.Show();
    }

    void SetUp() {
        // Entry i fills child i of containerItems, so there must be at least as many slots as
        // entries. A Gold reward of 5 reads "5 Gold(s)" and uses the sprite named Gold.
        for (int index = 0; index < userProgressCheckInDailyReward.Count; index++) {
            var itemReward = userProgressCheckInDailyReward[index];
            string spReward = itemReward.typeReward.ToString();
            var item = containerItems.GetChild(index).GetComponent<ItemCheckInReward>();
            item.SetUp(SpriteManager.instance.GetSpriteByName(spReward), 
                itemReward.amount.ToString() + " " + spReward + "(s)",
                itemReward.clear);
        }
    }
}

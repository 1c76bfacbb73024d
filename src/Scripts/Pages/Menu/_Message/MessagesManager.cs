/*
 * Inbox page of reward messages. Each fill clears the rows and fetches the user's messages from
 * the server. It then creates one ItemMessageContainer per message under the scroll view, and
 * turns the notification marks on while any row exists. Collecting a row asks the server first.
 * Only when the request is validated does it add the reward to local resources, save, refresh the
 * resource display and remove the row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MessagesManager : SimpleMenuPage<MessagesManager> {

    [Header("SubMenu")]
    public GameObject Notification;

    [Header("ContainerMessage")]
    public GameObject prefabMessage;

    [Header("ScrollViews")]
    public ScrollViewGroupControls scrollView_Message;

    /// <summary>
    /// SetUp must run before GO_ScrollView is read; Awake calls it.
    /// </summary>
    [Serializable]
    public class ScrollViewGroupControls {
        [HideInInspector]
        public GameObject GO_ScrollView;
        public ScrollRect scrollRect;
        public Transform content;
        public GameObject notification;
        public void SetUp(){
            GO_ScrollView = scrollRect.gameObject;
        }
        public void VerticalNormalizedPosition() {
            // 1 is the top of a vertical ScrollRect, so this scrolls the list back to its start.
            scrollRect.verticalNormalizedPosition = 1f;
        }

        public void NotificationSetActive(bool value){
            notification.SetActive(value);
        }
    }

    List<MessageUserData> messageUserData;
    string spriteGoldID;
    string spriteGemID;
    string spriteRubyID;

    List<ItemMessageContainer> listItem =new List<ItemMessageContainer>();

    public override void Awake(){
        base.Awake();
        // The sprite keys are stored here, before Start begins the first fill that builds labels
        // from them.
        spriteGoldID = SpriteKey.gold;
        spriteGemID = SpriteKey.gem;
        spriteRubyID = SpriteKey.ruby;
        Notification.SetActive(false);
        scrollView_Message.SetUp();
    }

    void Start() {
        StartCoroutine(FillContainerMessages());
    }

    public override void Show() {
        // The page is shown at once while messages load, and the rows appear when the fetch
        // finishes.
        StartCoroutine(FillContainerMessages());
        base.Show();
    }

    public override void Close() {
        base.Close();
        Notification.SetActive(CheckIfThereAreNotification());
    }

    IEnumerator FillContainerMessages() {
        // Clearing before the wait removes old rows while the request runs. Clearing again after
        // it removes rows that an overlapping fill, such as the ones from Start and Show, added in
        // the meantime.
        Clear();
        yield return StartCoroutine(LoadDataServ.instance.GetMessageUserData());
        messageUserData = LoadDataServ.instance.itemDB.messageUserData;
        Clear();
        FillMessageData();
        Notification.SetActive(CheckIfThereAreNotification());
        RefreshNotificationPerScrollView(true);
    }

    void Clear(){
        while (listItem.Count > 0) {
            Destroy(listItem[0].gameObject);
            listItem.RemoveAt(0);
        }
    }

    void RefreshNotificationPerScrollView(bool NormalizedPosition = true) {
        if (NormalizedPosition)
            scrollView_Message.VerticalNormalizedPosition();
        scrollView_Message.NotificationSetActive(CheckIfThereAreNotification());
    }

    void FillMessageData() {
        string imgDescription = string.Empty;
        messageUserData.ForEach(x=>{
            var item = Instantiate(prefabMessage, scrollView_Message.content).GetComponent<ItemMessageContainer>();
            // The label is the sprite key followed directly by the amount. A reward type other
            // than gold, gem or ruby gives only the amount.
            imgDescription = GetSpriteReward(x.typeReward) + x.amount.ToString();
            item.SetUp(x, imgDescription);
            listItem.Add(item);
        });
    }

    /// <summary>
    /// The notification means only that at least one message row exists.
    /// </summary>
    bool CheckIfThereAreNotification() {
        if (listItem.Count > 0) {
            return true;
        }
        return false;
    }

    public void OnClick_Btn_Message(ItemMessageContainer item){
        StartCoroutine(IBtn_Update(item));
    }

    IEnumerator IBtn_Update(ItemMessageContainer item){
        int goldAmount = 0;
        int gemAmount = 0;
        int rubyAmount = 0;
        // Only the amount for the message's reward type is non-zero, so one collect changes one
        // resource.
        if (item.messageUserData.typeReward == Type_Reward.Gold)
            goldAmount = item.messageUserData.amount;
        else if (item.messageUserData.typeReward == Type_Reward.Gem)
            gemAmount = item.messageUserData.amount;
        else if (item.messageUserData.typeReward == Type_Reward.Ruby)
            rubyAmount = item.messageUserData.amount;
        yield return StartCoroutine(LoadDataServ.instance.CollectMessageData(item.messageUserData));
        // If the server does not validate the collect, nothing changes locally and the row stays
        // for another try.
        if (LoadDataServ.instance.validationRequest) {
            LoadData.instance.UpdateResourcesData(goldAmount, gemAmount, rubyAmount);
            LoadData.instance.Save();
            ResourcesManager.instance.UpdateInfoResources();
            listItem.Remove(item);
            Destroy(item.gameObject);
            // The scroll position is not reset, so the list keeps its place after a row is
            // removed.
            RefreshNotificationPerScrollView(false);
        }
    }

    public string GetSpriteReward(Type_Reward typeReward) {
        switch (typeReward) {
            case Type_Reward.Gold:
                return spriteGoldID;
            case Type_Reward.Gem:
                return spriteGemID;
            case Type_Reward.Ruby:
                return spriteRubyID;
            default:
                return string.Empty;
        }
    }
}

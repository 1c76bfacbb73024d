/*
 * Main menu hub. On Start it stores itself in the static instance and connects each menu button to
 * a handler, and each handler opens the matching page through that page's own static instance and
 * Show. The campaign, achievements, skills and upgrade-towers handlers first send an
 * Analytics.CustomEvent keyed from AnalyticEventKey. The shop, messages, ranking and check-in
 * handlers open their pages without one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class MenuManager : MonoBehaviour {

    [Header("Controls")]
    public Button btnMessage;
    public Button btnCampaing;
    public Button btnSkills;
    public Button btnAchivements;
    public Button btnUpgradeTowers;
    public Button btnShop;
    public Button btnRanking;
    public Button btnCheckInReward;

    [Header("Social")]
    public RateUs btnRateUs;

    /// <summary>
    /// Set in Start, not Awake, so another component that reads it during its own Awake gets null
    /// or the value from an earlier menu.
    /// </summary>
    public static MenuManager instance;

    void Start() {
        instance = this;
        AddListeners();
    }

    void AddListeners() {
        btnCampaing.onClick.AddListener(() => OnClick_btnCampaing());
        btnAchivements.onClick.AddListener(() => OnClick_btnAchivements());
        btnUpgradeTowers.onClick.AddListener(() => OnClick_btnUpgradeTowers());
        btnSkills.onClick.AddListener(() => OnClick_btnSkills());
        btnShop.onClick.AddListener(() => OnClick_btnShop());
        btnMessage.onClick.AddListener(() => Btn_Message());
        btnRanking.onClick.AddListener(() => Btn_Ranking());
        btnCheckInReward.onClick.AddListener(() => Btn_CheckInReward());
        // The rate-us control gets no click listener here; it is only prepared through its own
        // SetUp.
        btnRateUs.SetUp();
    }

    public void OnClick_btnCampaing() {
        Analytics.CustomEvent(AnalyticEventKey.OnClick_Btn_Campaing);
        CampaingManager.instance.Show();

    }

    public void OnClick_btnShop() {
        ShopManager.instance.Show();
    }

    public void OnClick_btnAchivements() {
        Analytics.CustomEvent(AnalyticEventKey.OnClick_Btn_Achievements);
        AchievementsManager.instance.Show();
    }

    public void OnClick_btnSkills() {
        Analytics.CustomEvent(AnalyticEventKey.OnClick_Btn_Skills);
        SkillsManager.instance.Show();
    }

    public void Btn_Message() {
        MessagesManager.instance.Show();
    }

    public void OnClick_btnUpgradeTowers() {
        Analytics.CustomEvent(AnalyticEventKey.OnClick_Btn_UpgradeTowers);
        UpgradeTowerManager.instance.Show();
    }

    public void Btn_Ranking() {
        RankingManager.instance.Show();
    }

    public void Btn_CheckInReward() {
        CheckInRewardManager.instance.Show();
    }
}

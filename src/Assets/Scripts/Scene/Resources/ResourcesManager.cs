/*
 * Shows the shared gold, gem and ruby bar and its background when one of the menu pages on the
 * same GameObject opens, and hides them when that page closes. Start hides both objects,
 * subscribes to the open and close events of seven managers, and keeps the resources data from
 * LoadData. Opening refreshes the three labels from that data. The upgrade tower page also moves
 * the resource container under its own group, and every close moves it back under menuResources.
 */
using UnityEngine;
using UnityEngine.UI; //for button
using TMPro;
using UnityEngine.Advertisements;

public class ResourcesManager : MonoBehaviour
{
    public GameObject background;
    public GameObject menuResources;

    [Header("TMPro Resources")]
    public TextMeshProUGUI TMPro_Gold;
    public TextMeshProUGUI TMPro_Gem;
    public TextMeshProUGUI TMPro_Ruby;

    [Header("Containers")]
    public Transform resourcesContainer;
    public Transform upgradeTowerGroup;


    private ResourcesData resourcesData;

    // Singleton
    public static ResourcesManager instance;

    void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        menuResources.SetActive(false);
        background.SetActive(false);
        AddEvents();
        LoadInformation();
    }

    void LoadInformation()
    {
        resourcesData = LoadData.instance.itemDB.resourcesData;
    }

    void AddEvents()
    {
        // GetComponent looks only on this GameObject, so each of these managers must sit beside
        // ResourcesManager or the += throws a NullReferenceException.
        AchievementsManager achievementsManager = GetComponent<AchievementsManager>();
        achievementsManager.EventClickOptionMenu += EnableContainerResources;
        achievementsManager.EventCloseMenu += DisableContainerResources;

        UpgradeTowerManager upgradeTowerManager = GetComponent<UpgradeTowerManager>();
        // Upgrade tower gets its own open handler that reparents the container; its close uses the
        // shared handler.
        upgradeTowerManager.EventClickOptionMenu += EnableContainerResourcesUpgradeTower;
        upgradeTowerManager.EventCloseMenu += DisableContainerResources;

        SkillsManager skillsManager = GetComponent<SkillsManager>();
        skillsManager.EventClickOptionMenu += EnableContainerResources;
        skillsManager.EventCloseMenu += DisableContainerResources;

        MessagesManager messagesManager = GetComponent<MessagesManager>();
        messagesManager.EventClickOptionMenu += EnableContainerResources;
        messagesManager.EventCloseMenu += DisableContainerResources;

        ShopManager shopManager = GetComponent<ShopManager>();
        shopManager.EventClickOptionMenu += EnableContainerResources;
        shopManager.EventCloseMenu += DisableContainerResources;

        CampaingManager campaingManager = GetComponent<CampaingManager>();
        campaingManager.EventClickOptionMenu += EnableContainerResources;
        campaingManager.EventCloseMenu += DisableContainerResources;


        RankingManager rankingManager = GetComponent<RankingManager>();
        rankingManager.EventClickOptionMenu += EnableContainerResources;
        rankingManager.EventCloseMenu += DisableContainerResources;
    }

    public void UpdateInfoResources()
    {
        // Reads the resourcesData taken in Start; the labels are refreshed on each page open only,
        // not when values change.
        TMPro_Gold.text = resourcesData.gold.ToString();
        TMPro_Gem.text = resourcesData.gem.ToString();
        TMPro_Ruby.text = resourcesData.ruby.ToString();
    }

    void EnableContainerResourcesUpgradeTower()
    {
        EnableContainerResources();
        resourcesContainer.SetParent(upgradeTowerGroup);
    }

    void EnableContainerResources()
    {
        UpdateInfoResources();
        SetActive(true);
    }

    void DisableContainerResources()
    {
        // Reparenting on each close undoes EnableContainerResourcesUpgradeTower; for other pages
        // the container is already under menuResources.
        ResetContainer();
        SetActive(false);
    }

    void SetActive(bool sts)
    {
        menuResources.SetActive(sts);
        background.SetActive(sts);
    }

    public void ResetContainer()
    {
        resourcesContainer.SetParent(menuResources.transform);
    }
}

/*
 * Builds each scene of the game in code and registers the builders by scene name, so loading a
 * scene runs its builder. A builder creates its objects under an inactive root, adds the
 * components, lets Build.Fill create the unassigned inspector fields, then sets sprites, colors,
 * labels, lists and prefab templates by hand, and activates the root last. Order matters
 * throughout: a value set by hand before Fill is kept, and code that reads a generated field must
 * run after the Fill or Script call that creates it. Intro builds the objects kept for the whole
 * game; Home builds the menu pages, settings and tutorial.
 */
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// The scenes of the game, built in code as the Unity editor would hold them: objects, components, inspector fields,
// lists and prefabs. Each builder is registered with the stand-in's SceneManager under the scene's name.
public static partial class Scenes
{
    public static void Register()
    {
        SceneManager.Register(Type_Scene.Intro.ToString(), Intro);
        SceneManager.Register(Type_Scene.Home.ToString(), Home);
        RegisterStages();
        // This scene is one active object whose component is added with Add, not Script, so its
        // inspector fields are left unfilled and its Awake runs as soon as it is added.
        SceneManager.Register("GamePlayGenerator", () => Build.Add<RoundGenerator.GamePlayGenerator>(Build.Obj("GamePlayGenerator")));
    }

    /// <summary>
    /// Each kept object is its own inactive root with T added and filled under that same object;
    /// Intro activates them only after all of them exist.
    /// </summary>
    static T Kept<T>(string name) where T : Component
    {
        GameObject go = Build.Root(name);
        return Build.Script<T>(go);
    }

    // The first scene: the objects kept for the whole game, and the intro that loads the save data and Home.
    static void Intro()
    {
        var app = Kept<ApplicationController>("ApplicationController");
        // Set after Script and before activation, so the value is already in place when the
        // component's Awake runs.
        app.storeID = StoreID.PlayStore;
        var newScene = Kept<NewScene>("NewScene");
        var audio = Kept<AudioManager>("AudioManager");
        var loadData = Kept<LoadData>("LoadData");
        var loadDataServ = Kept<LoadDataServ>("LoadDataServ");
        var loadStreamData = Kept<LoadStreamData>("LoadStreamData");
        var ads = Kept<AdsManager>("AdsManager");
        // The item database is a ScriptableObject overwritten from the JSON file in
        // StreamingAssets; a missing file makes File.ReadAllText throw and the scene fails to
        // build.
        loadStreamData.itemDBScript = (ItemStreamDatabaseScript)ScriptableObject.CreateInstance(typeof(ItemStreamDatabaseScript));
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(Application.streamingAssetsPath, FileName.streamDataFile)), loadStreamData.itemDBScript);

        GameObject intro = Build.Root("Intro");
        // Intro gets only its component, with no filled fields, on a root of its own.
        Build.Add<Intro>(intro);

        // Activation follows the array order, and Intro comes after all of them, so every kept
        // object has run its Awake before Intro's does.
        foreach (Component kept in new Component[] { app, newScene, audio, loadData, loadDataServ, loadStreamData, ads })
            kept.gameObject.SetActive(true);
        intro.SetActive(true);
    }

    // Home: the menu pages share one object, as ResourcesManager and LoadCampaingRating expect.
    static void Home()
    {
        GameObject root = Build.Root("Home");
        Transform prefabs = Build.Obj("Prefabs", root.transform).transform;
        // The templates stay inactive once the root is activated, so their components never wake;
        // managers only copy them.
        prefabs.gameObject.SetActive(false);
        GameObject menu = Build.Obj("Menu", root.transform);

        // The menu managers share the Menu object; CampaingManager's containerMenu is a holder, so
        // its other generated objects go inside that page.
        var campaing = Build.Script<CampaingManager>(menu);
        Build.Text("CampaingManager.title", campaing.containerMenu.transform, "CAMPAIGN");
        BuildWorlds(campaing);
        // Passing the campaign page as parent puts the mode buttons inside it, so they show and
        // hide with the campaign.
        var modes = Build.Script<ModesManager>(menu, campaing.containerMenu.transform);
        modes.activeContainer = new Sprite { name = "ModeActive" };
        modes.deactiveContainer = new Sprite { name = "ModeInactive" };
        SetMode(modes.btnEasy, "EASY");
        SetMode(modes.btnMedium, "MEDIUM");
        SetMode(modes.btnHard, "HARD");
        // Added with Add, so only the two star sprites are set and its other fields stay as they
        // are.
        var rating = Build.Add<LoadCampaingRating>(menu);
        rating.imgStar = new Sprite { name = "Star" };
        rating.imgEmptyStar = new Sprite { name = "EmptyStar" };

        var upgrade = Build.Script<UpgradeTowerManager>(menu);
        upgrade.prefabTowerActive = Prefab<ItemUpgradeTowerInformation>("ItemTower", prefabs);
        upgrade.prefabTowerLocked = Build.Obj("ItemTowerLocked", prefabs);
        Build.Image("ItemTowerLocked.padlock", upgrade.prefabTowerLocked.transform, "Padlock");
        // itemSelected and itemActive are set after Script, which creates these serializable
        // fields when they are null.
        upgrade.itemSelected.sp = new Sprite { name = "Selected" };
        upgrade.itemActive.sp = new Sprite { name = "Active" };
        SetCosts(upgrade.upgradeContainer.costGold, upgrade.upgradeContainer.costGem, upgrade.upgradeContainer.costRuby);

        var skills = Build.Script<SkillsManager>(menu);
        skills.prefabSkillInformation = Prefab<ItemSkillsInformation>("ItemSkillInformation", prefabs);
        skills.prefabSkillActive = Prefab<ItemSkillContainer>("ItemSkill", prefabs);
        skills.itemSelected.sp = new Sprite { name = "Selected" };
        skills.itemActive.sp = new Sprite { name = "Active" };
        skills.itemSelected.colorText = new Color(1, 0.8f, 0.1f);
        skills.itemActive.colorText = new Color(1, 1, 1);
        skills.skillInformation.colorTextEnable = new Color(1, 0.8f, 0.1f);
        skills.skillInformation.colorTextDisable = new Color(0.5f, 0.5f, 0.5f);
        SetCosts(skills.skillInformation.costGold, skills.skillInformation.costGem, skills.skillInformation.costRuby);

        var achievements = Build.Add<AchievementsManager>(menu);
        // Notification is assigned before Fill, so Fill sees it set and keeps it directly under
        // Menu instead of creating one inside the manager's page.
        achievements.Notification = Build.Obj("AchievementsManager.Notification", menu.transform);
        Build.Fill(achievements, "AchievementsManager", menu.transform);
        // Fill skips every field whose name starts with "prefab", so templates are always assigned
        // by hand, before or after it.
        achievements.prefabAchivementActive = Prefab<ItemAchievementContainer>("ItemAchievement", prefabs);
        achievements.FillSliderInProgress = new Sprite { name = "InProgress" };
        achievements.FillSliderCompletedOrCollect = new Sprite { name = "CompletedOrCollect" };
        Label(achievements.scrollView_Resources.btnTab, "RESOURCES");
        Label(achievements.scrollView_Enemies.btnTab, "ENEMIES");
        Label(achievements.scrollView_Campaign.btnTab, "CAMPAIGN");

        var messages = Build.Add<MessagesManager>(menu);
        messages.Notification = Build.Obj("MessagesManager.Notification", menu.transform);
        Build.Fill(messages, "MessagesManager", menu.transform);
        messages.prefabMessage = Prefab<ItemMessageContainer>("ItemMessage", prefabs);

        var ranking = Build.Script<RankingManager>(menu);
        ranking.prefabMap = Prefab<TrackInfoRanking>("ItemRankingTrack", prefabs);
        ranking.prefabHighScore = Prefab<ItemRankingHighScore>("ItemHighScore", prefabs);
        ranking.prefabTotalScore = Prefab<ItemRankingTotalScore>("ItemTotalScore", prefabs);
        ranking.prefabReward = Prefab<ItemRankingReward>("ItemReward", prefabs);
        ranking.prefabHeaderHighScoreReward = Build.Obj("HeaderHighScoreReward", prefabs);
        Build.Text("HeaderHighScoreReward.text", ranking.prefabHeaderHighScoreReward.transform, "HIGH SCORE REWARDS");
        ranking.prefabHeaderTotalScoreReward = Build.Obj("HeaderTotalScoreReward", prefabs);
        Build.Text("HeaderTotalScoreReward.text", ranking.prefabHeaderTotalScoreReward.transform, "TOTAL SCORE REWARDS");
        Label(ranking.scrollRect_ContainerMap.btnTab, "TRACKS");
        Label(ranking.scrollRect_ContainerHighScore.btnTab, "HIGH SCORE");
        Label(ranking.scrollRect_ContainerTotalScore.btnTab, "TOTAL SCORE");
        Label(ranking.scrollRect_ContainerRewards.btnTab, "REWARDS");

        var shop = Build.Script<ShopManager>(menu);
        Build.Text("ShopManager.title", shop.containerMenu.transform, "SHOP");
        var rewardMessage = Build.Script<RewardMessage>(Build.Obj("RewardMessage", root.transform));
        // ItemShopInformation is a project component, so Build.Component also fills it and creates
        // its btn; that button is named ShopManager.freeGold.btn, and "btn" minus its prefix
        // leaves an empty label, which Label then sets.
        var freeGold = (ItemShopInformation)Build.Component(typeof(ItemShopInformation), "ShopManager.freeGold", shop.containerMenu.transform);
        freeGold.amount = 100;
        Label(freeGold.btn, "FREE GOLD");
        // The listener reads freeGold.amount when clicked, so it shows 100, or whatever amount
        // holds at that time.
        freeGold.btn.onClick.AddListener(() => rewardMessage.Btn_Show(freeGold.amount));

        var resources = Build.Add<ResourcesManager>(menu);
        // These four are placed by hand before Fill: the group sits inside the upgrade page, and
        // every field Fill still creates goes under resourcesContainer.
        resources.background = Build.Obj("ResourcesManager.background", menu.transform);
        resources.menuResources = Build.Obj("ResourcesManager.menuResources", menu.transform);
        resources.resourcesContainer = Build.Obj("ResourcesManager.resourcesContainer", resources.menuResources.transform).transform;
        resources.upgradeTowerGroup = Build.Obj("ResourcesManager.upgradeTowerGroup", upgrade.containerMenu.transform).transform;
        Build.Fill(resources, "ResourcesManager", resources.resourcesContainer);

        GameObject checkInObject = Build.Obj("CheckInReward", root.transform);
        var checkIn = Build.Add<CheckInRewardManager>(checkInObject);
        checkIn.containerMenu = Build.Obj("CheckInRewardManager.containerMenu", checkInObject.transform);
        checkIn.containerItems = Build.Obj("CheckInRewardManager.containerItems", checkIn.containerMenu.transform).transform;
        // Seven day items are built by Build.Component, which fills each one and so creates the
        // imgClear whose sprite is set next.
        for (int day = 1; day <= 7; day++)
        {
            var item = (ItemCheckInReward)Build.Component(typeof(ItemCheckInReward), "CheckInRewardManager.day" + day, checkIn.containerItems);
            item.imgClear.sprite = new Sprite { name = "Cleared" };
        }
        // Filled last, so the containerMenu and containerItems already assigned are kept.
        Build.Fill(checkIn, "CheckInRewardManager", checkInObject.transform);

        var rate = Build.Script<RateOnStore>(Build.Obj("RateOnStore", root.transform));
        Build.Text("RateOnStore.text", rate.containerMenu.transform, "Enjoying TD Awaken? Rate us!");
        var logIn = Build.Script<LogInRegister>(Build.Obj("LogInRegister", root.transform));
        logIn.colorMessage = new Color(0.2f, 0.8f, 0.2f);
        logIn.colorErrorMessage = new Color(0.9f, 0.2f, 0.2f);
        // MenuManager is built after the pages, and the tutorial after MenuManager, because the
        // tutorial reads buttons that those Script calls create.
        BuildTools(root.transform);
        Build.Add<SpriteManager>(Build.Obj("SpriteManager", root.transform));
        Build.Script<Url>(Build.Obj("Url", root.transform));
        var menuManager = Build.Script<MenuManager>(Build.Obj("MenuManager", root.transform));
        BuildTutorialHome(root.transform, menuManager, campaing, upgrade, skills, achievements);

        // Activating the root wakes every component under it except the templates under Prefabs.
        root.SetActive(true);
    }

    /// <summary>
    /// Returns the template's GameObject; its T is filled with typeof(T).Name as prefix, under the
    /// template itself.
    /// </summary>
    static GameObject Prefab<T>(string name, Transform prefabs) where T : Component
    {
        GameObject go = Build.Obj(name, prefabs);
        Build.Script<T>(go);
        return go;
    }

    static void Label(Button button, string text)
    {
        // Works for buttons made by Build.Component, whose label text is created as the first
        // child before any other child is added.
        button.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = text;
    }

    static void SetMode(ModesManager.BtnGameMode mode, string label)
    {
        mode.text.text = label;
        mode.activeColor = new Color(1, 1, 1);
        mode.deactiveColor = new Color(0.5f, 0.5f, 0.5f);
    }

    static void SetCosts(object gold, object gem, object ruby)
    {
        // Sets the public IDSpriteAsset field by name on each cost object, whatever its type; an
        // object with no such field makes GetField return null and the call throw.
        foreach (var (cost, id) in new[] { (gold, SpriteKey.gold), (gem, SpriteKey.gem), (ruby, SpriteKey.ruby) })
            cost.GetType().GetField("IDSpriteAsset").SetValue(cost, id);
    }

    // One world of tracks (each a Button with TrackInfo, its stars and padlock) and a second world still to come.
    static void BuildWorlds(CampaingManager campaing)
    {
        Transform titles = campaing.containerWorldsTiles.transform;
        Transform worlds = campaing.containerWorlds.transform;
        Build.Text("World_1.title", titles, "WORLD 1");
        Transform world = Build.Obj("World_1", worlds).transform;
        Type_Stage[] tracks = { Type_Stage.WorldMap_ID_1_Track_01, Type_Stage.WorldMap_ID_1_Track_02, Type_Stage.WorldMap_ID_1_Track_03 };
        for (int i = 0; i < tracks.Length; i++)
        {
            // Names come from i + 1, so i = 0 gives "Track_01"; a tenth track would be
            // "Track_010".
            string name = "Track_0" + (i + 1);
            Button button = Build.Button(name, world);
            var stage = new Stage
            {
                level = Build.Text(name + ".level", button.transform, (i + 1).ToString()),
                typeStage = tracks[i],
                mapID = Map_ID.WorldMap_ID_1,
                starsContainer = Build.Obj(name + ".stars", button.transform).transform,
                Padlock = Build.Image(name + ".padlock", button.transform, "Padlock"),
            };
            // Three star images go into the stars container that the Stage already holds, so they
            // are created after it.
            for (int star = 1; star <= 3; star++)
                Build.Image(name + ".star" + star, stage.starsContainer);
            // TrackInfo is added with Add, and its stage is assigned while the root is still
            // inactive, before its Awake runs.
            Build.Add<TrackInfo>(button.gameObject).trackInfo = stage;
        }
        Build.Text("World_2.title", titles, "WORLD 2 - COMING SOON");
        Build.Obj("World_2", worlds);
    }

    // Settings: account, sound and credits tabs; the settings button is wired to Tools.Show as in the inspector.
    static void BuildTools(Transform root)
    {
        GameObject go = Build.Obj("Tools", root);
        var tools = Build.Add<Tools>(go);
        tools.containerMenu = Build.Obj("Tools.containerMenu", go.transform);
        Transform page = tools.containerMenu.transform;
        tools.TabSelected = new Sprite { name = "TabSelected" };
        tools.TabNotSelected = new Sprite { name = "TabNotSelected" };
        tools.activeTextColor = new Color(1, 1, 1);
        tools.deactiveTextColor = new Color(0.5f, 0.5f, 0.5f);
        // The three tabs are built by hand before Fill at the end, which keeps them and fills only
        // the fields still unassigned inside each menu.
        tools.menu_Account = new Tools.Tools_Account { tab = Tab("Tools.tabAccount", page, "ACCOUNT") };
        // Fill skips generic types, so the slider list is made here and each SliderControl is
        // filled on its own below.
        tools.menu_Sound = new Tools.Tools_Sound { tab = Tab("Tools.tabSound", page, "SOUND"), sliderControl = new List<Tools.SliderControl>() };
        tools.menu_Credit = new Tools.Tools_Credit { tab = Tab("Tools.tabCredit", page, "CREDITS") };
        tools.menu_Sound.containerMenu = Build.Obj("Tools.menu_Sound.containerMenu", page);
        foreach (Type_AudioSource source in new[] { Type_AudioSource.Sound, Type_AudioSource.Music })
        {
            var control = new Tools.SliderControl { type_AudioSource = source };
            // Fill names each control after its audio source, as in Tools.menu_Sound.Sound and
            // Tools.menu_Sound.Music.
            Build.Fill(control, "Tools.menu_Sound." + source, tools.menu_Sound.containerMenu.transform);
            tools.menu_Sound.sliderControl.Add(control);
        }
        tools.menu_Credit.containerMenu = Build.Obj("Tools.menu_Credit.containerMenu", page);
        Build.Text("Tools.menu_Credit.text", tools.menu_Credit.containerMenu.transform, BuildSettings.productName + " " + BuildSettings.bundleVersion);
        Build.Fill(tools, "Tools", go.transform);

        Tools.Tools_Account account = tools.menu_Account;
        Build.Text("Tools.menu_Account.Menu_DeleteSavedData.text", account.Menu_DeleteSavedData.transform, "Delete all saved data?");
        // These buttons were created by Fill under the Tools object; moving them into the
        // confirmation menu makes them hide with it.
        account.btnConfirm_DeleteSavedData.transform.SetParent(account.Menu_DeleteSavedData.transform, false);
        account.btnCancel_DeleteSavedData.transform.SetParent(account.Menu_DeleteSavedData.transform, false);
        Build.Text("Tools.menu_Account.Menu_MessageConfirmationDeleteDataSaved.text", account.Menu_MessageConfirmationDeleteDataSaved.transform, "Saved data deleted.");
        account.btnClose.transform.SetParent(account.Menu_MessageConfirmationDeleteDataSaved.transform, false);

        // The button sits under the scene root, outside the Tools object, and its click calls
        // Tools.Show.
        Build.Button("Tools.btnShow", root, tools.Show);
    }

    // A step's buttons show and hide with it.
    static void Inside(Tutorial.Step_SkipNext step)
    {
        step.btnNext.transform.SetParent(step.gameObject.transform, false);
        step.btnSkip.transform.SetParent(step.gameObject.transform, false);
    }

    static Tools.OnTabClick Tab(string name, Transform parent, string label)
    {
        Button button = Build.Button(name, parent);
        return new Tools.OnTabClick { btnTab = button, tabText = Build.Text(name + ".text", button.transform, label) };
    }

    // The home tutorial: each step points at the real menu button and the page's close button.
    static void BuildTutorialHome(Transform root, MenuManager menu, CampaingManager campaing, UpgradeTowerManager upgrade, SkillsManager skills, AchievementsManager achievements)
    {
        GameObject go = Build.Obj("TutorialHome", root);
        var tutorial = Build.Add<TutorialHome>(go);
        var steps = new TutorialHome.Manager_Tutorial_Home
        {
            step_Campaign = new TutorialHome.Step_Campaign(),
            step_UpgradeTowers = new TutorialHome.Step_UpgradeTowers(),
            step_Skills = new TutorialHome.Step_Skills(),
            step_Achievements = new TutorialHome.Step_Achievements(),
        };
        tutorial.managerTutorialHome = steps;
        var pages = new (Tutorial.Step step, Button open, Button close, string text)[]
        {
            (steps.step_Campaign, menu.btnCampaing, campaing.btnClose, "Play the campaign's tracks to earn stars and gold."),
            (steps.step_UpgradeTowers, menu.btnUpgradeTowers, upgrade.btnClose, "Upgrade your towers with the XP they earn."),
            (steps.step_Skills, menu.btnSkills, skills.btnClose, "Skills make every tower stronger."),
            (steps.step_Achievements, menu.btnAchivements, achievements.btnClose, "Collect the rewards of your achievements."),
        };
        foreach (var page in pages)
        {
            page.step.btnOptionMenu = new Tutorial.BtnGroupAnim { realBtn = page.open };
            page.step.btnBack = new Tutorial.BtnGroupAnim { realBtn = page.close };
            // Each step gets a list with one message because Fill leaves lists alone; the message
            // itself is filled further down.
            page.step.Message = new List<Tutorial.Step_SkipNext> { new Tutorial.Step_SkipNext() };
        }
        // This Fill creates step_Welcome, each step's mainContainerMessage and the btn and anim of
        // each BtnGroupAnim, which the lines below read.
        Build.Fill(tutorial, "TutorialHome", go.transform);
        Build.Text("TutorialHome.step_Welcome.text", steps.step_Welcome.gameObject.transform, "Welcome to TD Awaken!");
        Inside(steps.step_Welcome);
        foreach (var page in pages)
        {
            string prefix = "TutorialHome." + page.step.GetType().Name;
            Tutorial.Step_SkipNext message = page.step.Message[0];
            // The message is filled under its step's message container, which the Fill above
            // created.
            Build.Fill(message, prefix + ".Message", page.step.mainContainerMessage.transform);
            Build.Text(prefix + ".Message.text", message.gameObject.transform, page.text);
            Inside(message);
            foreach (Tutorial.BtnGroupAnim hint in new[] { page.step.btnOptionMenu, page.step.btnBack })
                hint.btn.transform.SetParent(hint.anim.transform, false);
        }
    }
}

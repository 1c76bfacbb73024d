/*
 * Drives the tower upgrade menu. Awake wires the buttons of the nested panels, reads player
 * progress from LoadData and a copy of the tower level table, and then creates one list item per
 * tower plus six locked placeholders. Selecting an item fills the info panel from
 * dictionaryTowerData and computes XP progress; the upgrade button is enabled only at 100%.
 * Confirming an upgrade spends resources, saves, plays the level-up animation and calls Refresh,
 * which rebuilds the dictionary and reselects the same tower. The nested panel classes reach the
 * manager through Singleton<UpgradeTowerManager>.instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using TMPro;

public class UpgradeTowerManager : SimpleMenuPage<UpgradeTowerManager>
{
    /// <summary>
    /// Awake loads a single sheet into this. Tower images are then looked up by the tower's display
    /// name, which is its enum name with underscores replaced by spaces.
    /// </summary>
    SearchSpriteSheet spriteSheet = new SearchSpriteSheet();

    [Header("TowerInformation")]
    public TowerInformation towerInformation;
    [Serializable]
    public class TowerInformation
    {
        public Slider sliderXPRequired;
        public TextMeshProUGUI TMPro_ProgressXPRequired;
        public TextMeshProUGUI TMPro_TypeTower;
        public TextMeshProUGUI TMPro_Name;
        public TextMeshProUGUI TMPro_Lv_Value;
        public TextMeshProUGUI TMPro_Damage_Value;
        public TextMeshProUGUI TMPro_Range_Value;
        public TextMeshProUGUI TMPro_Cooldown_Value;
        public TextMeshProUGUI TMPro_BuildingTime_Value;
        public Button btnUpgrade;

        /// <summary>
        /// These are colour tags rendered by TextMeshPro rich text.
        /// </summary>
        string landTowerType = "<#CF9D19>LAND</color>";
        string airTowerType = "<#008BFFFF>AIR</color>";

        public void Setup()
        {
            btnUpgrade.onClick.AddListener(delegate { btn_Upgrade(); });
        }
        void btn_Upgrade()
        {
            Singleton<UpgradeTowerManager>.instance.upgradeContainer.Show();
        }

        /// <summary>
        /// Land only shows LAND, and land plus air shows "LAND + AIR". Whenever landTower is false
        /// the label is AIR, even if airTower is also false.
        /// </summary>
        public void SetTowerType(bool landTower, bool airTower)
        {
            if (landTower)
            {
                TMPro_TypeTower.text = landTowerType;
                if (airTower)
                {
                    TMPro_TypeTower.text += " + " + airTowerType;
                }
            }
            else
            {
                TMPro_TypeTower.text = airTowerType;
            }
        }
    }


    [Header("ContainerTowers")]
    public GameObject prefabTowerActive;
    public GameObject prefabTowerLocked;
    public Transform contentUpgradeTowers;
    /// <summary>
    /// itemSelected gives the sprite and text colour for the highlighted list entry. itemActive
    /// gives them for every other entry.
    /// </summary>
    public ItemContainerTowers itemSelected;
    public ItemContainerTowers itemActive;
    public ScrollRect scrollRect_ContainerTowers;
    [Serializable]
    public class ItemContainerTowers
    {
        public Sprite sp;
        public Color colorText;
    }


    [Header("Upgrade TowerInformation")]
    public UpgradeContainer upgradeContainer;
    [Serializable]
    public class UpgradeContainer
    {
        public GameObject SubMenu_Upgrade;
        public TextMeshProUGUI TMPro_Lv_Value;
        public TextMeshProUGUI TMPro_Damage_Value;
        public TextMeshProUGUI TMPro_Range_Value;
        public TextMeshProUGUI TMPro_Cooldown_Value;
        public TextMeshProUGUI TMPro_BuildingTime_Value;
        public TextMeshProUGUI TMPro_Lv_NextValue;
        public TextMeshProUGUI TMPro_Damage_NextValue;
        public TextMeshProUGUI TMPro_Range_NextValue;
        public TextMeshProUGUI TMPro_Cooldown_NextValue;
        public TextMeshProUGUI TMPro_BuildingTime_NextValue;
        public CostUpgrade costGold;
        public CostUpgrade costGem;
        public CostUpgrade costRuby;
        public Button btnUpgrade;
        public Button btnCancel;

        /// <summary>
        /// Show assigns both records and btn_Upgrade reads them, so Show must run before the
        /// upgrade button is used.
        /// </summary>
        TowerLv infoTower;
        TowerLv infoTowerNextLv;

        public void SetUp()
        {
            SubMenu_Upgrade.SetActive(false);

            btnUpgrade.onClick.AddListener(delegate { btn_Upgrade(); });
            btnCancel.onClick.AddListener(delegate { btn_Cancel(); });
        }

        public void Show()
        {
            // OnClick_btn_Tower sets infoTowerSelected, so this shows whichever tower was selected
            // last.
            infoTower = Singleton<UpgradeTowerManager>.instance.infoTowerSelected;
            SubMenu_Upgrade.SetActive(true);
            TMPro_Lv_Value.text = infoTower.lvl.ToString();
            TMPro_Damage_Value.text = infoTower.damage.ToString();
            TMPro_Range_Value.text = infoTower.range.ToString();
            TMPro_Cooldown_Value.text = infoTower.cooldown.ToString();
            TMPro_BuildingTime_Value.text = infoTower.buildingTime.ToString();

            // The upgrade button is only shown when a lvl + 1 record exists (see
            // OnClick_btn_Tower), so a match is expected here. SingleOrDefault throws if two
            // records match.
            infoTowerNextLv = Singleton<UpgradeTowerManager>.instance.towerLv.Where(x => x.towerID == infoTower.towerID && x.lvl == infoTower.lvl + 1).SingleOrDefault();
            TMPro_Lv_NextValue.text = infoTowerNextLv.lvl.ToString();
            TMPro_Damage_NextValue.text = infoTowerNextLv.damage.ToString();
            TMPro_Range_NextValue.text = infoTowerNextLv.range.ToString();
            TMPro_Cooldown_NextValue.text = infoTowerNextLv.cooldown.ToString();
            TMPro_BuildingTime_NextValue.text = infoTowerNextLv.buildingTime.ToString();

            // A cost of zero hides that row. The label is the IDSpriteAsset string followed by the
            // amount; for example, a goldCost of 0 hides the gold row.
            if (infoTower.goldCost>0)
            {
                costGold.container.SetActive(true);
                costGold.TMPro_Cost.text = costGold.IDSpriteAsset + infoTower.goldCost.ToString();
            }
            else
            {
                costGold.container.SetActive(false);
            }
            if (infoTower.gemCost > 0)
            {
                costGem.container.SetActive(true);
                costGem.TMPro_Cost.text = costGem.IDSpriteAsset + infoTower.gemCost.ToString();
            }
            else
            {
                costGem.container.SetActive(false);
            }
            if (infoTower.rubyCost > 0)
            {
                costRuby.container.SetActive(true);
                costRuby.TMPro_Cost.text = costRuby.IDSpriteAsset + infoTower.rubyCost.ToString();
            }
            else
            {
                costRuby.container.SetActive(false);
            }

        }

        void btn_Upgrade()
        {
            // The price comes from the current level record, not the next one. All three balances
            // must cover their costs; otherwise nothing is spent.
            if (Singleton<UpgradeTowerManager>.instance.resourcesData.gold >= infoTower.goldCost && Singleton<UpgradeTowerManager>.instance.resourcesData.gem >= infoTower.gemCost && Singleton<UpgradeTowerManager>.instance.resourcesData.ruby >= infoTower.rubyCost)
            {
                // The new level is written and the costs deducted as negative deltas before Save,
                // so the saved state holds both changes.
                LoadData.instance.UpdateLvTowerLvData(infoTowerNextLv.towerID, infoTowerNextLv.lvl);
                LoadData.instance.UpdateResourcesData(-infoTower.goldCost, -infoTower.gemCost, -infoTower.rubyCost);
                LoadData.instance.Save();
                // StartAnimLevelUp also calls the manager's Refresh, so the list and info panel
                // pick up the new level.
                Singleton<UpgradeTowerManager>.instance.informationLevelUp.StartAnimLevelUp(infoTowerNextLv);
                SubMenu_Upgrade.SetActive(false);
                AudioManager.instance.SetAudio2D(Type_Audio.Upgrade);
                ResourcesManager.instance.UpdateInfoResources();
            }
            else
            {
                // Shows only the insufficient-resources panel; the upgrade panel stays open.
                Singleton<UpgradeTowerManager>.instance.insufficientResources.EnableInsufficientResources();
                AudioManager.instance.SetAudio2D(Type_Audio.ButtonClick);
            }
        }

        void btn_Cancel()
        {
            SubMenu_Upgrade.SetActive(false);
        }

    }

    [Serializable]
    public class CostUpgrade
    {
        public GameObject container;
        public TextMeshProUGUI TMPro_Cost;
        public string IDSpriteAsset;
    }



    [Header("Anim Upgrade")]
    public InformationLevelUp informationLevelUp;
    [Serializable]
    public class InformationLevelUp
    {
        public GameObject containerInformationLevelUp;
        public Transform imgLevelUp;

        public TextMeshProUGUI TMPro_Lv_Value;
        public TextMeshProUGUI TMPro_Damage_Value;
        public TextMeshProUGUI TMPro_Range_Value;
        public TextMeshProUGUI TMPro_Cooldown_Value;
        public TextMeshProUGUI TMPro_BuildingTime_Value;

        public Button btnClose;

        bool anim;
        /// <summary>
        /// Degrees subtracted from the z rotation each frame. The speed therefore depends on frame
        /// rate: at 60 frames per second this is 36 degrees per second.
        /// </summary>
        float change = 0.6f;

        public void SetUp()
        {
            containerInformationLevelUp.SetActive(false);

            btnClose.onClick.AddListener(delegate { OnClick_btn_Close(); });
        }

        public void StartAnimLevelUp(TowerLv _infoTowerNextLv)
        {
            containerInformationLevelUp.SetActive(true);
            TMPro_Lv_Value.text = _infoTowerNextLv.lvl.ToString();
            TMPro_Damage_Value.text = _infoTowerNextLv.damage.ToString();
            TMPro_Range_Value.text = _infoTowerNextLv.range.ToString();
            TMPro_Cooldown_Value.text = _infoTowerNextLv.cooldown.ToString();
            TMPro_BuildingTime_Value.text = _infoTowerNextLv.buildingTime.ToString();
            // The coroutine runs on the manager because this nested class is not a MonoBehaviour.
            Singleton<UpgradeTowerManager>.instance.StartCoroutine(Anim());
            // Refresh reloads the data and reselects the tower, so the info panel shows the
            // upgraded level behind this overlay.
            Singleton<UpgradeTowerManager>.instance.Refresh();
        }
        public void StopAnimLevelUp()
        {
            containerInformationLevelUp.SetActive(false);
            anim = false;
        }

        IEnumerator Anim()
        {
            anim = true;
            // The loop exits on the first frame after StopAnimLevelUp clears the anim flag.
            while (anim)
            {
                Vector3 rot = imgLevelUp.rotation.eulerAngles;
                Quaternion newRot = Quaternion.Euler(rot.x, rot.y, rot.z - change);
                imgLevelUp.rotation = newRot;
                yield return null;
            }
        }

        void OnClick_btn_Close()
        {
            StopAnimLevelUp();
        }
    }



    [Header("Insufficient Resources")]
    public InsufficientResources insufficientResources;
    [Serializable]
    public class InsufficientResources
    {
        public GameObject containerInsufficient;
        public Button btnClose;

        public void SetUp()
        {
            DisableInsufficientResources();
            btnClose.onClick.AddListener(delegate { OnClick_btn_Close(); });
        }

        public void EnableInsufficientResources()
        {
            containerInsufficient.SetActive(true);
        }
        public void DisableInsufficientResources()
        {
            containerInsufficient.SetActive(false);
        }

        void OnClick_btn_Close()
        {
            DisableInsufficientResources();
        }
    }


    /// <summary>
    /// OnClick_btn_Tower sets this and UpgradeContainer.Show reads it.
    /// </summary>
    [HideInInspector] public TowerLv infoTowerSelected;

    /// <summary>
    /// Maps each tower type to the record for its current level. Clear empties it and
    /// FillContainerTowers refills it.
    /// </summary>
    Dictionary<Type_Tower, TowerLv> dictionaryTowerData = new Dictionary<Type_Tower, TowerLv>();
    /// <summary>
    /// Items are added in Type_Tower order starting at 0, so an item's index equals its tower
    /// type's integer value. SelectTower and Refresh depend on this.
    /// </summary>
    List<ItemUpgradeTowerInformation> listItem = new List<ItemUpgradeTowerInformation>();

    ItemUpgradeTowerInformation currentItemSelected;

    List<TowerLvData> towerLvData;
    ResourcesData resourcesData;
    List<TowerLv> towerLv;


    /// <summary>
    /// Data must be loaded and the sprite sheet added before FillContainerTowers, which reads both.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        //Setup UI
        towerInformation.Setup();
        upgradeContainer.SetUp();
        informationLevelUp.SetUp();
        insufficientResources.SetUp();

        spriteSheet.AddSheet("Texture/UI/HUD/UI_04");


        LoadTowerData();
        FillContainerTowers();
        FillContainerLockedTowers();
    }

    /// <summary>
    /// Scrolls the list to the top and highlights the first tower before the page is shown.
    /// </summary>
    public override void Show()
    {
        // On a ScrollRect, a verticalNormalizedPosition of 1 is the top of the content.
        Reset();
        SelectTower(0);
        base.Show();
    }

    /// <summary>
    /// Restores the unselected look of the highlighted item, so the next Show starts with no item
    /// highlighted.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (currentItemSelected != null)
        {
            currentItemSelected.containerImg.sprite = itemActive.sp;
            currentItemSelected.TMPro_Name.color = itemActive.colorText;

        }
        currentItemSelected = null;
    }


    void LoadTowerData()
    {
        towerLvData = LoadData.instance.itemDB.towerLvData;
        resourcesData = LoadData.instance.itemDB.resourcesData;
        towerLv = ObjectCopier.Clone(LoadStreamData.instance.itemDBScript.towerLv);
    }

    void FillContainerTowers(bool AddItem = true)
    {
        // The loop count is the number of distinct tower IDs, and i is cast to Type_Tower. For
        // example, 3 distinct IDs give types 0, 1 and 2, so the IDs present must be consecutive
        // from 0.
        for (int i = 0; i < towerLv.Select(x => x.towerID).Distinct().Count(); i++)
        {
            Type_Tower typeTower = (Type_Tower)i;

            // SingleOrDefault gives 0 when no saved record exists, and that is treated as level 1.
            // For example, a tower that was never upgraded shows its level 1 record.
            int lvTower = towerLvData
                        .Where(x => x.towerID == typeTower)
                        .Select(x => x.towerLv).SingleOrDefault();
            if (lvTower == 0) { lvTower = 1; }

            TowerLv towerLvTower = towerLv.Where(x => x.towerID == typeTower && x.lvl == lvTower).SingleOrDefault();

            // Refresh passes false, so only the dictionary is rebuilt and the existing list items
            // are kept.
            if (AddItem)
            {           
                ItemUpgradeTowerInformation _item = Instantiate(prefabTowerActive, contentUpgradeTowers).GetComponent<ItemUpgradeTowerInformation>();
                string str_NameTower = towerLvTower.towerID.ToString().Replace("_", " ");
                _item.TMPro_Name.text = str_NameTower;
                _item.TMPro_TowerInformation.text = towerLvTower.description;
                _item.Img_Tower.sprite = spriteSheet.GetSpriteByName(str_NameTower);
                _item.typeTower = typeTower;
                listItem.Add(_item);
            }

            // Dictionary.Add throws on a duplicate key, so the dictionary must be cleared before a
            // second fill.
            dictionaryTowerData.Add(typeTower, towerLvTower);
        }
    }
    void FillContainerLockedTowers()
    {
        // Six locked placeholders are appended after the real tower items.
        int fillItem = 6;
        for (int i = 0; i < fillItem; i++)
        {
            Instantiate(prefabTowerLocked, contentUpgradeTowers);
        }
    }

    void SelectTower(int _index)
    {
        OnClick_btn_Tower(listItem[_index]);
    }
    /// <summary>
    /// Reads the item's current level record, updates the XP slider, stats and type label, moves
    /// the highlight, and sets the state of the upgrade button.
    /// </summary>
    public void OnClick_btn_Tower(ItemUpgradeTowerInformation item)
    {
        infoTowerSelected = dictionaryTowerData[item.typeTower];

        #region Exp

        // At max level these stay 0; the upgrade button is hidden in that case anyway because no
        // next level exists.
        int xpObtained = 0;
        float progress = 0;
        // The tower is at max level when its level equals the highest lvl listed for that tower;
        // the slider is then hidden.
        if (infoTowerSelected.lvl == towerLv.Where(x => x.towerID == infoTowerSelected.towerID).Max(x => x.lvl))
        {
            towerInformation.sliderXPRequired.gameObject.SetActive(false);
        }
        else
        {
            towerInformation.sliderXPRequired.gameObject.SetActive(true);
            // The saved xp is treated as a running total. The xpRequired of every lower level is
            // subtracted to get the XP earned within the current level. For example, a saved xp of
            // 250 at level 3, with levels 1 and 2 requiring 100 each, leaves 50.
            xpObtained = towerLvData
                        .Where(x => x.towerID == infoTowerSelected.towerID && x.towerLv == infoTowerSelected.lvl)
                        .Select(x => x.xp).SingleOrDefault();
            towerLv
                .Where(x => x.towerID == infoTowerSelected.towerID && x.lvl < infoTowerSelected.lvl).ToList()
                .ForEach(x => { xpObtained -= x.xpRequired; });
            towerInformation.sliderXPRequired.maxValue = infoTowerSelected.xpRequired;
            // Clamped so that surplus or negative XP cannot push the slider outside its 0 to
            // xpRequired range.
            towerInformation.sliderXPRequired.value = Mathf.Clamp(xpObtained, 0, infoTowerSelected.xpRequired);

            // Percentage rounded to one decimal place; 50 of 200 gives 25. Clamping to 0 to 100
            // makes surplus XP show as exactly 100.
            progress = (float)Math.Round((float)(xpObtained * 100) / infoTowerSelected.xpRequired, 1);
            progress = Mathf.Clamp(progress, 0, 100);
            towerInformation.TMPro_ProgressXPRequired.text = progress.ToString() + "%";
        }
        #endregion
        towerInformation.SetTowerType(infoTowerSelected.landTower, infoTowerSelected.airTower);

        towerInformation.TMPro_Name.text = infoTowerSelected.towerID.ToString().Replace("_", " ");
        towerInformation.TMPro_Lv_Value.text = infoTowerSelected.lvl.ToString();
        towerInformation.TMPro_Damage_Value.text = infoTowerSelected.damage.ToString();
        towerInformation.TMPro_Range_Value.text = infoTowerSelected.range.ToString();
        towerInformation.TMPro_Cooldown_Value.text = infoTowerSelected.cooldown.ToString();
        towerInformation.TMPro_BuildingTime_Value.text = infoTowerSelected.buildingTime.ToString();

        // Restores the previous item's unselected look before highlighting the new one.
        if (currentItemSelected != null)
        {
            currentItemSelected.containerImg.sprite = itemActive.sp;
            currentItemSelected.TMPro_Name.color = itemActive.colorText;
        }

        currentItemSelected = item;
        currentItemSelected.containerImg.sprite = itemSelected.sp;
        currentItemSelected.TMPro_Name.color = itemSelected.colorText;


        // The button is shown only when a next-level record exists. It is interactable only when
        // progress is exactly 100 after rounding and clamping, which includes XP above the
        // requirement.
        if (towerLv.Where(x => x.towerID == infoTowerSelected.towerID && x.lvl == infoTowerSelected.lvl+1).SingleOrDefault() != null)
        {
            if (progress == 100.00f)
            {
                towerInformation.btnUpgrade.interactable = true;
            }
            else
            {
                towerInformation.btnUpgrade.interactable = false;
            }

            towerInformation.btnUpgrade.gameObject.SetActive(true);
        }
        else
        {
            towerInformation.btnUpgrade.gameObject.SetActive(false);
        }

    }


    void Reset()
    {
        scrollRect_ContainerTowers.verticalNormalizedPosition = 1;
    }
    /// <summary>
    /// Clear must run first because FillContainerTowers adds keys with Dictionary.Add. The current
    /// item's tower type is then reused as the list index to reselect it.
    /// </summary>
    void Refresh()
    {
        Clear();
        LoadTowerData();
        FillContainerTowers(false);
        SelectTower((int)currentItemSelected.typeTower);
    }

    void Clear()
    {
        dictionaryTowerData.Clear();
    }
}

/*
 * Drives three panels from selectedTile, selectedTower (an existing tower) and newTower (a placed
 * but unpaid preview). A tile tap opens either the tower panel or the build panel. A tower button
 * spawns a preview, and only Confirm charges emerald and binds the tower to the tile. Cancel, or a
 * tap on another tile, removes the preview.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

// The in-stage tower shop: build a tower on an empty tile, then upgrade, sell or change it, paying and refunding emerald.
public class ShopTowerManager : MonoBehaviour
{
    [System.Serializable]
    public class TowerButton
    {
        public Type_Tower towerID;
        public Button btn;
        public TextMeshProUGUI TMPro_Cost;
    }

    [Header("Tiles")]
    public GameObject prefabTileButton;
    public Transform containerTiles;

    [Header("Build")]
    public GameObject containerBuild;
    public List<TowerButton> towerButtons = new List<TowerButton>();
    public GameObject containerConfirm;
    public Button btnConfirm;
    public Button btnCancel;

    [Header("Selected Tower")]
    public GameObject containerTower;
    public TextMeshProUGUI TMPro_TowerName;
    public Button btnUpgrade;
    public TextMeshProUGUI TMPro_UpgradeCost;
    public Button btnSell;
    public TextMeshProUGUI TMPro_Sell;
    public Button btnChange;
    public Button btnClose;

    private TileNode selectedTile;
    /// <summary>
    /// When non-null, a preview stands on selectedTile and has not been paid for yet.
    /// </summary>
    private Tower newTower;
    private Tower selectedTower;

    public static ShopTowerManager instance;

    void Awake()
    {
        instance = this;
        CloseAll();
        // The lambda captures each entry's own x, so every button reports its own towerID.
        towerButtons.ForEach(x => x.btn.onClick.AddListener(() => Btn_Tower(x.towerID)));
        btnConfirm.onClick.AddListener(() => Btn_Confirm());
        btnCancel.onClick.AddListener(() => Btn_Cancel());
        btnUpgrade.onClick.AddListener(() => Btn_Upgrade());
        btnSell.onClick.AddListener(() => Btn_Sell());
        btnChange.onClick.AddListener(() => Btn_Change());
        btnClose.onClick.AddListener(() => Btn_Close());
    }

    void Start()
    {
        towerButtons.ForEach(x => x.TMPro_Cost.text = GetCost(x.towerID).ToString());

        // A touch area over each tile of the map.
        foreach (TileNode tile in FindObjectsOfType(typeof(TileNode)))
        {
            GameObject tileButton = Instantiate(prefabTileButton, containerTiles);
            tileButton.name = tile.name;
            // The foreach variable is fresh on each iteration, so each button's closure keeps its
            // own tile.
            tileButton.GetComponent<Button>().onClick.AddListener(() => OnClickTile(tile));
        }
        CheckTowersToBuild();
    }

    int GetCost(Type_Tower _towerID)
    {
        return ManagerLoadDataUsedInGame.instance.GetCostToBuiltByTowerID(_towerID).costToBuild;
    }

    public void OnClickTile(TileNode _tile)
    {
        // An unconfirmed preview on the previous tile is removed before switching to the new one.
        if (newTower != null)
            Btn_Cancel();
        Deselect();
        CloseAll();

        selectedTile = _tile;
        Tower tower = _tile.GetComponentInChildren<Tower>();
        // A tile shows its tower only when IsEmpty is false and a Tower child is found; otherwise
        // the build panel opens.
        if (!_tile.IsEmpty && tower != null)
        {
            selectedTower = tower;
            selectedTower.OnTowerSelected();
            containerTower.SetActive(true);
            RefreshTowerInformation();
        }
        else
        {
            _tile.IsTouchPosTowerToBuild = true;
            containerBuild.SetActive(true);
            CheckTowersToBuild();
        }
    }

    void Btn_Tower(Type_Tower _towerID)
    {
        if (selectedTile == null)
            return;
        // Choosing another tower type replaces the current preview instead of stacking a second
        // one.
        if (newTower != null)
            newTower.OnCancelTowerCreation();

        newTower = SpawnTower.instance.Spawn(selectedTile.transform, _towerID).GetComponent<Tower>();
        newTower.OnTowerSelected();
        containerConfirm.SetActive(true);
    }

    void Btn_Confirm()
    {
        // Emerald is checked at Confirm, not when the preview is placed, so an unaffordable
        // preview makes Confirm do nothing.
        if (newTower == null || Manager.instance.Emerald < newTower.costToBuild)
            return;

        // newTower is cleared first so that a later tile tap can't cancel a tower that has already
        // been paid for.
        Tower tower = newTower;
        newTower = null;
        tower.OnTowerDeselected();
        Manager.instance.Emerald -= tower.costToBuild;
        tower.SetTileNode(selectedTile);
        selectedTile.IsTouchPosTowerToBuild = false;
        tower.OnConfirmTowerCreation();
        GameResumen.instance.scoreManager.UpdateResourcesUsed(tower.costToBuild);
        CloseAll();
    }

    void Btn_Cancel()
    {
        if (newTower != null)
            newTower.OnCancelTowerCreation();
        newTower = null;
        if (selectedTile != null)
            selectedTile.IsTouchPosTowerToBuild = false;
        CloseAll();
    }

    void Btn_Upgrade()
    {
        if (!CouldBeUpgraded())
            return;

        // The cost is taken before OnUpgradeTower, so both the charge and the resources-used score
        // use the level being paid for.
        int cost = selectedTower.currentTowerLvUpgrade.upgradeCost;
        Manager.instance.Emerald -= cost;
        selectedTower.OnUpgradeTower();
        GameResumen.instance.scoreManager.UpdateResourcesUsed(cost);
        RefreshTowerInformation();
    }

    void Btn_Sell()
    {
        // Selling and changing both refund the current level's obtainedEmeraldForSell; only
        // selling also clears the tile reference.
        Manager.instance.Emerald += selectedTower.currentTowerLvUpgrade.obtainedEmeraldForSell;
        selectedTower.RemoveRefToCurrentTileNode();
        selectedTower.OnSellTower();
        selectedTower = null;
        CloseAll();
    }

    // The tower is taken back for its selling price and the tile offers the towers to build again.
    void Btn_Change()
    {
        TileNode tile = selectedTile;
        Manager.instance.Emerald += selectedTower.currentTowerLvUpgrade.obtainedEmeraldForSell;
        selectedTower.OnChangeTower();
        selectedTower = null;
        CloseAll();
        selectedTile = tile;
        tile.IsTouchPosTowerToBuild = true;
        containerBuild.SetActive(true);
        CheckTowersToBuild();
    }

    void Btn_Close()
    {
        Deselect();
        CloseAll();
    }

    void Deselect()
    {
        if (selectedTower != null)
            selectedTower.OnTowerDeselected();
        selectedTower = null;
    }

    void CloseAll()
    {
        containerBuild.SetActive(false);
        containerConfirm.SetActive(false);
        containerTower.SetActive(false);
    }

    void RefreshTowerInformation()
    {
        TowerUpgrade current = selectedTower.currentTowerLvUpgrade;
        // A towerID named A_B at level 2 shows "A B Lv 2".
        TMPro_TowerName.text = selectedTower.towerID.ToString().Replace("_", " ") + " Lv " + current.lvl;
        // At the last level the label reads MAX and CouldBeUpgraded is false, so the button is
        // disabled.
        TMPro_UpgradeCost.text = current.canUpgrade ? current.upgradeCost.ToString() : "MAX";
        TMPro_Sell.text = current.obtainedEmeraldForSell.ToString();
        CheckIfTowerCouldBeUpgrade();
    }

    bool CouldBeUpgraded()
    {
        // A null selection, no further level or too little emerald each gives false. For example,
        // 40 emerald against an upgradeCost of 50 gives false.
        return selectedTower != null && selectedTower.currentTowerLvUpgrade.canUpgrade && Manager.instance.Emerald >= selectedTower.currentTowerLvUpgrade.upgradeCost;
    }

    public void CheckTowersToBuild()
    {
        // Each button is enabled only while Emerald covers that tower's loaded costToBuild.
        towerButtons.ForEach(x => x.btn.interactable = Manager.instance.Emerald >= GetCost(x.towerID));
    }

    public void CheckIfTowerCouldBeUpgrade()
    {
        btnUpgrade.interactable = CouldBeUpgraded();
    }
}

/*
 * Holds one placed tower's state. SetUp must run before the other calls: it copies base stats from
 * a TowerLv, builds the level 0 upgrade and caches the shoot script and overlay components.
 * Upgrades turn percentage bonuses into absolute damage and range, resize the range image and pass
 * the change to the shoot script and overlays. State handlers show or hide the range image or tear
 * the tower down. SetTileNode and RemoveRefToCurrentTileNode keep the tile's IsEmpty flag matched
 * to occupancy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System;

public class Tower : MonoBehaviour
{
    /// <summary>
    /// Set from GetInstanceID in Awake; Destroy uses it as this tower's key to remove its pool.
    /// </summary>
    [HideInInspector] public int instanceID;
    public Type_Tower towerID;

    public LayerMask collisionMask;
    [HideInInspector] public float bulletSpeed;
    [HideInInspector] public float turnSpeed;
    public int numOfBulletPrefab;

    public Image imgTowerRadius;
    [HideInInspector] public TowerLv towerLv;
    public TowerUpgrade currentTowerLvUpgrade;

    public List<TowerUpgrade> groupUpgradeTower = new List<TowerUpgrade>();

    public int costToBuild;

    TileNode tileNode;
    UITowerLvUpgrade uiTowerLvUpgrade;
    UITowerUpgradeAnimation uITowerUpgradeAnimation;

    Shoot shootScript;

    void Awake()
    {
        instanceID = GetInstanceID();
    }

    #region General

    public void UIVisibility(bool sts)
    {

        imgTowerRadius.enabled = sts;
    }

    #endregion

    #region TileNode

    public void SetTileNode(TileNode _tileNode)
    {
        tileNode = _tileNode;
        tileNode.IsEmpty = false;
    }

    public Transform GetTransformTileNode()
    {
        return tileNode.transform;
    }

    public void RemoveRefToCurrentTileNode()
    {
        tileNode.IsEmpty = true;
        tileNode = null;
    }

    #endregion

    #region UpgradeTower

    public void OnUpgradeTower()
    {
        // Bonuses apply to the base TowerLv values, not the previous level. Base damage 20 with a
        // 25 bonus gives 20 × 1.25 = 25.0, and base range 10 with a 15 bonus gives 11.5, each
        // rounded to one decimal.
        if (currentTowerLvUpgrade.canUpgrade)
        {
            TowerUpgrade nextLvUpgrade = new TowerUpgrade();
            // SingleOrDefault throws if two upgrade entries share the next level number, and
            // yields null if none does.
            nextLvUpgrade.NewTowerUpgrade(groupUpgradeTower.Where(x => x.lvl == currentTowerLvUpgrade.lvl + 1).SingleOrDefault());
            float tmpDamage = nextLvUpgrade.damage;
            tmpDamage = tmpDamage / 100f + 1;

            float tmpRange = nextLvUpgrade.range;
            tmpRange = tmpRange / 100f + 1;

            nextLvUpgrade.damage = (float)Math.Round(towerLv.damage * tmpDamage, 1);
            nextLvUpgrade.range = (float)Math.Round(towerLv.range * tmpRange, 1);

            currentTowerLvUpgrade = nextLvUpgrade;
        }

        // These refreshes run even when canUpgrade is false, and the score gets the xp of the
        // level the tower ends on.
        imgTowerRadius.rectTransform.sizeDelta = new Vector2(currentTowerLvUpgrade.range, currentTowerLvUpgrade.range);
        shootScript.UpdateSetUp();
        uiTowerLvUpgrade.SetLvUpgrade();
        uITowerUpgradeAnimation.Anim();

        GameResumen.instance.scoreManager.UpdateResourcesUsed((int)towerID, currentTowerLvUpgrade.xp);

    }
    
    /// <summary>
    /// Computes the same next level as OnUpgradeTower without applying it, or returns null when no
    /// upgrade is allowed, so a preview matches the real upgrade.
    /// </summary>
    public TowerUpgrade GetNextLevel()
    {
        if (currentTowerLvUpgrade.canUpgrade)
        {
            TowerUpgrade nextLvUpgrade = new TowerUpgrade();
            nextLvUpgrade.NewTowerUpgrade(groupUpgradeTower.Where(x => x.lvl == currentTowerLvUpgrade.lvl + 1).SingleOrDefault());
            float tmpDamage = nextLvUpgrade.damage;
            tmpDamage = tmpDamage / 100f + 1;

            float tmpRange = nextLvUpgrade.range;
            tmpRange = tmpRange / 100f + 1;

            nextLvUpgrade.damage = (float)Math.Round(towerLv.damage * tmpDamage, 1);
            nextLvUpgrade.range = (float)Math.Round(towerLv.range * tmpRange, 1);
            return nextLvUpgrade;
        }

        return null;
    }

    #endregion

    #region Tower States

    public void OnConfirmTowerCreation()
    {
        shootScript.SetUpShootScript();
        // The build bar runs for the base building time and is handed WaitingForNextShoot as the
        // state to enter afterwards.
        GetComponent<BuildBarAnimation>().SetUpAnimation(State_Tower.WaitingForNextShoot, towerLv.buildingTime,false);
    }

    public void OnChangeTower()
    {
        Destroy();
    }

    public void OnTowerDeselected()
    {
        UIVisibility(false);
    }

    public void OnTowerSelected()
    {
        UIVisibility(true);
    }

    public void OnSellTower()
    {
        UIVisibility(false);
        Destroy();

    }

    public void OnCancelTowerCreation()
    {
        Destroy();
    }
    #endregion

    /// <summary>
    /// The pool is removed and the shoot script frees its own objects before the tower's GameObject
    /// goes.
    /// </summary>
    public void Destroy()
    {
        PoolManager.instance.RemoveFromPool(instanceID);
        shootScript.Destroy();
        Destroy(gameObject);
    }
    #region SetUp

    public void SetUp(TowerLv _towerLv, List<TowerUpgrade> _towerUpgrade, CostToBuildTower _costToBuildTower)
    {
        towerLv = _towerLv;

        //Set up towerLv
        bulletSpeed = _towerLv.bulletSpeed;
        turnSpeed = _towerLv.turnSpeed;

        //Set up towerlv anim the upgrade.
        groupUpgradeTower = new List<TowerUpgrade>(_towerUpgrade);

        //Reinitialize current upgrade.

        TowerUpgrade tmpTowerUpgrade = new TowerUpgrade();
        // The level 0 entry is copied, then its damage and range are replaced with the base values
        // so the level stores absolute numbers.
        tmpTowerUpgrade.NewTowerUpgrade(groupUpgradeTower.Where(x => x.lvl == 0).SingleOrDefault());

        tmpTowerUpgrade.damage = towerLv.damage;
        tmpTowerUpgrade.range = towerLv.range;

        currentTowerLvUpgrade = tmpTowerUpgrade;

        costToBuild = _costToBuildTower.costToBuild;


        //Set up img radius.
        imgTowerRadius.rectTransform.sizeDelta = new Vector2(_towerLv.range, _towerLv.range);

        // SetUp the overlay animation.
        uiTowerLvUpgrade = GetComponent<UITowerLvUpgrade>();
        uiTowerLvUpgrade.SetUpTowerLvUpgrade();

        uITowerUpgradeAnimation = GetComponent<UITowerUpgradeAnimation>();

        shootScript = GetComponent<Shoot>();

        // Build xp goes to the resources-used score under the tower type's integer value.
        GameResumen.instance.scoreManager.UpdateResourcesUsed((int)towerID, _costToBuildTower.xp);
    }

    #endregion
}

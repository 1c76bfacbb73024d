/*
 * Shows the tower's upgrade level as lit pips. Tower.SetUp calls SetUpTowerLvUpgrade once, which
 * collects and hides the pip images and then draws the current level. OnUpgradeTower calls
 * SetLvUpgrade again after each upgrade.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITowerLvUpgrade : MonoBehaviour
{
    Tower tower;
    public Transform containerLv;
    List<Image> listImage = new List<Image>();

    public void SetUpTowerLvUpgrade()
    {
        tower = GetComponent<Tower>();
        FillImagesLv();
        SetLvUpgrade();
    }

    #region SetLvUpgrade
    private void FillImagesLv()
    {
        // Each child of containerLv must itself have a first child carrying an Image.
        for (int i = 0; i < containerLv.childCount; i++)
        {
            //get components image in childs.
            Image tmpImage = containerLv.GetChild(i).GetChild(0).GetComponent<Image>();
            tmpImage.enabled = false;
            listImage.Add(tmpImage);
        }
    }

    public void SetLvUpgrade()
    {
        int lvUpgrade = tower.currentTowerLvUpgrade.lvl;

        // Level 0 shows no pips at all, so the whole container is hidden.
        if (lvUpgrade == 0)
        {
            containerLv.gameObject.SetActive(false);
            return;
        }

        for (int i = 0; i < listImage.Count; i++)
        {

            // The first lvl images light up: at level 2 with five pips, indexes 0 and 1 are on and
            // 2 to 4 are off.
            if (i < lvUpgrade)
            {
                listImage[i].enabled = true;
            }
            else
            {
                listImage[i].enabled = false;
            }

        }
        containerLv.gameObject.SetActive(true);
    }

    #endregion
}

/*
 * Wires a tower entry's button so that a press hands the whole entry to UpgradeTowerManager, not
 * just its tower type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ItemUpgradeTowerInformation : MonoBehaviour
{

    public TextMeshProUGUI TMPro_Name;
    public Image containerImg;
    public Image Img_Tower;
    public TextMeshProUGUI TMPro_TowerInformation;
    public Button btnTower;

    /// <summary>
    /// Hidden from the Inspector; nothing in this class assigns it.
    /// </summary>
    [HideInInspector]
    public Type_Tower typeTower;

    private void Awake()
    {
        btnTower.onClick.AddListener(() => { btn_Tower(); } );
    }

    void btn_Tower()
    {
        UpgradeTowerManager.instance.OnClick_btn_Tower(this);
    }

}

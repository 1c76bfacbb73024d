/*
 * Skill slot button: SetUp caches the button's Image and routes each click to SkillsManager,
 * passing this slot.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class ItemSkillContainer : MonoBehaviour
{
    [Header("TMPro")]
    public TextMeshProUGUI TMPro_Lv;

    [Header("Button")]
    public Button btnSkill;

    [Header("Image")]
    public Image Img_Skill;

    [HideInInspector]
    public Image containerImg;
    [HideInInspector]
    public Type_Skill typeSkill;

    // Starts
    public void SetUp()
    {
        containerImg = btnSkill.GetComponent<Image>();
        // SetUp must run before clicks reach SkillsManager.
        btnSkill.onClick.AddListener(() => btn_Skill());
    }

    // Btns
    void btn_Skill()
    {
        Singleton<SkillsManager>.instance.OnClick_btn_Skill(this);
    }
}

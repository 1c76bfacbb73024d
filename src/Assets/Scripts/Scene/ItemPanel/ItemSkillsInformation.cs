/*
 * Holds the TextMeshPro label for a skill level description; no behavior.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class ItemSkillsInformation : MonoBehaviour
{
    [Header("TMPro")]
    public TextMeshProUGUI TMPro_DescriptionLv;
}

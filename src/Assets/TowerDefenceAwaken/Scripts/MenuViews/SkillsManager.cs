/*
 * Runs the skills upgrade page. Start reads saved skill levels and the skill table, then builds
 * one button per skill type and one description row per level above zero. Selecting a skill fills
 * the name, level descriptions, costs and upgrade button from the table row for its saved level.
 * The upgrade handler checks resources against that row's costs and saves the next level. Refresh
 * then clears the lookup, reloads data, relabels the buttons in place and reselects the same
 * skill. Both listItem and the loops are indexed by Type_Skill number, so their orders must match.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class SkillsManager : SimpleMenuPage <SkillsManager> {

	[Header ("SkillsInformation")]
	public GameObject			prefabSkillInformation;
	public Transform			contentSkillsInformation;
	public SkillsInformation	skillInformation;

	[Header ("ContainerSkills")]
	public GameObject				prefabSkillActive;
	public Transform				contentSkills;
	public ItemContainerSkillsPhases	itemSelected;
	public ItemContainerSkillsPhases	itemActive;
	public ScrollRect			scrollRect_ContainerSkills;

	[Header ("Insufficient Resources")]
	public InsufficientResources insufficientResources;

	private InformationLevelUp	informationLevelUp = new InformationLevelUp();
	[HideInInspector]
	public SkillInfo					infoSkillSelected;

	private ItemSkillContainer			currentItemSelected;
	private ResourcesData 					resourcesData;
	private List<SkillData>					skillData;
	private List<SkillInfo> 				skillInfo;
	/// <summary>
	/// Maps each skill type to the table row for its current saved level; Add throws on a repeated
	/// key, so this must be cleared before it is filled again.
	/// </summary>
	private Dictionary<Type_Skill, SkillInfo> dictionarySkill = new Dictionary<Type_Skill, SkillInfo> ();
	/// <summary>
	/// Buttons in creation order, so index i holds the item for (Type_Skill)i.
	/// </summary>
	private List<ItemSkillContainer>		listItem = new List<ItemSkillContainer>();

	// *********************************************************
	// Init Units
	// *********************************************************
	public override void Awake () {
		base.Awake ();
		skillInformation.Setup ();
		insufficientResources.SetUp ();
	}

	void Start () {
		LoadSkillsData ();
		FillContainerSkills ();
		FillContainerInformationSkills ();
	}

	void LoadSkillsData () {
		resourcesData 	= LoadData.instance.itemDB.resourcesData;
		skillData 	= LoadData.instance.itemDB.skillData;
		// The skill table goes through ObjectCopier.Clone and is read again on every Refresh.
		skillInfo 	= ObjectCopier.Clone (LoadStreamData.instance.itemDBScript.skillInfo);
	}

	public override void Show () {
		// Each opening starts at the top of the list with the first skill selected.
		Reset ();
		SelectSkill (0);
		base.Show ();
	}

	public override void Close () 
	{
		base.Close ();
		// Puts the highlighted button back to its unselected look so it does not stay highlighted
		// after closing.
		if (currentItemSelected != null) {
			currentItemSelected.containerImg.sprite = itemActive.sp;
			currentItemSelected.TMPro_Lv.color = itemActive.colorText;
		}
		currentItemSelected = null;
	}

	// *********************************************************
	// Fill Data Skills
	// *********************************************************
	void FillContainerSkills (bool addItem = true) 
	{
		// The bound is the number of distinct skill types in the table, and i is cast to
		// Type_Skill, so enum values must run from 0 without gaps.
		for (int i = 0; i < skillInfo.Select (x => x.typeSkill).Distinct ().Count (); i++) 
		{
			Type_Skill typeSkill = (Type_Skill) i;
			// Saved level of this skill; a skill with no save entry gets 0.
			int lvSkill = skillData.Where (x => x.skillID == typeSkill).Select (x => x.skillLv).SingleOrDefault ();
			// Number of distinct levels in the table: with levels 0 to 3 this is 4, so a saved
			// level of 2 shows as "2/3".
			int totalCount = skillInfo.Where (x => x.typeSkill == typeSkill).Select (x => x.lvl).Distinct ().Count ();
			// Table row for the current level, whose costs are the price of the next upgrade; a
			// row must exist, since its fields are read below.
			SkillInfo skillLevelInfo = skillInfo.Where (x => x.typeSkill == typeSkill).Where (x => x.lvl == lvSkill).SingleOrDefault ();

			if (addItem)
			{
				ItemSkillContainer containerSkillItem = Instantiate (prefabSkillActive, contentSkills).GetComponent <ItemSkillContainer> ();
				containerSkillItem.SetUp ();
				string skillName = skillLevelInfo.typeSkill.ToString();
				containerSkillItem.Img_Skill.sprite = SpriteManager.instance.GetSpriteByName (skillName);
				containerSkillItem.TMPro_Lv.text = lvSkill.ToString () + "/" + (totalCount-1).ToString ();
				containerSkillItem.typeSkill = typeSkill;
				listItem.Add (containerSkillItem);
			}
			else
			{
				// On refresh the existing button at index i is relabelled instead of a new one
				// being created.
				listItem [i].TMPro_Lv.text = lvSkill.ToString () + "/" + (totalCount-1).ToString ();
			}

			dictionarySkill.Add (typeSkill, skillLevelInfo);
		}
	}

	void FillContainerInformationSkills () 
	{
		// Keys run from 1 to the distinct-level count minus one across all skills, matching real
		// levels only when they are numbered from 0 without gaps; level 0 text goes to
		// TMPro_Description instead.
		for (int i = 0; i < skillInfo.Select (x => x.lvl).Distinct ().Count (); i ++) 
		{
			if (i > 0) 
			{
				TextMeshProUGUI TMPro_LvDescr =
					Instantiate (prefabSkillInformation, contentSkillsInformation).transform.GetChild (0).GetComponent <TextMeshProUGUI> ();
				skillInformation.dictionary_TMProLvDescr.Add (i, TMPro_LvDescr);
			}
		}
	}

	void SelectSkill (int _index) {
		// Selecting by index reuses the click handler, so _index must be within listItem.
		OnClick_btn_Skill (listItem [_index]);
	}

	// *********************************************************
	// OnClick Button Skill
	// *********************************************************
	public void OnClick_btn_Skill (ItemSkillContainer item) 
	{
		// The row for the skill's saved level, taken from dictionarySkill as filled in
		// FillContainerSkills.
		infoSkillSelected = dictionarySkill [item.typeSkill];
		skillInformation.TMPro_Name.text = infoSkillSelected.category.ToString ();
	
		// Level 0's description fills the main text, and each higher level fills its own row, with
		// only the current level in the enabled color.
		for (int i = 0; i < skillInfo.Where (x => x.typeSkill == infoSkillSelected.typeSkill).Select (x => x.lvl).Distinct ().Count (); i ++) 
		{
			if (i > 0) 
			{
				skillInformation.dictionary_TMProLvDescr [i].text = 
					skillInfo.Where (x => x.typeSkill == infoSkillSelected.typeSkill).Where (x => x.lvl == i).SingleOrDefault ().description;

				if (i == infoSkillSelected.lvl) {
					skillInformation.dictionary_TMProLvDescr [i].color = skillInformation.colorTextEnable;
				} else {
					skillInformation.dictionary_TMProLvDescr [i].color = skillInformation.colorTextDisable;
				}
			}
			else
			{
				skillInformation.TMPro_Description.text =
					skillInfo.Where (x => x.typeSkill == infoSkillSelected.typeSkill).Where (x => x.lvl == i).SingleOrDefault ().description;
			}
		}

		// Each cost block shows only when that cost is above zero; its text is the block's
		// IDSpriteAsset prefix followed by the amount.
		if (infoSkillSelected.goldCost > 0) 
		{
			skillInformation.costGold.container.SetActive (true);
			skillInformation.costGold.TMPro_Cost.text = skillInformation.costGold.IDSpriteAsset + infoSkillSelected.goldCost.ToString ();
		}
		else 
		{
			skillInformation.costGold.container.SetActive (false);
		}

		if (infoSkillSelected.gemCost > 0) 
		{
			skillInformation.costGem.container.SetActive (true);
			skillInformation.costGem.TMPro_Cost.text = skillInformation.costGem.IDSpriteAsset + infoSkillSelected.gemCost.ToString ();
		}
		else 
		{
			skillInformation.costGem.container.SetActive (false);
		}

		if (infoSkillSelected.rubyCost > 0) 
		{
			skillInformation.costRuby.container.SetActive (true);
			skillInformation.costRuby.TMPro_Cost.text = skillInformation.costRuby.IDSpriteAsset + infoSkillSelected.rubyCost.ToString ();
		}
		else 
		{
			skillInformation.costRuby.container.SetActive (false);
		}

		// The previously selected button goes back to its unselected look before the new one is
		// highlighted.
		if (currentItemSelected != null) 
		{
			currentItemSelected.containerImg.sprite = itemActive.sp;
			currentItemSelected.TMPro_Lv.color = itemActive.colorText;
		}

		currentItemSelected = item;
		currentItemSelected.containerImg.sprite = itemSelected.sp;
		currentItemSelected.TMPro_Lv.color = itemSelected.colorText;

		// The upgrade button and costs show only when the table has a row for the next level, so
		// at the top level both are hidden.
		if (skillInfo.Where (x => x.typeSkill == infoSkillSelected.typeSkill).Where (x => x.lvl == infoSkillSelected.lvl + 1).SingleOrDefault () != null) 
		{
			skillInformation.btnUpgrade.gameObject.SetActive (true);
			skillInformation.groupCost.SetActive (true);
		}
		else 
		{
			skillInformation.btnUpgrade.gameObject.SetActive (false);
			skillInformation.groupCost.SetActive (false);
		}

	}

	// *********************************************************
	// Reset
	// *********************************************************
	void Reset () {
		// 1 is the top of a vertical ScrollRect.
		scrollRect_ContainerSkills.verticalNormalizedPosition = 1;
	}

	// *********************************************************
	// Refresh
	// *********************************************************
	void Refresh () 
	{
		Clear ();
		LoadSkillsData ();
		FillContainerSkills (false);
		// The enum value doubles as the listItem index, and currentItemSelected must be set, which
		// holds after an upgrade on the selected skill.
		SelectSkill ((int)currentItemSelected.typeSkill);
	}

	void Clear () {
		dictionarySkill.Clear ();
	}

	// *********************************************************
	// Skills Information
	// *********************************************************
	[System.Serializable]
	public class SkillsInformation 
	{
		public TextMeshProUGUI 			TMPro_Name;
		public TextMeshProUGUI 			TMPro_Description;
		public GameObject				groupCost;
		public CostUpgrade				costGold;
		public CostUpgrade				costGem;
		public CostUpgrade				costRuby;
		public Color 					colorTextDisable;
		public Color 					colorTextEnable;
		public Button 					btnUpgrade;
		public Dictionary<int, TextMeshProUGUI> dictionary_TMProLvDescr = new Dictionary<int, TextMeshProUGUI> ();

		public void Setup () 
		{
			btnUpgrade.onClick.AddListener (() => {btn_Upgrade ();});
		}

		void btn_Upgrade () 
		{
			// The page's private fields are reached through Singleton<SkillsManager>.instance; all
			// three resources must cover the current row's costs.
			if (Singleton<SkillsManager>.instance.resourcesData.gold >= Singleton<SkillsManager>.instance.infoSkillSelected.goldCost &&
				Singleton<SkillsManager>.instance.resourcesData.gem >= Singleton<SkillsManager>.instance.infoSkillSelected.gemCost &&
				Singleton<SkillsManager>.instance.resourcesData.ruby >= Singleton<SkillsManager>.instance.infoSkillSelected.rubyCost) 
			{
				// Stores the next level and subtracts the costs as negative amounts before saving;
				// Refresh then rereads that data, and this order is what makes the new level show.
				LoadData.instance.UpdateSkillData (Singleton<SkillsManager>.instance.infoSkillSelected.typeSkill, Singleton<SkillsManager>.instance.infoSkillSelected.lvl+1);
				LoadData.instance.UpdateResourcesData (-Singleton<SkillsManager>.instance.infoSkillSelected.goldCost, -Singleton<SkillsManager>.instance.infoSkillSelected.gemCost, -Singleton<SkillsManager>.instance.infoSkillSelected.rubyCost);
				LoadData.instance.Save ();
				Singleton<SkillsManager>.instance.informationLevelUp.UpdateSkill ();
				AudioManager.instance.SetAudio2D (Type_Audio.Upgrade);
				ResourcesManager.instance.UpdateInfoResources ();
			}
			else 
			{
				// Being short on any one resource shows the panel and changes nothing.
				Singleton<SkillsManager>.instance.insufficientResources.EnableInsufficientResources ();
				AudioManager.instance.SetAudio2D (Type_Audio.ButtonClick);
			}
		}
	}

	// *********************************************************
	// InformationLevelUp
	// *********************************************************
	[System.Serializable]
	public class InformationLevelUp 
	{
		/// <summary>
		/// Goes to Refresh, which relabels the buttons and reselects the current skill.
		/// </summary>
		public void UpdateSkill () {
			Singleton<SkillsManager>.instance.Refresh ();	
		}
	}

	// *********************************************************
	// Insufficient Resources
	// *********************************************************
	[System.Serializable]
	public class InsufficientResources
	{
		public GameObject containerInsufficient;
		public Button btnClose;

		public void SetUp () 
		{
			DisableInsufficientResources ();
			btnClose.onClick.AddListener (() => {OnClick_btn_Close ();});
		}

		public void EnableInsufficientResources () {
			containerInsufficient.SetActive (true);
		}

		public void DisableInsufficientResources () {
			containerInsufficient.SetActive (false);
		}

		void OnClick_btn_Close () {
			DisableInsufficientResources ();
		}
	}

	[System.Serializable]
	public class ItemContainerSkillsPhases
	{
		/// <summary>
		/// Sprite and text color a skill button uses in one state, selected or unselected.
		/// </summary>
		public Sprite	sp;
		public Color 	colorText;
	}

	[System.Serializable]
	public class CostUpgrade
	{
		public GameObject container;
		public TextMeshProUGUI TMPro_Cost;
		public string IDSpriteAsset;
	}
}

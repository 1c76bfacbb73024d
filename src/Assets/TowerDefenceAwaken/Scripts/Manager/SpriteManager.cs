/*
 * Loads six sprite sheets from resource paths into one searchable sheet on Awake, then returns
 * sprites by name through a static instance.
 */
using UnityEngine;

public class SpriteManager : MonoBehaviour {

	public static SpriteManager instance;

	SearchSpriteSheet spriteSheet = new SearchSpriteSheet ();

	void Awake () {
		instance = this;
		spriteSheet.AddSheet ("Texture/UI/HUD/Skills");
		spriteSheet.AddSheet ("Texture/UI/HUD/Stages");
		spriteSheet.AddSheet ("Texture/UI/HUD/Stages_01");
		spriteSheet.AddSheet ("Texture/UI/HUD/Stages_02");
		spriteSheet.AddSheet ("Texture/UI/HUD/Stages_03");
		spriteSheet.AddSheet ("Texture/UI/HUD/Resources");
	}

	/// <summary>
	/// Lookup goes through instance, which Awake sets, so callers must run after this object's
	/// Awake.
	/// </summary>
	public Sprite GetSpriteByName (string name) {
		return spriteSheet.GetSpriteByName (name);
	}
}

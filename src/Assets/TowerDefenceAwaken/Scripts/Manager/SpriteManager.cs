using UnityEngine;

public class SpriteManager : MonoBehaviour {

	public static SpriteManager instance;

	SearchSpriteSheet spritSheet = new SearchSpriteSheet ();

	void Awake () {
		instance = this;
		spritSheet.AddSheet ("Texture/UI/HUD/Skills");
		spritSheet.AddSheet ("Texture/UI/HUD/Stages");
		spritSheet.AddSheet ("Texture/UI/HUD/Stages_01");
		spritSheet.AddSheet ("Texture/UI/HUD/Stages_02");
		spritSheet.AddSheet ("Texture/UI/HUD/Stages_03");
		spritSheet.AddSheet ("Texture/UI/HUD/Resources");
	}

	public Sprite GetSpriteByName (string name) {
		return spritSheet.GetSpriteByName (name);
	}
}

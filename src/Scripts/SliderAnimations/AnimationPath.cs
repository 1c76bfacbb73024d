/*
 * Animates the arrow sprites of the active path as a repeating wave, and freezes them into a fixed
 * look while the game is paused. Start loads one sprite per Type_Arrow value, collects each path's
 * arrow renderers, sets them all empty and runs Animate. SetUpEvents, called from TimeManager,
 * connects the pause handlers. Writing newPathIDActive switches paths only after the current sweep
 * and its delay finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationPath : MonoBehaviour {

	public Transform mainContainer;
	private int pathIDActive;

	[HideInInspector]
	public int newPathIDActive;
	public static AnimationPath instance;

	private List<Sprite> listSprite = new List<Sprite>();
	private Dictionary<int, List<SpriteRenderer>> listArrow = new Dictionary<int, List<SpriteRenderer>>();
	private float delay = 3.5f;
	private SearchSpriteSheet spriteSheet = new SearchSpriteSheet();

	public enum Type_Arrow
	{
		Path_Arrow_Phase01,
		Path_Arrow_Phase02,
		Path_Arrow_Phase03,
		Path_Arrow_Phase04,
		Path_Arrow_Empty
	}

	void Start ()
	{
		instance = this;
		FillSprites ();
		FillContainer ();
		StartCoroutine (Animate ());
	}

	public void SetUpEvents ()
	{
		TimeManager.instance.EventPause += OnPause;
		TimeManager.instance.EventResume += OnResume;
	}

	private bool CheckIfIndexIsValid (int index)
	{
		return index >= 0 && index < listArrow [pathIDActive].Count;
	}

	void FillSprites ()
	{
		spriteSheet.AddSheet ("Texture/UI/HUD/UI");
		for (int i = 0; i < System.Enum.GetValues(typeof(Type_Arrow)).Length; i++) {
			// Sprites are added in enum order, so a listSprite index equals the Type_Arrow value
			// that ChangeImg casts to int.
			listSprite.Add(spriteSheet.GetSpriteByName (((Type_Arrow)i).ToString()));
		}
	}

	void FillContainer ()
	{
		//Defino los path en la variable path
		List<Transform> listAuxPath = new List<Transform> ();
		for (int i = 0; i < mainContainer.childCount; i++) {
			listAuxPath.Add (mainContainer.GetChild (i));
		}
		//Defino las flechas de cada path
		for (int i = 0; i < listAuxPath.Count; i++) {	
			// Key i is the i-th child of mainContainer, and each child of that path supplies one
			// arrow renderer.
			listArrow.Add (i, new List<SpriteRenderer> ());
			for (int j = 0; j < listAuxPath [i].childCount; j++) {
				SpriteRenderer auxComponent = listAuxPath [i].GetChild (j).GetComponent<SpriteRenderer> ();
				listArrow[i].Add(auxComponent);
			}
		}

		//Inicializo todos los arrow en empty
		foreach (KeyValuePair<int, List<SpriteRenderer>> auxListPath in listArrow) {
			ChangeImg (auxListPath.Key, Type_Arrow.Path_Arrow_Empty);
		}
	}

	IEnumerator Animate ()
	{
		List<SpriteRenderer> auxListPathArrow = new List<SpriteRenderer> ();		
		while (true) {			
			auxListPathArrow = listArrow [pathIDActive];

			//Realizo la animación
			for (int i = 0; i < auxListPathArrow.Count - 1 + listSprite.Count; i++) {
				for (int j = 0; j < listSprite.Count; j++) {
					if (CheckIfIndexIsValid (i - j)) {
						auxListPathArrow [i - j].sprite = listSprite [j];
					}
				}
				//Espera entre cada arrow
				yield return new WaitForSeconds (0.15f);
			}
			// Both waits use scaled time, so they stall at timeScale 0 and run ten times faster
			// during fast-forward.
			yield return new WaitForSeconds (delay);
			pathIDActive = newPathIDActive;
		}
	}

	private void OnPause ()
	{
		ChangeImg (pathIDActive, Type_Arrow.Path_Arrow_Phase03);
	}

	private void OnResume ()
	{
		ChangeImg (pathIDActive, Type_Arrow.Path_Arrow_Empty);
	}

	private void ChangeImg (int pathID, Type_Arrow index)
	{
		int value = (int)index;
		foreach (SpriteRenderer auxSprite in listArrow[pathID]) {
			auxSprite.sprite = listSprite [value];
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

public class Waypoints : MonoBehaviour {

	/// <summary>
	/// Static so other scripts read the points without a reference; each Awake replaces both
	/// tables.
	/// </summary>
	public static Dictionary<int, List<Transform>> flyPoints = new Dictionary<int, List<Transform>> ();
	public static Dictionary<int, List<Transform>> groundPoints = new Dictionary<int, List<Transform>> ();
	public Transform holderFlyPoints;
	public Transform holderGroundPoints;

	void Awake ()
	{
		flyPoints = AddPoints (holderFlyPoints);
		groundPoints = AddPoints (holderGroundPoints);
	}

	Dictionary<int, List<Transform>> AddPoints (Transform container)
	{
		//Relleno una lista temporal con los hijos del container (cada Path en sí)
		List<Transform> listAuxPath = new List<Transform> ();		
		//Creo el diccionario que voy a retornar
		Dictionary<int, List<Transform>> returnPoints = new Dictionary<int, List<Transform>> ();

		for (int i = 0; i < container.childCount; i++) {
			listAuxPath.Add (container.GetChild (i));
		}
		for (int i = 0; i < listAuxPath.Count; i++) {	
			//la llave del diccionario corresponde a un número de path
			returnPoints.Add (i, new List<Transform> ());
			//el value del diccionario es una lista de puntos por donde atraviesa el path
			for (int j = 0; j < listAuxPath [i].childCount; j++) {
				returnPoints [i].Add (listAuxPath [i].GetChild (j));
			}
		}
		return returnPoints;
	}
}

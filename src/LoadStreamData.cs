/*
 * Scene-persistent singleton exposing itemDBScript, whose adsUnityInfo table AdvertisementData
 * sums for ad thresholds.
 */
using UnityEngine;

public class LoadStreamData : MonoBehaviour
{
	public ItemStreamDatabaseScript itemDBScript;

	public static LoadStreamData instance;

	void Awake()
	{
		if (!instance)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
}

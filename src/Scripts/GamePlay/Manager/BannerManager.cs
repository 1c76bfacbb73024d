/*
 * Both end-of-game banners are hidden on Awake, and each is shown by its own call; nothing here
 * hides them again.
 */
using UnityEngine;

public class BannerManager : MonoBehaviour
{
    public GameObject bannerGameOver;
    public GameObject bannerPlayerWins;

    public static BannerManager instance;

    void Awake()
    {
        instance = this;
        bannerGameOver.SetActive(false);
        bannerPlayerWins.SetActive(false);
    }

    public void OnGameIsOver()
    {
        bannerGameOver.SetActive(true);
    }

    public void OnPlayerWins()
    {
        bannerPlayerWins.SetActive(true);
    }
}

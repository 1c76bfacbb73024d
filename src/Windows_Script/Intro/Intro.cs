/*
 * Waits one second after the scene starts, then runs the three LoadData loading steps in order and
 * opens the Home scene with the Home audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class Intro : MonoBehaviour
{
    float waitForSecondsBeforeAnim = 1.0f;

    void Start()
    {
        StartCoroutine(AnimIntro());
    }

    IEnumerator AnimIntro()
    {
        yield return new WaitForSeconds(waitForSecondsBeforeAnim);

        LoadData.instance.LoadInformation();
        LoadData.instance.CheckResetInfo();
        LoadData.instance.ProcessLoadInformation();        

        NewScene.instance.LoadScene(Type_Scene.Home.ToString(),Type_Audio.Home, true);
    }
}

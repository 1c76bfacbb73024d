/*
 * Runs the in-game tutorial once. On Awake it checks saved progress and either shows the container
 * and plays four steps in sequence, or only hides the container. Finishing the last step or
 * pressing any skip button leads to Tutorial_Done, which records and saves completion and then
 * starts the game and the portal animation. The first step pulses the opacity of a tap hint while
 * it waits; the other three are plain next-button messages.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TutorialGame : Tutorial
{

    public GameObject container;
    public Manager_Tutorial_Game managerTutorialGame;

    void Awake()
    {
        if (!LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Game_Tutorial))
        {
            // Assigned before the tutorial starts, because every step launches its coroutines
            // through this static field.
            instance = this;
           Start_Game_Tutorial();
        }
        else
        {
            // On this path the container is only hidden; StartGame is not called from this class.
            DisableAll();
        }
    }

    public override void Btn_Skip()
    {
        // Skipping ends the whole tutorial at once, with the same saving and game start as
        // finishing normally.
        Tutorial_Done();
    }

    void Start_Game_Tutorial()
    {
        container.SetActive(true);
        managerTutorialGame.SetUp();
        managerTutorialGame.StartTutorial();
    }

    public override void Tutorial_Done()
    {
        DisableAll();
        // Completion is recorded and saved before the game starts, so the IsTutorialDone check in
        // Awake can find it later.
        LoadData.instance.UpdateTutorialCompleted(Type_Tutorial.Game_Tutorial);
        LoadData.instance.Save();
        Manager.instance.StartGame();
        UIPortalPositionAnim.instance.StartAnim();
    }

    void DisableAll()
    {
        container.SetActive(false);
    }

    [System.Serializable]
    public class Manager_Tutorial_Game
    {
        public Step_InfoButtons step_InfoButtons;
        public Step_GeneralInformation step_GeneralInformation;
        public Step_ProcessToBuildTower step_ProcessToBuildTower;
        public Step_TypeTowers step_TypeTowers;

        public void SetUp()
        {
            step_InfoButtons.SetUp();
            step_GeneralInformation.SetUp();
            step_ProcessToBuildTower.SetUp();
            step_TypeTowers.SetUp();
        }

        public void StartTutorial()
        {
            // SetUp must already have run, or the next buttons have no listeners and the first
            // step waits forever.
            instance.StartCoroutine(IStartTutorial());
        }

        IEnumerator IStartTutorial()
        {
            yield return instance.StartCoroutine(step_InfoButtons.AnimStep());
            yield return instance.StartCoroutine(step_GeneralInformation.AnimStep());
            yield return instance.StartCoroutine(step_ProcessToBuildTower.AnimStep());
            yield return instance.StartCoroutine(step_TypeTowers.AnimStep());
            instance.Tutorial_Done();
        }
    }

    [System.Serializable]
    public class Step_InfoButtons : Step_SkipNext
    {
        public TextMeshProUGUI TMPro_Zoom;
        public TextMeshProUGUI TMPro_Rotate;
        public TextMeshProUGUI TMPro_TapScreeen;

        Color alphaTextBtn;
        public override IEnumerator AnimStep()
        {
            // Starts from the hint's current colour. If its alpha is already 1, the first FadeOut
            // exits at once and the cycle begins by dimming.
            alphaTextBtn = TMPro_TapScreeen.color;

            SetActive(true);

            // Each pass raises and then lowers the alpha. Both helpers also stop as soon as
            // _continue is set, so the step ends within a frame of the next press.
            while (!_continue)
            {
                yield return instance.StartCoroutine(FadeOut());
                yield return instance.StartCoroutine(FadeIn());
            }

            SetActive(false);
        }

        IEnumerator FadeOut()
        {
            var initialTime = Time.timeSinceLevelLoad;
            var totalSeconds = 0.8f;

            while (alphaTextBtn.a < 1 && !_continue)
            {
                var currentTime = Time.timeSinceLevelLoad - initialTime;
                // Linear ramp over 0.8 seconds: 0.4 seconds in, alpha is 0.5. Once 0.8 seconds
                // have passed it is clamped to 1, which ends the loop at the next check.
                alphaTextBtn.a = (currentTime / totalSeconds);
                TMPro_TapScreeen.color = alphaTextBtn;

                if (currentTime >= totalSeconds)
                    alphaTextBtn.a = 1;

                yield return null;
            }
        }

        IEnumerator FadeIn()
        {
            var initialTime = Time.timeSinceLevelLoad;
            var totalSeconds = 0.8f;

            while (alphaTextBtn.a > 0 && !_continue)
            {
                var currentTime = Time.timeSinceLevelLoad - initialTime;
                // Mirror of FadeOut: 0.2 seconds in, alpha is 1 - 0.25 = 0.75, and it is clamped
                // to 0 once 0.8 seconds have passed.
                alphaTextBtn.a = 1 - (currentTime / totalSeconds);
                TMPro_TapScreeen.color = alphaTextBtn;
                if (currentTime >= totalSeconds)
                    alphaTextBtn.a = 0;

                yield return null;
            }
        }
    }

    [System.Serializable]
    public class Step_GeneralInformation : Step_SkipNext
    {
    }

    [System.Serializable]
    public class Step_ProcessToBuildTower : Step_SkipNext
    {
    }

    [System.Serializable]
    public class Step_TypeTowers : Step_SkipNext
    {
    }
}

/*
 * Runs the home-screen tutorial once, gated by saved progress in Awake in the same way as the game
 * tutorial. A welcome message comes first. Then four steps each pulse a menu button, open the real
 * screen when it is pressed, show their messages, and close that screen when back is pressed.
 * Finishing or skipping records and saves completion; unlike the game tutorial, nothing else is
 * started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialHome : Tutorial
{

    public GameObject container;
    public Manager_Tutorial_Home managerTutorialHome;

    void Awake()
    {
        if (!LoadData.instance.itemDB.IsTutorialDone(Type_Tutorial.Home_Tutorial))
        {
            // Assigned before the steps start, since their coroutines and skip forwarding run
            // through the static instance.
            instance = this;
            Start_Home_Tutorial();
        }
        else
        {
            DisableAll();
        }
    }

    public override void Btn_Skip()
    {
        Tutorial_Done();
    }

    void Start_Home_Tutorial()
    {
        container.SetActive(true);
        managerTutorialHome.SetUp();
        managerTutorialHome.StartTutorial();
    }

    public override void Tutorial_Done()
    {
        DisableAll();
        LoadData.instance.UpdateTutorialCompleted(Type_Tutorial.Home_Tutorial);
        LoadData.instance.Save();
    }

    void DisableAll()
    {
        container.SetActive(false);
    }

    [System.Serializable]
    public class Manager_Tutorial_Home
    {
        public Step_Welcome step_Welcome;
        public Step_Campaign step_Campaign;
        public Step_UpgradeTowers step_UpgradeTowers;
        public Step_Skills step_Skills;
        public Step_Achievements step_Achievements;

        public void SetUp()
        {
            step_Welcome.SetUp();
            step_Campaign.SetUp();
            step_UpgradeTowers.SetUp();
            step_Skills.SetUp();
            step_Achievements.SetUp();
        }

        public void StartTutorial()
        {
            instance.StartCoroutine(IStartTutorial());
        }

        IEnumerator IStartTutorial()
        {
            yield return instance.StartCoroutine(step_Welcome.AnimStep());
            yield return instance.StartCoroutine(step_Campaign.AnimStep());
            yield return instance.StartCoroutine(step_UpgradeTowers.AnimStep());
            yield return instance.StartCoroutine(step_Skills.AnimStep());
            yield return instance.StartCoroutine(step_Achievements.AnimStep());
            // Reached only after every step has finished, because each AnimStep is awaited in
            // turn.
            instance.Tutorial_Done();
        }
    }


    [System.Serializable]
    public class Step_Welcome : Step_SkipNext
    {
        /// <summary>
        /// A second object that is shown and hidden together with the message's own object.
        /// </summary>
        public GameObject mainContainerMessage;

        public override void SetUp()
        {
            base.SetUp();
            // Hidden after the base wiring, so the welcome panel stays off until AnimStep calls
            // SetActive(true).
            mainContainerMessage.SetActive(false);
        }

        public override void SetActive(bool value)
        {
            this.gameObject.SetActive(value);
            mainContainerMessage.SetActive(value);
        }
    }

    [System.Serializable]
    public class Step_Campaign : Step
    {
        public override void Btn_OptionMenu()
        {
            // The base call sets the flag that releases the waiting coroutine; the real campaign
            // screen is then opened in the same click, before the messages play.
            base.Btn_OptionMenu();
            MenuManager.instance.OnClick_btnCampaing();
        }

        public override void Btn_Back()
        {
            // The base call disables the back button and releases IBack, and then the campaign
            // screen is closed.
            base.Btn_Back();
            CampaingManager.instance.Close();
        }
    }

    [System.Serializable]
    public class Step_UpgradeTowers : Step
    {
        public override void Btn_OptionMenu()
        {
            base.Btn_OptionMenu();
            // Same pattern as Step_Campaign, but for the tower upgrade screen.
            MenuManager.instance.OnClick_btnUpgradeTowers();
        }

        public override void Btn_Back()
        {
            base.Btn_Back();
            UpgradeTowerManager.instance.Close();
        }
    }

    [System.Serializable]
    public class Step_Skills : Step
    {
        public override void Btn_OptionMenu()
        {
            base.Btn_OptionMenu();
            // Same pattern, but opening the skills screen.
            MenuManager.instance.OnClick_btnSkills();
        }

        public override void Btn_Back()
        {
            base.Btn_Back();
            SkillsManager.instance.Close();
        }
    }

    [System.Serializable]
    public class Step_Achievements : Step
    {
        public override void Btn_OptionMenu()
        {
            base.Btn_OptionMenu();
            // Same pattern, but opening the achievements screen.
            MenuManager.instance.OnClick_btnAchivements();
        }

        public override void Btn_Back()
        {
            base.Btn_Back();
            AchievementsManager.instance.Close();
        }
    }
}

/*
 * Runs a guided tutorial as a chain of coroutines that wait for button presses. A Step pulses an
 * option-menu button until it is clicked, plays its messages one after another, then pulses a back
 * button until that is clicked. Each Step_SkipNext message stays visible until its next button
 * sets a flag. BtnGroupAnim swaps a real button for an animated copy and back again. Every
 * coroutine is started on the shared static instance, so a subclass must assign it before any step
 * runs, and SetUp must run before AnimStep so that listeners and cached objects exist.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour
{

    /// <summary>
    /// Every nested step uses this to start coroutines and to forward skip presses; it holds
    /// whichever subclass assigned it last.
    /// </summary>
    public static Tutorial instance;

    [Serializable]
    public class Step
    {
        public BtnGroupAnim btnOptionMenu;
        public GameObject mainContainerMessage;
        public List<Step_SkipNext> Message;
        public BtnGroupAnim btnBack;

        protected bool _clickOptionMenu;
        protected bool _back;

        public void SetUp()
        {
            mainContainerMessage.SetActive(false);

            btnOptionMenu.SetUp();
            btnBack.SetUp();

            btnOptionMenu.btn.onClick.AddListener(() => { Btn_OptionMenu(); });
            btnBack.btn.onClick.AddListener(() => { Btn_Back(); });

        }

        public virtual void Btn_OptionMenu()
        {
            _clickOptionMenu = true;
        }

        public virtual void Btn_Back()
        {
            _back = true;
            btnBack.Disable();
        }

        /// <summary>
        /// Each phase is awaited in turn, so messages never show before the option menu is clicked,
        /// and the back button never pulses before the last message finishes.
        /// </summary>
        public virtual IEnumerator AnimStep()
        {
            yield return instance.StartCoroutine(IOptionMenu());
            yield return instance.StartCoroutine(IMessage());
            yield return instance.StartCoroutine(IBack());
        }



        IEnumerator IOptionMenu()
        {
            btnOptionMenu.Play();

            while (!_clickOptionMenu) yield return null;

            btnOptionMenu.Disable();
        }

        IEnumerator IMessage()
        {
            mainContainerMessage.SetActive(true);

            // Messages run strictly in sequence: the next message's SetUp and AnimStep begin only
            // after the previous AnimStep returns.
            foreach (var msg in Message)
            {

                msg.SetUp();
                yield return instance.StartCoroutine(msg.AnimStep());
            }

        }

        IEnumerator IBack()
        {
            btnBack.Play();

            while (!_back) yield return null;

            btnOptionMenu.Disable();
            mainContainerMessage.SetActive(false);
        }
    }


    [Serializable]
    public class BtnGroupAnim
    {
        public Button btn;
        public Button realBtn;
        public Animation anim;
        GameObject gameObject;

        public void SetUp()
        {
            // The animated overlay is the Animation's own object and is cached here, so Play and
            // Disable throw if they are called before SetUp.
            gameObject = anim.gameObject;
            gameObject.SetActive(false);
        }

        public void Play()
        {
            gameObject.SetActive(true);
            realBtn.gameObject.SetActive(false);
            anim.Play();
        }

        public void Disable()
        {
            gameObject.SetActive(false);
            realBtn.gameObject.SetActive(true);
            anim.Stop();
        }
    }



    [Serializable]
    public class Step_SkipNext
    {
        public Button btnNext;
        public Button btnSkip;

        public GameObject gameObject;
        public bool _continue;

        public virtual void SetUp()
        {
            btnNext.onClick.AddListener(() => { Btn_NextStep();});

            // The skip button is optional; a message without one can only be advanced.
            if(btnSkip != null)
                btnSkip.onClick.AddListener(() => { Btn_Skip(); });
        }

        public virtual IEnumerator AnimStep()
        {
            SetActive(true);

            while (!_continue) yield return null;

            SetActive(false);
        }


        void Btn_Skip()
        {
            // Routed through the static instance so that the concrete tutorial decides what
            // skipping does; in this base class it does nothing.
            instance.Btn_Skip();
        }

        void Btn_NextStep()
        {
            _continue = true;
        }

        public virtual void SetActive(bool value)
        {
            gameObject.SetActive(value);
        }
    }

    public virtual void Btn_Skip()
    {

    }

    public virtual void Tutorial_Done()
    {

    }
}

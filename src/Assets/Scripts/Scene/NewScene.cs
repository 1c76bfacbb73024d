/*
 * Keeps one persistent scene loader. It loads a scene, optionally adding a UI scene on top, and
 * passes the music choice to the AudioManager singleton. Two frames later it raises EventLoadScene
 * with the main scene's name.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewScene : MonoBehaviour
{
    public event Action<string> EventLoadScene;

    public static NewScene instance;

    void Awake()
    {
        // A copy arriving with a later scene destroys itself, so the first instance and its event
        // subscribers survive.
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
    }

    public void LoadScene(string _sceneName, Type_Audio _typeAudio, bool _showLoading)
    {
        StartCoroutine(ILoadScene(_sceneName, null, _typeAudio));
    }

    public void LoadMultipleScene(string _sceneName, string _sceneUIName, Type_Audio _typeAudio, bool _showLoading)
    {
        StartCoroutine(ILoadScene(_sceneName, _sceneUIName, _typeAudio));
    }

    IEnumerator ILoadScene(string _sceneName, string _sceneUIName, Type_Audio _typeAudio)
    {
        // The single-mode load replaces the open scenes, and the UI scene is then added alongside
        // it rather than replacing it.
        SceneManager.LoadScene(_sceneName);
        if (_sceneUIName != null)
            SceneManager.LoadScene(_sceneUIName, LoadSceneMode.Additive);
        AudioManager.instance.PlayMusic(_typeAudio);

        // The scenes load at the end of the next frame at the latest; their objects have started on the frame after.
        yield return null;
        yield return null;

        if (EventLoadScene != null)
            EventLoadScene(_sceneName);
    }
}

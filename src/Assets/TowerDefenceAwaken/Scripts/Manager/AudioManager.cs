/*
 * Keeps one persistent pair of audio sources, one for sound and one for music. Their volume and
 * mute state are read from PlayerPrefs when the first instance wakes and are written back only
 * when Save is called. Type_AudioSource.Sound picks soundSource, and any other value picks
 * musicSource. SetAudio2D and PlayMusic only record the requested audio.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioSource soundSource;
    public AudioSource musicSource;

    [HideInInspector]
    public Type_Audio currentMusic;
    [HideInInspector]
    public Type_Audio lastSound;

    public static AudioManager instance;

    void Awake()
    {
        if (!instance)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            Load();
        }
        else
            Destroy(gameObject);
    }

    void Load()
    {
        // With nothing saved yet, both sources start at full volume and unmuted.
        soundSource.volume = PlayerPrefs.GetFloat(PlayerPrefsKey.volumeSound, 1f);
        musicSource.volume = PlayerPrefs.GetFloat(PlayerPrefsKey.volumeMusic, 1f);
        soundSource.mute = PlayerPrefs.GetInt(PlayerPrefsKey.IsSoundMute, 0) == 1;
        musicSource.mute = PlayerPrefs.GetInt(PlayerPrefsKey.IsMusicMute, 0) == 1;
    }

    public void Save()
    {
        // Mute flags are stored as 1 for muted and 0 otherwise, because PlayerPrefs has no bool
        // type.
        PlayerPrefs.SetFloat(PlayerPrefsKey.volumeSound, soundSource.volume);
        PlayerPrefs.SetFloat(PlayerPrefsKey.volumeMusic, musicSource.volume);
        PlayerPrefs.SetInt(PlayerPrefsKey.IsSoundMute, soundSource.mute ? 1 : 0);
        PlayerPrefs.SetInt(PlayerPrefsKey.IsMusicMute, musicSource.mute ? 1 : 0);
    }

    AudioSource GetSource(Type_AudioSource _type)
    {
        return _type == Type_AudioSource.Sound ? soundSource : musicSource;
    }

    public float GetVolume(Type_AudioSource _type)
    {
        return GetSource(_type).volume;
    }

    public bool GetMuteSts(Type_AudioSource _type)
    {
        return GetSource(_type).mute;
    }

    public void SetVolume(Type_AudioSource _type, float _volume)
    {
        // Out-of-range input is clamped: 1.5 becomes 1 and -0.2 becomes 0.
        GetSource(_type).volume = Mathf.Clamp(_volume, 0f, 1f);
    }

    public void Mute(Type_AudioSource _type, bool _mute)
    {
        GetSource(_type).mute = _mute;
    }

    public void SetAudio2D(Type_Audio _audio)
    {
        lastSound = _audio;
    }

    public void PlayMusic(Type_Audio _audio)
    {
        // Passing None leaves the previously recorded music unchanged.
        if (_audio != Type_Audio.None)
            currentMusic = _audio;
    }
}

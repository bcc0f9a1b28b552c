using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays one looping music track on a single AudioSource and remembers the active track name so
/// repeated requests don't restart it.
/// </summary>
public class SoundMusicManager : MonoBehaviour {
    //this dictionary holds the audioclip alias and the reference, its private because we should access it with Getters
    private Dictionary<string, AudioClip> musicDictionary = new Dictionary<string, AudioClip>();

    #region music manager designer (unity interface)
    /// <summary>
    /// definition of audio
    /// </summary>
    [System.Serializable]
    public class AudioInformation {
        public string name;
        public AudioClip audioClip;
    }
    /// <summary>
    /// Music player reference
    /// </summary>
    public AudioSource audioSource  = null;
    /// <summary>
    /// list of audioclips to be played
    /// </summary>
    public List<AudioInformation> unityProjectAudioClips;
    //this variable will control the audio to be turn on or off
    private float initialVolume = 0;
    private List<string> playList;
    #endregion

    #region music manager player component
    //singleton
    public static SoundMusicManager _instance = null;
    //id of the music being played at the moment
    private string activeMusic = "??????????"; //??????????? means null

    private static SoundMusicManager Instance {
        get {
            if (_instance == null)
                _instance = (SoundMusicManager)GameObject.FindObjectOfType(typeof(SoundMusicManager));
            return _instance;
        }
    }
    #endregion

    #region mono methods
    void Awake() {
        initialVolume = audioSource.volume;
        musicDictionary = new Dictionary<string, AudioClip>();

        foreach (AudioInformation ai in unityProjectAudioClips) {
            musicDictionary.Add(ai.name, ai.audioClip);
        }
    }

    void OnDestroy() {
        
    }
    #endregion

    #region public static methods
    public static bool IsOn() {
        if (Instance == null)
            return false;

        return !(Instance.audioSource.volume == 0);
    }

    public static void ToggleOnOff() {
        if (Instance == null)
            return;

        // Swaps between 0 and the volume captured in Awake, the same way the effect pool toggles.
        Instance.audioSource.volume = Instance.initialVolume - Instance.audioSource.volume;
    }

    private void _Play(string name) {
        // Requesting the current track again keeps it playing without restarting it.
        if (activeMusic == name)
            return;

        // The name is stored before the lookup, so an unknown name stops the current music and
        // also blocks later retries of that same name.
        activeMusic = name;

        //two properties for everytime
        audioSource.loop = true;
        audioSource.Stop();

        if (musicDictionary.ContainsKey(activeMusic)) {
            audioSource.clip = musicDictionary[activeMusic];
            audioSource.Play();
        }

    }
    #endregion
    
    #region music manager implementation
    private void _Stop() {
        audioSource.Stop();
        // Resets the marker so the next Play call with any name starts again.
        activeMusic = "??????????";
    }

    //very simple static calls to the audio without knowing the audiosource
    public static void Play(string music) {
        if (Instance == null)
            return;

        Instance._Play(music);
    }

    public static void Stop() {
        if (Instance == null)
            return;

        Instance._Stop();
    }
    #endregion
}

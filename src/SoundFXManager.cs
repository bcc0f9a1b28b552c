/*
 * Plays one-shot and looping sound effects by alias from two inspector-filled pools of
 * AudioSources, through static calls that forward to the one manager found in the scene. Awake
 * builds the alias-to-clip dictionary from unityProjectAudioClips and records the volume of the
 * first source in each pool as its "on" volume. One-shot plays take pool slots in round-robin
 * order, while looping plays first check whether the clip is already looping. Most static entries
 * return null, false or 0, or do nothing, when no manager exists.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundFXManager : MonoBehaviour {
    /// <summary>
    /// Every play and stop call resolves its alias here; an unknown alias makes those calls return
    /// null or do nothing.
    /// </summary>
    private Dictionary<string, AudioClip> audioDictionary = new Dictionary<string, AudioClip>();

    #region fx manager designer (unity interface)
    /// <summary>
    /// Definition of a audio reference, includes the audio name and the audio component itself
    /// </summary>
    [System.Serializable]
    public class AudioInformation {
        public string name;
        public AudioClip audioClip;
    }
    /// <summary>
    /// List of audioListener, we need only 1 on, for convenient sake this is a vector.
    /// </summary>
    public AudioListener[] audioListeners;
    /// <summary>
    /// Contains all the audio source to be controlled
    /// </summary>
    public List<AudioSource> audioSources   = null;
    /// <summary>
    /// Contains all the looped audio source to be controlled
    /// </summary>
    public List<AudioSource> loopedAudioSources = null;
    /// <summary>
    /// The sound fx list of tracks
    /// </summary>
    public List<AudioInformation> unityProjectAudioClips;
    //these 2 variables are used to know when the audioListener is set on and off
    private bool isAudioListenersOn    = false;
    /// <summary>
    /// Next slot in audioSources for a one-shot play; it wraps with modulo, so it stays below the
    /// pool size.
    /// </summary>
    private int index                  = 0;
    /// <summary>
    /// Same round-robin slot counter, for loopedAudioSources.
    /// </summary>
    private int loopedIndex            = 0;
    /// <summary>
    /// Volume that ToggleOnOff swaps against for one-shot sources, taken from audioSources[0] in
    /// Awake.
    /// </summary>
    private float initialVolume        = 0;
    private float initialVolumeLooped  = 0;
    
    #endregion

    #region fx manager player component
    // the SoundFXManager class instance, singleton to control the sounds
    private static SoundFXManager _instance = null;

    /// <summary>
    /// Caches the first SoundFXManager found in the scene; while none exists, each access searches
    /// again and yields null.
    /// </summary>
    private static SoundFXManager Instance {
        get {
            //if instance is null and the prefab with SoundFXManager component is already loaded then get it
            if (_instance == null)
                _instance = (SoundFXManager)GameObject.FindObjectOfType(typeof(SoundFXManager));
            return _instance;
        }
    }
    #endregion

    #region Monobehaviour methods
    void Awake() {
        isAudioListenersOn = true;
        index = loopedIndex = 0;
        // Both pools must hold at least one source here, or indexing element 0 throws before the
        // dictionary is built.
        initialVolume = audioSources[0].volume;
        initialVolumeLooped = loopedAudioSources[0].volume;
        //create dictionary based in the list of AudioInformation
        audioDictionary = new Dictionary<string, AudioClip>();

        // Aliases must be unique: Dictionary.Add throws on a repeated name, which stops this loop
        // and leaves later clips unregistered.
        foreach (AudioInformation ai in unityProjectAudioClips) {
            audioDictionary.Add(ai.name, ai.audioClip);
        }
    }

    void OnDestroy() { }
    #endregion

    #region public static methods
    public static bool IsAudioListenersOn() {
        return Instance.isAudioListenersOn;
    }

    public static void ToggleAudioListenersOnOff() {
        // The flag is flipped first and then copied to every listener, so all listeners end up in
        // one shared state.
        Instance.isAudioListenersOn = !Instance.isAudioListenersOn;
        foreach (AudioListener audio in Instance.audioListeners) {
            audio.enabled = Instance.isAudioListenersOn;
        }
    }

    public static bool IsOn() {
        if (Instance == null)
            return false;

        bool isOn = true;

        // True only if every one-shot source has nonzero volume; looped sources are not checked,
        // and an empty pool counts as on.
        foreach (AudioSource source in Instance.audioSources)
            isOn  = isOn && !(source.volume == 0);

        return isOn;
    }

    public static void ToggleOnOff() {
        if (Instance == null)
            return;

        // Subtracting from the recorded volume flips a source between off and on. With
        // initialVolume 0.8, a source at 0.8 goes to 0 and one at 0 goes back to 0.8, while a
        // source at 0.5 would become 0.3.
        foreach (AudioSource source in Instance.audioSources)
            source.volume = Instance.initialVolume - source.volume;

        foreach (AudioSource source in Instance.loopedAudioSources)
            source.volume = Instance.initialVolumeLooped - source.volume;
    }

    #endregion

    #region private methods
    private AudioSource _Play(string fx) {
        if (audioDictionary == null || !audioDictionary.ContainsKey(fx))
            return null;

        // Reuses the next slot in turn even if it is still playing, cutting that sound off;
        // setting time to 0 restarts from the clip's start.
        audioSources[index].clip = audioDictionary[fx];
        audioSources[index].time = 0;
        audioSources[index].Play();
        AudioSource ret = audioSources[index];
        // With three sources, index 2 advances to (2+1)%3 = 0.
        index = (index + 1) % audioSources.Count;

        return ret;
    }

    private AudioSource _PlayDelayed(string fx, float delay) {
        if (audioDictionary == null || !audioDictionary.ContainsKey(fx))
            return null;

        audioSources[index].clip = audioDictionary[fx];
        audioSources[index].time = 0;
        // PlayDelayed waits delay seconds before starting, but the slot is claimed and index
        // advanced immediately.
        audioSources[index].PlayDelayed(delay);
        AudioSource ret = audioSources[index];
        index = (index + 1) % audioSources.Count;

        return ret;
    }

    private void _PlayContinuous(string name) {
        if (!audioDictionary.ContainsKey(name))
            return;

        // A clip already looping on any source is not started a second time.
        foreach (AudioSource src in loopedAudioSources)
            if (src.isPlaying && src.clip == audioDictionary[name])
                return;

        // The next looped slot is overwritten even when it is playing another clip.
        loopedAudioSources[loopedIndex].clip = audioDictionary[name];
        loopedAudioSources[loopedIndex].Play();
        loopedIndex = (loopedIndex + 1) % loopedAudioSources.Count;
    }

    private void _StopContinuous(string name) {
        if (!audioDictionary.ContainsKey(name))
            return;

        foreach (AudioSource src in loopedAudioSources)
            if (src.isPlaying && src.clip == audioDictionary[name]) {
                src.Stop();
            }
    }

    private void _Stop(string fx) {
        if (!audioDictionary.ContainsKey(fx))
            return;

        // Stops every one-shot source playing that clip, so copies started by repeated Play calls
        // all stop.
        foreach (AudioSource src in audioSources)
            if (src.isPlaying && src.clip == audioDictionary[fx]) {
                src.Stop();
            }
    }

    private void _StopAll() {
        foreach (AudioSource src in audioSources)
            if (src.isPlaying) {
                src.Stop();
            }

        foreach (AudioSource src in loopedAudioSources)
            if (src.isPlaying) {
                src.Stop();
            }
    }

    public static float GetAudioLength(string name) {
        if (Instance == null)
            return 0;

        float ret = 0;
        // Reads the inspector list, not the dictionary; the first entry with a matching name wins,
        // and no match leaves 0.
        foreach (AudioInformation info in Instance.unityProjectAudioClips) {
            if (info.name == name) {
                ret = info.audioClip.length;
                break;
            }
        }
        return ret;
    }
    #endregion

    #region fx manager implementation
    /// <summary>
    /// Play the audio on the next available audio source on the pool
    /// </summary>
    /// <param name="fx">The super audioname you wanna play</param>
    public static AudioSource PlayDelayed(string fx, float delay) {
        if (Instance == null)
            return null;

        return Instance._PlayDelayed(fx, delay);
    }

    /// <summary>
    /// Returns the source that was started, or null when there is no manager or the alias is
    /// unknown.
    /// </summary>
    public static AudioSource Play(string fx) {
        if (Instance == null)
            return null;

        return Instance._Play(fx);
    }

    public static void PlayContinuous(string fx) {
        if (Instance == null)
            return;

        Instance._PlayContinuous(fx);
    }

    public static void StopContinuous(string fx) {
        if (Instance == null)
            return;

        Instance._StopContinuous(fx);
    }

    public static void Stop(string fx) {
        if (Instance == null)
            return;

        Instance._Stop(fx);
    }

    public static void StopAll() {
        if (Instance == null)
            return;

        Instance._StopAll();
    }
    #endregion
}

/*
 * Fires configured sound actions on the sound managers when this object is enabled or disabled, or
 * when OnSignal is called. Each EventInformation entry names one action and the moments it reacts
 * to. The three handlers walk the events list in order and run DoAction for each entry whose
 * matching flag is set, so one entry can react to several moments.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayOnEvent : MonoBehaviour {
    [System.Serializable]
    public class EventInformation {
        public bool OnEnable    = false;
        public bool OnDisable   = false;
        public bool OnSignal    = false;
        public enum EventTypeSound {
            PlayFX,
            PlayFXContinuous,
            PlayMusic,
            StopFX,
            StopFXContinuous,
            StopAllFX,
            StopMusic
        }
        public EventTypeSound eventType;
        public string audioAlias;
        public List<string> audioAliasList;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoOptimization)]
        public void DoAction() {
            string selectedAudioAlias;
            // A one-element list gives its only entry, and a longer list gives a random entry.
            // Random.Range with ints excludes the upper bound, so the pick runs from 0 to Count-1.
            // An empty list falls back to audioAlias.
            if (audioAliasList.Count == 1) {
                selectedAudioAlias = audioAliasList[0];
            } else if (audioAliasList.Count > 0) {
                selectedAudioAlias = audioAliasList[UnityEngine.Random.Range(0, audioAliasList.Count)];
            } else {
                selectedAudioAlias = audioAlias;
            }

            // Play and stop actions forward the chosen alias, while StopAllFX and StopMusic ignore
            // it. Each call is a static manager call, so it has no effect when that manager is
            // absent from the scene.
            switch (eventType) {
                case EventTypeSound.PlayFX:
                    SoundFXManager.Play(selectedAudioAlias);
                    break;
                case EventTypeSound.PlayFXContinuous:
                    SoundFXManager.PlayContinuous(selectedAudioAlias);
                    break;
                case EventTypeSound.PlayMusic:
                    SoundMusicManager.Play(selectedAudioAlias);
                    break;
                case EventTypeSound.StopFX:
                    SoundFXManager.Stop(selectedAudioAlias);
                    break;
                case EventTypeSound.StopFXContinuous:
                    SoundFXManager.StopContinuous(selectedAudioAlias);
                    break;
                case EventTypeSound.StopAllFX:
                    SoundFXManager.StopAll();
                    break;
                case EventTypeSound.StopMusic:
                    SoundMusicManager.Stop();
                    break;
            }
        }
    }

    public List<EventInformation> events = new List<EventInformation>();

    void OnEnable() {
        foreach (EventInformation e in events)
            if (e.OnEnable)
                e.DoAction();
    }
    
    void OnDisable() {
        foreach (EventInformation e in events)
            if (e.OnDisable)
                e.DoAction();
    }

    public void OnSignal() {
        foreach (EventInformation e in events)
            if (e.OnSignal)
                e.DoAction();
    }
}

/*
 * Exposes the static SoundFXManager and SoundMusicManager calls as instance methods with at most
 * one string parameter, so a component on a GameObject can start and stop sounds by name.
 */
using UnityEngine;

public class SoundAnimationMethods : MonoBehaviour
{
    public void PlayFX( string name)
    {
        SoundFXManager.Play( name );
    }

    /// <summary>
    /// Continuous effects use their own PlayContinuous and StopContinuous pair, matched by name.
    /// </summary>
    public void PlayFXContinuous( string name )
    {
        SoundFXManager.PlayContinuous( name );
    }

    public void PlayMusic( string name )
    {
        SoundMusicManager.Play( name );
    }

    public void StopAllFX()
    {
        SoundFXManager.StopAll();
    }

    public void StopFX( string name )
    {
        SoundFXManager.Stop( name );
    }

    public void StopFXContinuous( string name )
    {
        SoundFXManager.StopContinuous( name );
    }

    public void StopMusic()
    {
        SoundMusicManager.Stop();
    }
}

using System;
using UnityEngine;

/// <summary>
/// Plays and stops the AudioSource beside it, fading over the given seconds; 0 is at once.
/// </summary>
[System.Serializable]
public class ConcurrentAudio : MonoBehaviour
{
    private AudioSource itsAudio;
    private float itsVolume;
    private float itsFadeSpeed;
    public virtual void  Awake()
    {
        itsAudio = this.audio;
        itsVolume = itsAudio.volume;
        itsFadeSpeed = 0f;
    }


    public virtual void  Update()
    {
        if(itsFadeSpeed != 0f)
        {
            itsAudio.volume = Mathf.Clamp(itsAudio.volume + itsFadeSpeed * Time.deltaTime,0f,itsVolume);
            // A fade out stops the sound once it is silent; a fade in ends at the full volume.
            if(itsAudio.volume <= 0f)
            {
                itsAudio.Stop();
                itsFadeSpeed = 0f;
            }
            else if(itsVolume <= itsAudio.volume)
                itsFadeSpeed = 0f;
        }
    }


    public virtual void  PlayAudio( float theFadeTime )
    {
        itsFadeSpeed = 0f < theFadeTime ? itsVolume / theFadeTime : 0f;
        itsAudio.volume = 0f < theFadeTime ? 0f : itsVolume;
        itsAudio.Play();
    }


    public virtual void  StopAudio( float theFadeTime )
    {
        itsFadeSpeed = 0f < theFadeTime ? -itsVolume / theFadeTime : 0f;
        if(theFadeTime <= 0f)
            itsAudio.Stop();
    }
}

/*
 * Wraps the AudioSource on the same GameObject with volume ducking, fades, pitch changes and clip
 * playback, running each volume change through AnimationHelper.lerpMe. Most methods fetch the
 * AudioSource themselves while it is still null, so they work even before Awake. duckToVolume
 * stores the pre-duck volume in saveVolume and unDuck lerps back to it, so the two pair up in that
 * order.
 */
using UnityEngine;
using UnityEngine.Audio;
using Ellavex;

public class AudioSourceController : MonoBehaviour
{
    AudioSource mySource;
    /// <summary>
    /// When false, playClip still loads and configures the clip but leaves the source stopped.
    /// </summary>
    public bool soundIsOn;
    float saveVolume;
    
    void Awake()
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
    }
    
    public void duckToVolume(float finalVolume)
    {
        // saveVolume is overwritten on every call, even when nothing is playing. For example, at
        // 0.8 ducking to 0.2 lerps from 0.8 to 0.2 over 0.2 s, and unDuck then returns to 0.8 over
        // 0.1 s.
        saveVolume = mySource.volume;
        if (mySource.isPlaying)
        {
            AnimationHelper.lerpMe(this, 0.2f, (lerpValue) => {
                mySource.volume = Mathf.Lerp(saveVolume, finalVolume, lerpValue);
            });
        }
    }
    
    public void unDuck()
    {
        if (mySource.isPlaying)
        {
            // Starts from the current volume, which may be partway through a duck, and ends at the
            // level saved by the last duckToVolume.
            float startVolume = mySource.volume;
            AnimationHelper.lerpMe(this, 0.1f, (lerpValue) => {
                mySource.volume = Mathf.Lerp(startVolume, saveVolume, lerpValue);
            });
        }
    }
    
    public void setPitch(float newPitch)
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
        
        mySource.pitch = newPitch;
    }
    
    public void fadeTo(float finalVolume, float time)
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
        
        // Every coroutine on this component is stopped first, so an earlier lerp running as one
        // cannot keep overwriting the volume.
        this.StopAllCoroutines();
        float startVolume = mySource.volume;
        AnimationHelper.lerpMe(this, time, (lerpValue) => {
            mySource.volume = Mathf.Lerp(startVolume, finalVolume, lerpValue);
        });
    }
    
    public bool isPlaying()
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
        return mySource.isPlaying;
    }
    
    public void stopSource()
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
        mySource.Stop();
    }

    public bool isLooping()
    {
        return mySource.loop;
    }

    public float clipLength()
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
        return mySource.clip.length;
    }
    
    public void playClip(AudioClip theClip, float volume, bool loops)
    {
        playClip(theClip, volume, 1f, loops);
    }
    
    public void playClip(AudioClip theClip, float volume, float pitch, bool loops, AudioMixerGroup mixerGroup = null)
    {
        if (mySource == null)
        {
            mySource = this.GetComponent<AudioSource>();
        }
        
        // Settings are applied before the soundIsOn check, so a muted source still holds the new
        // clip, pitch, loop, volume and group. A null mixerGroup is assigned as is.
        mySource.Stop();
        mySource.pitch = pitch;
        mySource.clip = theClip;
        mySource.loop = loops;
        mySource.volume = volume;
        mySource.outputAudioMixerGroup = mixerGroup;
        
        if (soundIsOn == false)
        {
            return;
        }
        
        mySource.Play();
    }
}

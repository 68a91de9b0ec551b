using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's samples on the audio sources it is given. The clips are blank placeholders of
/// two seconds each.
/// </summary>
public class AudioController : MonoBehaviour
{
    /// <summary>
    /// Every clip is silent and lasts this long, so GetAudioSampleDuration returns 2 for any
    /// sample.
    /// </summary>
    const float PlaceholderLength = 2f;

    static AudioController mainController;

    public static AudioController MainController
    {
        get
        {
            // The prefab loads on first access only. IsMainControllerCreated reports whether that
            // happened without triggering the load.
            if (mainController == null)
            {
                mainController = SingletonUtilities.GetInstance<AudioController>("Prefabs/", "AudioController");
            }
            return mainController;
        }
    }

    public static bool IsMainControllerCreated
    {
        get { return mainController != null; }
    }

    readonly Dictionary<AudioSampleSet, AudioClip> clips = new Dictionary<AudioSampleSet, AudioClip>();

    AudioClip GetClip(AudioSampleSet sample)
    {
        AudioClip clip;
        // There is one clip per sample, created on first request and reused afterwards.
        if (!clips.TryGetValue(sample, out clip))
        {
            // This is 44100 × 2 = 88200 mono frames at 44.1 kHz, not streamed.
            clip = AudioClip.Create(sample.ToString(), (int)(44100 * PlaceholderLength), 1, 44100, false);
            clips[sample] = clip;
        }
        return clip;
    }

    public float GetAudioSampleDuration(AudioSampleSet sample)
    {
        return GetClip(sample).length;
    }

    public void PlayAudioSample(AudioSampleSet sample, AudioSource audioSource, bool loop = false)
    {
        audioSource.clip = GetClip(sample);
        audioSource.loop = loop;
        audioSource.Play();
    }

    /// <summary>Plays from silence up to the volume over the fade time.</summary>
    public void PlayAudioSampleWithFade(AudioSampleSet sample, AudioSource audioSource, float fadeTime, float volume, bool loop)
    {
        // The volume is zeroed before Play so the first frame is silent.
        audioSource.volume = 0f;
        PlayAudioSample(sample, audioSource, loop);
        StartCoroutine(FadeIn(audioSource, fadeTime, volume));
    }

    IEnumerator FadeIn(AudioSource audioSource, float fadeTime, float volume)
    {
        float elapsed = 0f;
        // The fade stops early if the source is destroyed or stopped. A fadeTime of 0 or less
        // skips the loop and leaves the volume at 0.
        while (elapsed < fadeTime && audioSource != null && audioSource.isPlaying)
        {
            yield return null;
            elapsed += Time.deltaTime;
            // Lerp clamps its factor, so an overshooting last step still ends exactly at the
            // target volume.
            audioSource.volume = Mathf.Lerp(0f, volume, elapsed / fadeTime);
        }
    }

    public void PauseAudioSource(AudioSource audioSource)
    {
        audioSource.Pause();
    }

    public void ResumeAudioSource(AudioSource audioSource)
    {
        audioSource.UnPause();
    }

    public void StopAudioSource(AudioSource audioSource)
    {
        audioSource.Stop();
    }

    public void SetAudioSourcePitch(AudioSource audioSource, float pitch)
    {
        audioSource.pitch = pitch;
    }

    public void SetAudioSourceVolume(AudioSource audioSource, float volume)
    {
        audioSource.volume = volume;
    }

    /// <summary>Moves the play position to a share (0 to 1) of the clip.</summary>
    public void SetAudioSourceTime(AudioSource audioSource, float normalizedTime)
    {
        // With no clip the position is left as it was. Otherwise 0.5 on a 2 s clip seeks to 1 s.
        if (audioSource.clip != null)
        {
            audioSource.time = Mathf.Clamp01(normalizedTime) * audioSource.clip.length;
        }
    }
}

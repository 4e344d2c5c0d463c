/*
 * Plays named audio clips by adding a new AudioSource component to this persistent object for each
 * request. Each source is tracked in a shared list, so later calls can stop, pause, resume or mute
 * it by name. Every public method resolves the name through findSound, which maps it to one of the
 * clips assigned in the inspector. A coroutine removes and destroys each one-shot source once its
 * clip has had time to finish, while looping sources stay until stopSound. Start has to run before
 * any other call, because it creates the list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundCtrl : MonoBehaviour
{
    public AudioClip timeOut;
    public AudioClip timeOutMusic;
    public AudioClip openingMusic;
    public AudioClip timeTick;
    public AudioClip entrance;
    public AudioClip tapRight;
    public AudioClip tapWrong;
    public AudioClip firstCountdown;
    public AudioClip gameMusic;

    /// <summary>
    /// Live sources in creation order. Name lookups match by clip and act on the first match, so
    /// when a clip has several sources only the earliest is affected.
    /// </summary>
    private List<AudioSource> audioSources;

    /// <summary>
    /// Copied onto each new source when it is created, and pushed to every tracked source by
    /// changeMuteStatus.
    /// </summary>
    public bool mute;

    // Start is called before the first frame update
    void Start()
    {
        // Keeps this object, and so every source on it, alive across scene loads.
        DontDestroyOnLoad(gameObject);
        audioSources = new List<AudioSource>();
        mute = false;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Uses an exact, case-sensitive match. An unknown name returns null, which callers log instead
    /// of playing.
    /// </summary>
    private AudioClip findSound(string soundName)
    {
        switch (soundName)
        {
            case "Time Out":
                return timeOut;

            case "Time Out Music":
                return timeOutMusic;

            case "Opening Music":
                return openingMusic;

            case "Time Tick":
                return timeTick;

            case "Entrance":
                return entrance;

            case "Tap Right":
                return tapRight;

            case "Tap Wrong":
                return tapWrong;

            case "First Countdown":
                return firstCountdown;

            case "Game Music":
                return gameMusic;
        }
        return null;
    }

    public void playSound(string soundName, bool repeat = false, bool noDuplicate = false)
    {
        AudioClip tmpSound = findSound(soundName);
        bool canPlay = true;
        // Compares clips against all tracked sources, so a looping or still-playing copy blocks a
        // new one, for example a second "Game Music" while it already loops.
        if (noDuplicate)
        {
            foreach (AudioSource source in audioSources)
            {
                if (source.clip == tmpSound)
                {
                    canPlay = false;
                    break;
                }
            }
        }

        if (tmpSound != null && canPlay)
        {
            AudioSource newSource = gameObject.AddComponent<AudioSource>();
            newSource.clip = tmpSound;
            if (repeat)
            {
                newSource.loop = true;
            }
            newSource.mute = mute;
            audioSources.Add(newSource);
            if (repeat)
            {
                newSource.Play();
            }
            else
            {
                // A one-shot source is freed by the coroutine after its clip length has elapsed.
                StartCoroutine(playSoundOnce(newSource));
            }
        }
        else if(tmpSound == null)
        {
            Debug.Log(soundName + " does not exist!");
        }
        else
        {
            Debug.Log(soundName + " must not be duplicated!");
        }
    }

    public void playSoundDelayed(string soundName, float delay, bool repeat = false)
    {
        AudioClip tmpSound = findSound(soundName);

        if (tmpSound != null)
        {
            AudioSource newSource = gameObject.AddComponent<AudioSource>();
            newSource.clip = tmpSound;
            if (repeat)
            {
                newSource.loop = true;
            }
            newSource.mute = mute;
            audioSources.Add(newSource);
            if (repeat)
            {
                // Looping sources use Unity's own delay. One-shot sources wait inside the
                // coroutine instead, so they can be cleaned up after playing.
                newSource.PlayDelayed(delay);
            }
            else
            {
                StartCoroutine(playSoundDelayedOnce(newSource, delay));
            }
        }
        else
        {
            Debug.Log(soundName + " does not exist!");
        }
    }

    public void stopSound(string soundName, AudioSource source = null)
    {
        AudioClip tmpSound = findSound(soundName);
        bool notFound = true;
        // Only the first tracked source holding this clip is removed and destroyed.
        foreach (AudioSource tmpSource in audioSources)
        {
            if (tmpSource.clip == tmpSound)
            {
                notFound = false;
                // Breaking right after Remove is required, because continuing a foreach over a
                // list that has just changed would throw.
                audioSources.Remove(tmpSource);
                Destroy(tmpSource);
                break;
            }
        }

        if (notFound)
        {
            Debug.Log("Cannot find " + soundName + "!");
        }
    }

    public void pauseSound(string soundName)
    {
        // Pauses only the first matching source. resumeSound finds that same source, since the
        // matching is done the same way.
        AudioClip tmpSound = findSound(soundName);
        bool notFound = true;
        foreach (AudioSource tmpSource in audioSources)
        {
            if (tmpSource.clip == tmpSound)
            {
                notFound = false;
                tmpSource.Pause();
                break;
            }
        }

        if (notFound)
        {
            Debug.Log("Cannot find " + soundName + "!");
        }
    }

    public void resumeSound(string soundName)
    {
        AudioClip tmpSound = findSound(soundName);
        bool notFound = true;
        foreach (AudioSource tmpSource in audioSources)
        {
            if (tmpSource.clip == tmpSound)
            {
                notFound = false;
                tmpSource.UnPause();
                break;
            }
        }

        if (notFound)
        {
            Debug.Log("Cannot find " + soundName + "!");
        }
    }

    IEnumerator playSoundOnce(AudioSource audioSource)
    {
        audioSource.Play();
        // Waits the clip's length in scaled game time, then drops the source from the list and
        // destroys it.
        yield return new WaitForSeconds(audioSource.clip.length);
        audioSources.Remove(audioSource);
        Destroy(audioSource);
    }

    IEnumerator playSoundDelayedOnce(AudioSource audioSource, float delay)
    {
        yield return new WaitForSeconds(delay);
        // A source stopped during the delay is already destroyed, so it is not played.
        if (!audioSources.Contains(audioSource))
        {
            yield break;
        }
        audioSource.Play();
        yield return new WaitForSeconds(audioSource.clip.length);
        audioSources.Remove(audioSource);
        Destroy(audioSource);
    }

    public bool changeMuteStatus()
    {
        // Flips the state, applies it to every tracked source and returns the new value.
        mute = !mute;
        foreach(AudioSource source in audioSources)
        {
            source.mute = mute;
        }
        return mute;
    }
}

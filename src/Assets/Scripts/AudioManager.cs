/*
 * Keeps one object alive across scenes that plays music through a single dedicated AudioSource and
 * sound effects through a pool of extra AudioSources. The sounds map links each pooled source to
 * the id returned by PlaySound, and StopSound and StopAllSound look sources up through it.
 * Instance creates the object on first use, and Awake makes the first copy the singleton.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 声音管理, 跨场景存在
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;

    private AudioSource music;
    private Dictionary<uint, AudioSource> sounds = new Dictionary<uint, AudioSource>();
    private uint lastId;

    public static AudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                // AddComponent runs Awake at once, which sets instance before the return below.
                new GameObject("AudioManager").AddComponent<AudioManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        // A second copy, such as one placed in a scene loaded later, destroys itself, so only one
        // music source exists.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        music = gameObject.AddComponent<AudioSource>();
    }

    public uint PlaySound(AudioClip clip, float volume = 1f, bool loop = false)
    {
        AudioSource source = null;
        foreach (KeyValuePair<uint, AudioSource> pair in sounds)
        {
            if (!pair.Value.isPlaying)
            {
                source = pair.Value;
                // Removing during foreach works only because the loop breaks right away; the
                // reused source is re-added under a new id, so its old id no longer stops it.
                sounds.Remove(pair.Key);
                break;
            }
        }
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
        }
        source.clip = clip;
        source.volume = volume;
        source.loop = loop;
        source.Play();
        sounds.Add(++lastId, source);
        return lastId;
    }

    public void StopSound(uint id)
    {
        if (sounds.ContainsKey(id))
        {
            sounds[id].Stop();
        }
    }

    public void PlayMusic(AudioClip clip)
    {
        music.clip = clip;
        music.loop = true;
        music.Play();
    }

    public void StopMusic()
    {
        music.Stop();
    }

    public void StopAllSound()
    {
        foreach (AudioSource source in sounds.Values)
        {
            source.Stop();
        }
        music.Stop();
    }
}

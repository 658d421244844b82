/*
 * Plays named sounds from the Sounds list, either as overlapping one-shots on a single shared
 * source or on channels, each channel an AudioSource made on first use and reused after that. Each
 * time a channel is played, its current sound stops and the new clip, volume and loop setting take
 * its place. The mute flag is read from PlayerPrefs in Awake. SelectMute writes it back and
 * applies it to every source, and new channels copy it when they are created.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name: one-shots on a shared source, and controllable sounds on named
/// channels, one sound a channel, a new one replacing the old. Mute is kept in PlayerPrefs.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [Serializable]
    public class Sound
    {
        public string Name;
        public AudioClip Clip;
        [Range(0, 1)] public float Volume = 1;
    }

    public static AudioManager Instance;

    public Sound[] Sounds;

    private const string MUTE = "MUTE";
    private AudioSource oneShots;
    private Dictionary<string, AudioSource> channels = new Dictionary<string, AudioSource>();

    public bool Mute { get; private set; }

    private void Awake()
    {
        // Only the first instance becomes the static one; later copies still work through their
        // own references.
        if (Instance == null) Instance = this;
        // A missing preference reads as 0, so sound starts unmuted.
        Mute = PlayerPrefs.GetInt(MUTE, 0) == 1;
        oneShots = gameObject.AddComponent<AudioSource>();
        oneShots.mute = Mute;
    }

    public void Play(string name)
    {
        Sound sound = Find(name);
        if (sound != null)
        {
            oneShots.PlayOneShot(sound.Clip, sound.Volume);
        }
    }

    /// <summary>
    /// A null channel is the sound's own channel.
    /// </summary>
    public void PlayControllable(string name, string channel, bool loop = false)
    {
        Sound sound = Find(name);
        if (sound == null)
        {
            return;
        }
        AudioSource source;
        // A null channel falls back to the sound name, so each sound then gets its own source.
        if (!channels.TryGetValue(channel ?? name, out source))
        {
            source = gameObject.AddComponent<AudioSource>();
            source.mute = Mute;
            channels.Add(channel ?? name, source);
        }
        // Stopping first makes the new clip restart from the beginning, even when it is the same
        // clip.
        source.Stop();
        source.clip = sound.Clip;
        source.volume = sound.Volume;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// Stops only channel sources, never one-shots, and compares the clip asset's name rather than
    /// the Sound entry's Name.
    /// </summary>
    public void Stop(string name)
    {
        foreach (AudioSource source in channels.Values)
        {
            if (source.clip != null && source.clip.name == name)
            {
                source.Stop();
            }
        }
    }

    public static void PlayAudio(string name)
    {
        Instance.Play(name);
    }

    public static void SelectMute(bool mute)
    {
        Instance.Mute = mute;
        PlayerPrefs.SetInt(MUTE, mute ? 1 : 0);
        Instance.oneShots.mute = mute;
        foreach (AudioSource source in Instance.channels.Values)
        {
            source.mute = mute;
        }
    }

    private Sound Find(string name)
    {
        // With duplicate names the first entry wins; an unknown name logs an error and returns
        // null, which callers treat as nothing to play.
        Sound sound = Array.Find(Sounds, s => s.Name == name);
        if (sound == null)
        {
            Debug.LogError("AudioManager: sound '" + name + "' does not exist!");
        }
        return sound;
    }
}

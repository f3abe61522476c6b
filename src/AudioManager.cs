using UnityEngine;
using UnityEngine.Audio;
using System;

/***Once instance of Aduio Manager***/
public class AudioManager : MonoBehaviour
{
    /***Sets up what each audio channel uses in the inspector***/
    public AudioMixerGroup mainGroup;
    public AudioMixerGroup musicGroup;
    public AudioMixerGroup weaponsGroup;
    /***The volume for each channel***/
    [HideInInspector]
    public float mainVolume = 1f;
    [HideInInspector]
    public float musicVolume = 1f;
    [HideInInspector]
    public float weaponsVolume = 1f;
    /***The sounds stored in the inspector***/
    public Sound[] sounds;
    [HideInInspector]
    public Sound[] music;
    [HideInInspector]
    public Sound[] weapons;
    /***Sets up audio manager as a singleton***/
    public static AudioManager instance;

    void Awake()
    {
        // DontDestroyOnLoad runs before the singleton check, so a duplicate is marked persistent
        // and then destroyed in the same frame.
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A second AudioManager from a reloaded scene removes itself here, so the first
            // instance and its audio sources stay in use.
            Destroy(gameObject);
            return;
        }
        /***Sorts through audio clips and puts them in arrays for easy sorting***/
        foreach (Sound s in sounds)
        {
            // Matching is exact and case sensitive, so a type of "Music" lands in music while one
            // of "Weapon" lands in weapons.
            if (s.type == "Music")
            {
                // Each match grows the array by one, which relies on music and weapons being
                // non-null arrays when Awake runs.
                Array.Resize(ref music, music.Length + 1);
                music[music.Length - 1] = s;
            }
            if (s.type == "Weapon")
            {
                Array.Resize(ref weapons, weapons.Length + 1);
                weapons[weapons.Length - 1] = s;
            }
        }
        /***Creates audio sources for each sound in the inspector***/
        foreach (Sound s in sounds)
        {
            // One AudioSource is added per sound, so every sound can play and stop on its own
            // without cutting another off.
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
            switch (s.type)
            {
                case "Master":
                    s.source.outputAudioMixerGroup = mainGroup;
                    break;
                case "Music":
                    s.source.outputAudioMixerGroup = musicGroup;
                    break;
                case "Weapon":
                    s.source.outputAudioMixerGroup = weaponsGroup;
                    break;
                // Any other type gets no mixer group set.
            }
        }
    }
    /***Allows for audio to be played from other scripts***/
    public void PlaySound(string name)
    {
        // Lookup is by exact name, and the first match wins if two sounds share a name.
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s != null)
        {
            s.source.Play();
        }
        else
        {
            Debug.Log("Track name \"" + name + "\" does not exist ):");
        }
    }

    /***Allows for audio to be stopped from other scripts***/
    public void StopSound(string name)
    {
        Sound s = Array.Find(sounds, sound => sound.name == name);
        if (s != null)
        {
            s.source.Stop();
        }
        else
        {
            Debug.Log("Track name \"" + name + "\" does not exist");
        }
    }
}

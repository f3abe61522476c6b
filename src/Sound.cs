using UnityEngine;
using System;

/***One sound set up in the inspector of the Audio Manager***/
[Serializable]
public class Sound
{
    public string name;
    /***Music, Weapon or Master - picks the audio channel***/
    public string type;
    public AudioClip clip;
    public float volume;
    public float pitch;
    public bool loop;
    /***Made by the Audio Manager on awake***/
    [HideInInspector]
    public AudioSource source;
}

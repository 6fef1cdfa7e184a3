using UnityEngine;
using UnityEngine.Audio;
using System;

//This script is used to play the Sounds by their names

public class AudioManager : MonoBehaviour
{
    public Sounds[] sounds; //All sounds of the scene.

    void Awake()
    {
        //Each sound gets its own AudioSource with the sound's settings.
        foreach (Sounds s in sounds)
        {
            s.source = gameObject.AddComponent<AudioSource>();
            s.source.clip = s.clip;
            s.source.volume = s.volume;
            s.source.pitch = s.pitch;
            s.source.loop = s.loop;
        }
    }

    public void Play(string name)
    {
        Source(name).Play();
    }

    public void Stop(string name)
    {
        Source(name).Stop();
    }

    public void Pause(string name)
    {
        Source(name).Pause();
    }

    public void Unpause(string name)
    {
        Source(name).UnPause();
    }

    AudioSource Source(string name)
    {
        return Array.Find(sounds, sound => sound.name == name).source;
    }
}

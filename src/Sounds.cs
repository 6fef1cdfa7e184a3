using UnityEngine;
using UnityEngine.Audio;
using System;

//This script is used to manage a Sound

[System.Serializable]
public class Sounds
{
    public string name; //Name of the sound.

    public AudioClip clip; //Audio Clip of the sound.

    [Range(0f, 1f)]
    public float volume; //Volume of the sound.
    /// <summary>
    /// Range limits only the Inspector sliders, not values set from code.
    /// </summary>
    [Range(.1f, 3f)]
    public float pitch; //Pitch of the sound.

    public bool loop; //Loop the sound or not.



    [HideInInspector] //Hides AudioSource variable in the Inspector.
    public AudioSource source; //source which the sound will be played from.
}

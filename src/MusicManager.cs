/*
 * Keeps one audio source alive across scene loads and toggles its volume between 0 and 1;
 * ToggleMusic reports whether music is now on, or false when no source exists.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour 
{
    private static AudioSource src;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        src = GetComponent<AudioSource>();
    }

    public static bool ToggleMusic()
    {
        if (src == null) 
        {
            return false;
        }

        if (src.volume > .1f)
        {
            src.volume = 0;
            return false;
        }
        
        src.volume = 1;
        return true;
    }
}

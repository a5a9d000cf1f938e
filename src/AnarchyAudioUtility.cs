using UnityEngine;

/// <summary>
/// Plays music and sounds on audio sources of one utility object that is kept across scenes. The
/// first source plays the music; the others play sounds.
/// </summary>
public static class AnarchyAudioUtility
{
    static GameObject s_AudioObject;
    static bool s_GlobalMute;
    static AudioSource[] Sources
    {
        get
        {
            if (s_AudioObject == null)
            {
                s_AudioObject = AnarchyGameUtility.CreateUtilityObject("Audio", true);
                s_AudioObject.AddComponent<AudioSource>().mute = s_GlobalMute;
            }
            return s_AudioObject.GetComponents<AudioSource>();
        }
    }
    public static bool GlobalMute
    {
        get => s_GlobalMute;
        set
        {
            s_GlobalMute = value;
            foreach (var source in Sources)
                source.mute = value;
        }
    }
    public static void PlayMusic(AudioClip clip, bool loop)
    {
        var music = Sources[0];
        music.clip = clip;
        music.loop = loop;
        music.Play();
    }
    public static void PlaySound(AudioClip clip) => PlaySoundDelayed(clip, 0f);
    /// <summary>
    /// A null clip plays nothing; a busy source is never interrupted.
    /// </summary>
    public static void PlaySoundDelayed(AudioClip clip, float seconds)
    {
        if (clip == null)
            return;
        var sources = Sources;
        AudioSource source = null;
        for (int i = 1; i < sources.Length && source == null; i++)
            if (!sources[i].isPlaying)
                source = sources[i];
        if (source == null)
        {
            source = s_AudioObject.AddComponent<AudioSource>();
            source.mute = s_GlobalMute;
        }
        source.clip = clip;
        source.loop = false;
        source.PlayDelayed(seconds);
    }
    /// <summary>
    /// Stops every sound; the music plays on.
    /// </summary>
    public static void StopAllSounds()
    {
        var sources = Sources;
        for (int i = 1; i < sources.Length; i++)
            sources[i].Stop();
    }
}

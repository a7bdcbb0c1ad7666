/*
 * Plays background music and sound effects through two pools of AudioSource components, which are
 * added at runtime to the object holding this component. A stopped source is reused before another
 * is added. The on/off settings persist in PlayerPrefs as 1 or 0, and each defaults to on when its
 * key is absent. Awake stores the instance that the play, stop and clip-matching methods read for
 * their clip array and host object, so those calls must not run before it. Awake also applies the
 * saved master setting to the AudioListener and starts clip 3 as looping music.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Assertions;


public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;
    /// <summary>
    /// Clip table indexed by the integer ids passed to PlaySound, PlayMusic, Stop and
    /// IsPlayingClip; an id outside its bounds throws.
    /// </summary>
    public AudioClip[] AudioCp;
    public static bool MusicSwitch
    {
        get { return (PlayerPrefs.GetInt("MusicSwitch", 1) == 1); }
        set
        {
            if (value)
            {
                PlayerPrefs.SetInt("MusicSwitch", 1);
            }
            else
            {
                PlayerPrefs.SetInt("MusicSwitch", 0);
            }
            // Reapplies the new setting to music sources, using the stored int directly as volume:
            // 1 gives full volume, and 0 mutes without stopping playback.
            foreach (AudioSource item in List_MusicAS)
            {
                item.volume = PlayerPrefs.GetInt("MusicSwitch");
            }
        }
    }
    public static bool SoundSwitch
    {
        get { return (PlayerPrefs.GetInt("SoundSwitch", 1) == 1); }
        set
        {
            // Only sounds started afterwards pick up this value; sources already playing keep
            // their current volume.
            if (value)
            {
                PlayerPrefs.SetInt("SoundSwitch", 1);
            }
            else
            {
                PlayerPrefs.SetInt("SoundSwitch", 0);
            }
        }
    }
    public static bool Switch
    {
        get { return (PlayerPrefs.GetInt("AudioSwitch", 1) == 1); }
        set
        {
            if (value)
            {
                AudioListener.volume = 1f;
            }
            else
            {
                AudioListener.volume = 0f;
            }
            // The listener volume is exactly 0 or 1 here, so the cast stores the same 1/0 flag
            // that the getter compares against.
            PlayerPrefs.SetInt("AudioSwitch", (int)AudioListener.volume);
        }
    }
    public static bool IsPlaying
    {
        get
        {
            // Muted sounds still count, because a switched-off sound is played at volume 0 rather
            // than skipped.
            foreach (AudioSource item in List_SoundAS)
            {
                if (item.isPlaying)
                {
                    return true;
                }
            }
            return false;
        }
    }
    public static bool IsPlayingClip(int id)
    {
        foreach (AudioSource item in List_SoundAS)
        {
            if (item.isPlaying && item.clip == Instance.AudioCp[id])
            {
                return true;
            }
        }
        return false;
    }
    static List<AudioSource> List_SoundAS = new List<AudioSource>();
    static List<AudioSource> List_MusicAS = new List<AudioSource>();
    private void Awake()
    {
        Instance = this;
        if (Switch)
        {
            AudioListener.volume = 1f;
        }
        else
        {
            AudioListener.volume = 0f;
        }
        PlayMusic(3);
    }
    public static void PlayMusic(int id)
    {
        // Reuses the first idle source; the pool grows only when every pooled source is busy, so
        // it reaches the peak number of tracks played at once.
        foreach (AudioSource item in List_MusicAS)
        {
            if (!item.isPlaying)
            {
                item.clip = Instance.AudioCp[id];
                item.volume = MusicVolume(id);
                item.loop = true;
                item.Play();
                return;
            }
        }
        List_MusicAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_MusicAS[List_MusicAS.Count - 1].playOnAwake = false;
        List_MusicAS[List_MusicAS.Count - 1].clip = Instance.AudioCp[id];
        List_MusicAS[List_MusicAS.Count - 1].volume = MusicVolume(id);
        List_MusicAS[List_MusicAS.Count - 1].loop = true;
        List_MusicAS[List_MusicAS.Count - 1].Play();
    }
    /// <summary>
    /// 播放音效（循环/不循环）
    /// </summary>
    /// <param name="id"></param>
    /// <param name="loop"></param>
    public static void PlaySound(int id, bool loop = false)
    {
        foreach (AudioSource item in List_SoundAS)
        {
            if (!item.isPlaying)
            {
                item.clip = Instance.AudioCp[id];
                item.volume = SoundVolume(id);
                item.loop = loop;
                item.Play();
                return;
            }
        }
        List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
        List_SoundAS[List_SoundAS.Count - 1].clip = Instance.AudioCp[id];
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundVolume(id);
        List_SoundAS[List_SoundAS.Count - 1].loop = loop;
        List_SoundAS[List_SoundAS.Count - 1].Play();
    }
    /// <summary>
    /// 播放音效（音效名字）
    /// </summary>
    /// <param name="_ac"></param>
    public static void PlaySound(AudioClip _ac, float _volume = 1.0f, bool _loop = false)
    {
        foreach (AudioSource item in List_SoundAS)
        {
            if (!item.isPlaying)
            {
                item.clip = _ac;
                // Unlike the id overload, this keeps the caller's volume when sounds are on; for
                // example, 0.5 plays at half volume.
                item.volume = SoundSwitch ? _volume : 0f;
                item.loop = _loop;
                item.Play();
                return;
            }
        }
        List_SoundAS.Add(Instance.gameObject.AddComponent<AudioSource>());
        List_SoundAS[List_SoundAS.Count - 1].playOnAwake = false;
        List_SoundAS[List_SoundAS.Count - 1].clip = _ac;
        List_SoundAS[List_SoundAS.Count - 1].volume = SoundSwitch ? _volume : 0f;
        List_SoundAS[List_SoundAS.Count - 1].loop = _loop;
        List_SoundAS[List_SoundAS.Count - 1].Play();
    }
    /// <summary>
    /// 停止声音播放 ，通过Id查找指定音效进行停止
    /// </summary>
    /// <param name="id"></param>
    public static void Stop(int id)
    {
        // Stops every playing source that holds that clip, not only the first, so overlapping
        // copies all end.
        foreach (AudioSource item in List_SoundAS)
        {
            if (item.isPlaying && item.clip == Instance.AudioCp[id])
            {
                item.Stop();
            }
        }
    }
    /// <summary>
    /// The id is not used; the result is 1 or 0 from the switch alone.
    /// </summary>
    private static float MusicVolume(int id)
    {
        if (!MusicSwitch)
        {
            return 0f;
        }
        return 1f;
    }
    private static float SoundVolume(int id)
    {
        if (!SoundSwitch)
        {
            return 0f;
        }
        return 1f;
    }
}

/*
 * Wraps one AudioSource that it adds beside itself on the owner object, playing a clip loaded from
 * Resources by path. The source's volume is this item's own volume times a group volume read
 * through a callback, and its mute follows AudioSystem's shared flag; Refresh applies both. Update
 * watches for a started source that has stopped by itself and then raises onFinish.
 */
using System;
using UnityEngine;

public class AudioItem : MonoBehaviour
{
    AudioSource m_source;
    Func<float> m_groupVolume;
    float m_volume = 1f;
    /// <summary>
    /// True from the moment Play or Continue starts the source until Update sees it stopped; Stop
    /// clears it, so a manual stop raises no onFinish.
    /// </summary>
    bool m_playing;

    public Action<AudioItem> onFinish;

    public static AudioItem Create(string path, GameObject owner, Func<float> groupVolume)
    {
        AudioItem item = owner.AddComponent<AudioItem>();
        item.m_source = owner.AddComponent<AudioSource>();
        item.m_source.clip = Resources.Load<AudioClip>(path);
        item.m_groupVolume = groupVolume;
        item.Refresh();
        return item;
    }

    public float volume
    {
        get { return m_volume; }
        set
        {
            m_volume = value;
            Refresh();
        }
    }

    public float time
    {
        get { return m_source.time; }
    }

    public float length
    {
        get { return m_source.clip.length; }
    }

    public bool isPlaying
    {
        get { return m_source.isPlaying; }
    }

    public void Play(bool loop)
    {
        // Drops listeners from an earlier play, so callers attach onFinish after Play returns.
        onFinish = null;
        m_source.Stop();
        m_source.loop = loop;
        Continue();
    }

    public void Continue()
    {
        if (!m_source.isPlaying)
        {
            m_source.Play();
            m_playing = true;
        }
    }

    public void Stop()
    {
        m_source.Stop();
        m_playing = false;
    }

    internal void Refresh()
    {
        m_source.volume = m_volume * m_groupVolume();
        m_source.mute = AudioSystem.muted;
    }

    void Update()
    {
        if (m_playing && !m_source.isPlaying)
        {
            m_playing = false;
            if (onFinish != null)
            {
                onFinish(this);
            }
        }
    }

    void OnDestroy()
    {
        Destroy(m_source);
    }
}

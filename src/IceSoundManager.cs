using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sound channels ("music", "sound"): each has a volume, an on/off switch, a paused state and the
/// ids playing in it. The clips are art that the scenes hold; this keeps the channel state.
/// </summary>
public class IceSoundManager : MonoBehaviour
{
    public class Channel
    {
        public float volume = 1f;
        public bool soundOff;
        public readonly HashSet<int> playing = new HashSet<int>();
        public readonly HashSet<int> paused = new HashSet<int>();
    }

    private readonly Dictionary<string, Channel> channels = new Dictionary<string, Channel>();

    public Channel GetChannel(string channel)
    {
        Channel c;
        if (!channels.TryGetValue(channel, out c))
        {
            c = new Channel();
            channels[channel] = c;
        }
        return c;
    }

    /// <summary>
    /// Nothing plays while the channel is off. A looping id keeps playing; a single sound is over
    /// as soon as it starts, since no clip is here.
    /// </summary>
    public void Play(string channel, int id, bool loop, float volume, float pitch, AudioRolloffMode rolloff, float delay)
    {
        Channel c = GetChannel(channel);
        if (c.soundOff)
        {
            return;
        }
        c.paused.Remove(id);
        if (loop)
        {
            c.playing.Add(id);
        }
    }

    public void Stop(string channel, int id)
    {
        Channel c = GetChannel(channel);
        c.playing.Remove(id);
        c.paused.Remove(id);
    }

    public void Pause(string channel, int id)
    {
        Channel c = GetChannel(channel);
        if (c.playing.Remove(id))
        {
            c.paused.Add(id);
        }
    }

    public void PauseAll(string channel)
    {
        Channel c = GetChannel(channel);
        c.paused.UnionWith(c.playing);
        c.playing.Clear();
    }

    public void ResumeAll(string channel, float volume)
    {
        Channel c = GetChannel(channel);
        if (c.soundOff)
        {
            return;
        }
        c.volume = volume;
        c.playing.UnionWith(c.paused);
        c.paused.Clear();
    }

    public void SetChannelVolume(string channel, float volume)
    {
        GetChannel(channel).volume = volume;
    }

    /// <summary>
    /// Turning a channel off pauses what plays in it, or stops it when stopPlaying is set.
    /// </summary>
    public void SetChannelSoundOff(string channel, bool soundOff, bool stopPlaying)
    {
        Channel c = GetChannel(channel);
        c.soundOff = soundOff;
        if (soundOff)
        {
            if (stopPlaying)
            {
                c.playing.Clear();
                c.paused.Clear();
            }
            else
            {
                PauseAll(channel);
            }
        }
    }
}

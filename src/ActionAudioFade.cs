/*
 * Fades an AudioSource's volume in a straight line from the level it had at construction to a
 * target level, and Start writes the starting volume at once. From 1 to 0, ratio 0.25 gives 0.75.
 */
using UnityEngine;

public class ActionAudioFade : ActionInterval
{
    AudioSource m_Audio;
    float m_StartVolume;
    float m_EndVolume;

    public ActionAudioFade(float duration, AudioSource audio, float volume )
        : base(duration)
    {
        m_Audio = audio;
        // The start level is read here, not in Start, so any volume change made between
        // construction and Start is overwritten.
        m_StartVolume = audio.volume;
        m_EndVolume = volume;
    }
    
    public override void Start()
    {
        base.Start();

        Update(0);
    }

    public override void Update(float ratio)
    {
        if( m_Audio != null )
        {
            float value = (1 - ratio) * m_StartVolume + ratio * m_EndVolume;
            m_Audio.volume = value;
        }
    }
}

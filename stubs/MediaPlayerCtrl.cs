// Stand-in for the video player plug-in, which is not on these machines and renders nothing
// here: a movie of a set length whose position moves on with the engine's frames.
using System;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
    public enum MEDIAPLAYER_STATE { NOT_READY, READY, PLAYING, PAUSED, END }

    public Action OnVideoFirstFrameReady;
    public Action OnEnd;

    public float length; // the stand-in's own: the movie's length in seconds, which the plug-in reads from the file
    public float volume = 1; // the stand-in's own: the volume last set

    private MEDIAPLAYER_STATE state;
    private float position; // seconds

    public void Load(string path)
    {
        state = MEDIAPLAYER_STATE.READY;
        position = 0;
    }

    public void Play() => state = MEDIAPLAYER_STATE.PLAYING;

    public void Pause() => state = MEDIAPLAYER_STATE.PAUSED;

    public void SeekTo(int ms) => position = ms / 1000f;

    public int GetSeekPosition() => (int)(position * 1000);

    public float GetSeekBarValue() => length > 0 ? position / length : 0;

    public void SetSeekBarValue(float value) => position = value * length;

    public void SetVolume(float value) => volume = value;

    public void UnLoad()
    {
        state = MEDIAPLAYER_STATE.NOT_READY;
        position = 0;
    }

    public MEDIAPLAYER_STATE GetCurrentState() => state;

    private void Update()
    {
        if (state == MEDIAPLAYER_STATE.READY)
        {
            // The first frame after a Load.
            state = MEDIAPLAYER_STATE.PLAYING;
            OnVideoFirstFrameReady?.Invoke();
        }
        else if (state == MEDIAPLAYER_STATE.PLAYING)
        {
            position = Math.Min(position + Time.deltaTime, length);
            if (position >= length)
            {
                state = MEDIAPLAYER_STATE.END;
                OnEnd?.Invoke();
            }
        }
    }
}

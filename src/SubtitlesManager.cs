/*
 * Parses SRT-style subtitle text into a list indexed by cue number and, each frame, finds the cue
 * covering the playback time and passes its text to the movie controller. Update does nothing
 * until readSubtitles has run, because the list is null before then. A null asset, which
 * MovieController passes when subtitles are off, leaves an empty list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

class SubtitlesManager : MonoBehaviour {
	List<SubtitleObject> m_SubtitleData;
    string subtitleString;
    public MediaPlayerCtrl scrMedia;
    public MovieController movieController;

    float lastInteractionTime;
    float canvasScale;

    bool muteOn;
    GameObject returnObject;

    public List<SubtitleObject> subtitleData
    {
        get { return m_SubtitleData; }
    }

    /// <summary>
    /// Linear scan returning the first non-null cue whose start and end both include the time, or
    /// an empty string, which clears the shown text.
    /// </summary>
    public string getCurrentSubtitle(float time)
    {
        for (int i=0;i < m_SubtitleData.Count; i ++)
        {
            if ( m_SubtitleData[i] != null && ( time <= m_SubtitleData[i].end ) && ( time >= m_SubtitleData[i].start ) )
            {
                return m_SubtitleData[i].text;
            }
        }
        return string.Empty;
    }

    public SubtitleObject getCurrentSubtitleObj(float time)
    {
        for (int i = 0; i < m_SubtitleData.Count; i++)
        {
            if (m_SubtitleData[i] != null && (time <= m_SubtitleData[i].end) && (time >= m_SubtitleData[i].start))
            {
                return m_SubtitleData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// A line that parses as an integer is taken as the cue number. The next line, split on spaces,
    /// supplies the start and end at parts 0 and 2, and the line after that is the only text line.
    /// Cue 3 goes to index 2, with nulls padding any skipped numbers, and i then skips the two
    /// lines used.
    /// </summary>
    public void readSubtitles(TextAsset subtitlesAsset)
    {
        m_SubtitleData = new List<SubtitleObject>();
        muteOn = false;
        if (subtitlesAsset == null)
        {
            return;
        }

        string[] strData = subtitlesAsset.text.Split('\n');

        int val;
        for (int i=0; i< strData.Length; i++)
        {
            if (Int32.TryParse(strData[i], out val))
            {
                string[] startAndEnd = strData[i + 1].Split(' ');
                float startTime = calculateTime(startAndEnd[0]);
                float endTime = calculateTime(startAndEnd[2]);

                while (m_SubtitleData.Count < val)
                    m_SubtitleData.Add(null);

                m_SubtitleData[val - 1] = new SubtitleObject(strData[i + 2], startTime, endTime);

                i = i + 2;
            }
        }

        return;
    }

    /// <summary>
    /// Walks the colon-separated parts from the last one back, so "00:01:02,500" gives 0.5 + 2 + 60
    /// + 0 = 62.5 seconds.
    /// </summary>
    private float calculateTime(string timeString)
    {
        string[] timeStamp = timeString.Split(':');
        float totalTimeInSeconds = 0;
        for (int i=timeStamp.Length-1; i>=0; i--)
        {
            if (i==timeStamp.Length-1)
            {
                string[] secondsMili = timeStamp[i].Split(',');
                totalTimeInSeconds = totalTimeInSeconds + (Convert.ToInt32(secondsMili[1])/1000f);
                totalTimeInSeconds = totalTimeInSeconds + Convert.ToInt32(secondsMili[0]);
            }
            else if (i==1)
            {
                totalTimeInSeconds = totalTimeInSeconds + (60 * Convert.ToInt32(timeStamp[i]));
            }
            else if (i==0)
            {
                totalTimeInSeconds = totalTimeInSeconds + (3600 * Convert.ToInt32(timeStamp[i]));
            }
        }
        return totalTimeInSeconds;
    }

    void Update()
    {
        if (m_SubtitleData != null && m_SubtitleData.Count > 0)
        {
            // The seek position is divided by 1000 to get seconds, the unit the cue times use.
            subtitleString = getCurrentSubtitle(scrMedia.GetSeekPosition() / 1000.0f);
            movieController.SetSubtitleText(subtitleString);
        }
    }
}

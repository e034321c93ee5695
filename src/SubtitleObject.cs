/// <summary>
/// One subtitle cue: its text, and the seconds at which it starts and ends.
/// </summary>
public class SubtitleObject
{
    public string text;
    public float start;
    public float end;

    public SubtitleObject(string text, float start, float end)
    {
        this.text = text;
        this.start = start;
        this.end = end;
    }
}

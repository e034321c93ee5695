using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a movie with subtitles through the player's own classes. It does the host's part, on
/// the engine stand-in: the app's startup, the scene as Unity loads it, and the frames, with a
/// viewer's touches. Arguments: subtitle name, language code, subtitles at the bottom, movie
/// length in seconds, screen width, height and dpi.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string subtitleName = Arg(args, 0, "sample");
        string languageCode = Arg(args, 1, "en");
        bool subtitlesAtBottom = bool.Parse(Arg(args, 2, "true"));
        float length = float.Parse(Arg(args, 3, "10"), CultureInfo.InvariantCulture);
        Screen.width = int.Parse(Arg(args, 4, "1280"));
        Screen.height = int.Parse(Arg(args, 5, "800"));
        Screen.dpi = float.Parse(Arg(args, 6, "160"), CultureInfo.InvariantCulture);

        // Startup, as the app does it.
        string device = DeviceManager.GetDeviceType();
        PlayerPrefs.SetInt("_useSubtitles", 1);

        GameObject menu = BuildScene();
        MovieController movie = ArgosyMoviePlayerBinding.movieController;
        MediaPlayerCtrl media = movie.GetComponentInChildren<MediaPlayerCtrl>();
        media.length = length;
        movie.ReturnObject = menu;
        movie.PlayMovieAtPath("movie.mp4", subtitleName, languageCode, subtitlesAtBottom);

        Text bottom = movie.subtitleBottomContainer.GetComponentInChildren<Text>();
        Text top = movie.subtitleTopContainer.GetComponentInChildren<Text>();
        RectTransform controls = movie.ui.GetComponent<RectTransform>();
        string last = null;
        for (int frame = 1; movie.videoPlayer.activeSelf; frame++)
        {
            Input.touchCount = Act(movie, frame) ? 1 : 0;
            GameObject.RunFrame(0.1f);
            // The first frame shows the movie; from the next, subtitles are set in the font that
            // Start chose.
            if (frame == 1)
            {
                continue;
            }
            if (frame == 2)
            {
                Console.WriteLine("device: " + device + ", subtitle font: " + (subtitlesAtBottom ? bottom : top).fontSize);
            }
            string subtitle = bottom.text != string.Empty ? "bottom \"" + bottom.text + "\""
                : top.text != string.Empty ? "top \"" + top.text + "\"" : "none";
            string status = string.Format(CultureInfo.InvariantCulture,
                "{0} | subtitle {1} | controls alpha {2:0.00} at {3:0.000} | {4}, {5} (volume {6}) | scrubber {7:0.0}",
                menu.activeSelf ? "menu" : "player", subtitle, movie.ui.alpha, controls.anchorMin.y,
                movie.playButton.image.sprite.name, movie.muteButton.image.sprite.name, media.volume, movie.scrubber.value);
            if (status != last)
            {
                Console.WriteLine(Time.time.ToString("0.0s ", CultureInfo.InvariantCulture) + status);
                last = status;
            }
        }
        Console.WriteLine("sleep timeout: " + Screen.sleepTimeout);
    }

    private static string Arg(string[] args, int index, string fallback) => args.Length > index ? args[index] : fallback;

    // What a viewer does before the given frame; true where it is a touch.
    private static bool Act(MovieController movie, int frame)
    {
        switch (frame)
        {
            case 30: // after the controls have faded
                return true;
            case 35:
            case 40:
                movie.Mute();
                return true;
            case 45:
            case 60:
                movie.PlayPause();
                return true;
            case 50:
                movie.scrubber.value = 0.6f;
                movie.ManuallySyncScrubber();
                return true;
            case 55:
                movie.ResumeAutoSyncScrubber();
                return true;
            case 70:
            case 75:
                // The device turns to portrait, then back.
                (Screen.width, Screen.height) = (Screen.height, Screen.width);
                return false;
            case 80:
                movie.Rewind();
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Builds the scene as Unity loads it: the menu, and the video player with its screen,
    /// controls and subtitle boxes, whose fields are set before it is activated and wakes.
    /// </summary>
    /// <returns>The menu, which the player returns to.</returns>
    public static GameObject BuildScene()
    {
        GameObject menu = new GameObject("Menu");
        GameObject player = new GameObject("VideoPlayer");
        player.SetActive(false);
        MovieController movie = player.AddComponent<MovieController>();
        SubtitlesManager subtitles = player.AddComponent<SubtitlesManager>();
        GameObject screen = new GameObject("Screen", player);
        subtitles.scrMedia = screen.AddComponent<MediaPlayerCtrl>();
        subtitles.movieController = movie;
        screen.AddComponent<MeshRenderer>();

        GameObject controls = new GameObject("Controls", player);
        controls.AddComponent<RectTransform>();
        movie.ui = controls.AddComponent<CanvasGroup>();
        movie.scrubber = new GameObject("Scrubber", controls).AddComponent<Slider>();
        movie.rewindButton = Button("Rewind", controls);
        movie.muteButton = Button("Mute", controls);
        movie.playButton = Button("Play", controls);
        movie.exitButton = Button("Exit", controls);
        movie.muteOn = new Sprite { name = "muteOn" };
        movie.muteOff = new Sprite { name = "muteOff" };
        movie.play = new Sprite { name = "play" };
        movie.pause = new Sprite { name = "pause" };
        movie.muteButton.image.sprite = movie.muteOff;

        movie.subtitleTopContainer = SubtitleContainer("TopSubtitles", player);
        movie.subtitleBottomContainer = SubtitleContainer("BottomSubtitles", player);
        player.SetActive(true);
        return menu;
    }

    private static Button Button(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name, parent);
        Button button = gameObject.AddComponent<Button>();
        button.image = gameObject.AddComponent<Image>();
        return button;
    }

    // A box, with a backdrop child that holds the text.
    private static GameObject SubtitleContainer(string name, GameObject parent)
    {
        GameObject container = new GameObject(name, parent);
        container.AddComponent<RectTransform>();
        GameObject backdrop = new GameObject(name + "Backdrop", container);
        backdrop.AddComponent<RectTransform>();
        backdrop.AddComponent<Text>();
        return container;
    }
}

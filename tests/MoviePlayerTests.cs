/*
 * Drives the movie player through the same scene the example builds, one scene per test, advancing
 * time with whole frames of 0.1 s and checking what the player sets on the menu, the screen, the
 * controls, the subtitle boxes and the media control. The engine's scene list, time, input, screen
 * and preferences are static and outlive each test, so the constructor resets the settings the
 * player reads and puts the previous player away. Because frame 1 only turns the loaded movie to
 * playing, the movie's position after n frames is (n - 1) × 0.1 s.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using State = MediaPlayerCtrl.MEDIAPLAYER_STATE;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The player's jobs, through the scene as the example builds it, with frames of 0.1 s.
/// </summary>
public class MoviePlayerTests
{
    private readonly GameObject menu;
    private readonly MovieController movie;
    private readonly MediaPlayerCtrl media;

    public MoviePlayerTests()
    {
        // The previous test's player, if any, is put away with its scene.
        ArgosyMoviePlayerBinding.movieController?.videoPlayer.SetActive(false);
        Screen.width = 1280;
        Screen.height = 800;
        PlayerPrefs.SetInt("_useSubtitles", 1);
        // Preferences persist across tests, so the device type is reset; 0 is the type that scales
        // the font with the width.
        PlayerPrefs.SetInt("deviceType", 0);
        menu = Program.BuildScene();
        movie = ArgosyMoviePlayerBinding.movieController;
        media = movie.GetComponentInChildren<MediaPlayerCtrl>();
        media.length = 10;
        movie.ReturnObject = menu;
    }

    private void Play(string srt, string languageCode = "en", bool atBottom = true)
    {
        // Resources.Load reads Resources/<path>.txt beside the program, so this file is what
        // subtitle name "test" with this language code resolves to; an empty code writes
        // test_.txt.
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "subtitles");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "test_" + languageCode + ".txt"), srt);
        movie.PlayMovieAtPath("movie.mp4", "test", languageCode, atBottom);
    }

    private static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject.RunFrame(0.1f);
        }
    }

    private static Text TextOf(GameObject container) => container.GetComponentInChildren<Text>();

    [Fact]
    public void PlayingHidesTheMenuKeepsTheDeviceAwakeAndTheFirstFrameShowsScreenAndControls()
    {
        bool started = false;
        movie.onMovieStart += () => started = true;
        MeshRenderer screen = media.GetComponent<MeshRenderer>();
        Play(string.Empty);
        Assert.True(started);
        Assert.False(menu.activeSelf);
        Assert.True(movie.videoPlayer.activeSelf);
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        Assert.False(screen.enabled);
        Assert.Equal(0, movie.ui.alpha);
        Frames(1);
        Assert.True(screen.enabled);
        Assert.Equal(1, movie.ui.alpha);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ACueShowsInItsContainerAtItsTimeAndClearsBetweenCues(bool atBottom)
    {
        // Each batch of ten frames moves the movie one second, landing mid-cue or mid-gap (0.5,
        // 1.5, 2.5, 3.5 s), so reading the position a frame late changes nothing.
        Play("1\n00:00:01,000 --> 00:00:02,000\nFirst\n\n2\n00:00:03,000 --> 00:00:04,000\nSecond\n", "en", atBottom);
        GameObject shown = atBottom ? movie.subtitleBottomContainer : movie.subtitleTopContainer;
        GameObject other = atBottom ? movie.subtitleTopContainer : movie.subtitleBottomContainer;
        Frames(6);
        Assert.Equal(string.Empty, TextOf(shown).text);
        Frames(10);
        Assert.Equal("First", TextOf(shown).text);
        // Index 1 is the backdrop, since the container's own RectTransform comes first; one line
        // of text is one font size high, plus 20 of padding.
        Assert.Equal(TextOf(shown).preferredHeight + 20, shown.GetComponentsInChildren<RectTransform>()[1].sizeDelta.y);
        Frames(10);
        Assert.Equal(string.Empty, TextOf(shown).text);
        Assert.Equal(0, shown.GetComponentsInChildren<RectTransform>()[1].sizeDelta.y);
        Frames(10);
        Assert.Equal("Second", TextOf(shown).text);
        Assert.Equal(string.Empty, TextOf(other).text);
    }

    [Theory]
    [InlineData(0, "en")]
    [InlineData(1, "")]
    public void NoSubtitlesWithoutTheSettingOrALanguageCode(int useSubtitles, string languageCode)
    {
        PlayerPrefs.SetInt("_useSubtitles", useSubtitles);
        Play("1\n00:00:00,000 --> 00:00:05,000\nHidden\n", languageCode);
        Frames(5);
        Assert.Empty(movie.GetComponent<SubtitlesManager>().subtitleData);
        Assert.Equal(string.Empty, TextOf(movie.subtitleBottomContainer).text);
    }

    [Fact]
    public void ReadingSrtTakesHoursMinutesSecondsAndMillisecondsWithInclusiveBoundsAndTheFirstOverlapWins()
    {
        SubtitlesManager subtitles = movie.GetComponent<SubtitlesManager>();
        // 01:02:03,500 is 3600 + 120 + 3 + 0.5 = 3723.5 s; at 3725 both cues cover the time and
        // the first one read wins.
        subtitles.readSubtitles(new TextAsset { text = "1\n01:02:03,500 --> 01:02:05,000\nA\n\n2\n01:02:04,000 --> 01:02:06,000\nB\n" });
        Assert.Equal(3723.5f, subtitles.subtitleData[0].start);
        Assert.Equal("A", subtitles.getCurrentSubtitle(3723.5f));
        Assert.Equal("A", subtitles.getCurrentSubtitle(3725f));
        Assert.Same(subtitles.subtitleData[0], subtitles.getCurrentSubtitleObj(3725f));
        Assert.Equal("B", subtitles.getCurrentSubtitle(3726f));
        Assert.Equal(string.Empty, subtitles.getCurrentSubtitle(3726.5f));

        // The cue number sets the list slot, so a skipped number leaves a null slot that lookups
        // must step over.
        subtitles.readSubtitles(new TextAsset { text = "1\n00:00:01,000 --> 00:00:02,000\nA\n\n3\n00:00:03,000 --> 00:00:04,000\nC\n" });
        Assert.Equal(3, subtitles.subtitleData.Count);
        Assert.Null(subtitles.subtitleData[1]);
        Assert.Equal("C", subtitles.subtitleData[2].text);
        Assert.Equal("C", subtitles.getCurrentSubtitle(3.5f));
        Assert.Same(subtitles.subtitleData[2], subtitles.getCurrentSubtitleObj(3.5f));
    }

    [Theory]
    [InlineData(0, 37)]
    [InlineData(1, 75)]
    public void TheSubtitleFontScalesWithTheWidthOnATabletAndIs75OnAPhone(int deviceType, int fontSize)
    {
        PlayerPrefs.SetInt("deviceType", deviceType);
        Play("1\n00:00:00,000 --> 00:00:05,000\nHi\n");
        // The font is read after the second frame, once Start has run and a cue is set.
        Frames(2);
        Assert.Equal(fontSize, TextOf(movie.subtitleBottomContainer).fontSize);
    }

    [Theory]
    [InlineData(719, 719, 50, "IPAD", 0)]
    [InlineData(1280, 718, 100, "IPHONE", 1)]
    [InlineData(718, 1280, 100, "IPHONE", 1)]
    [InlineData(1080, 1920, 440, "IPHONE", 1)]
    public void DeviceManagerTellsATabletByItsDiagonalAndBothSides(int width, int height, float dpi, string device, int deviceType)
    {
        Screen.width = width;
        Screen.height = height;
        Screen.dpi = dpi;
        Assert.Equal(device, DeviceManager.GetDeviceType());
        Assert.Equal(deviceType, PlayerPrefs.GetInt("deviceType", -1));
    }

    [Fact]
    public void PlayPauseMuteAndRewindDriveThePlayerAndTheirIcons()
    {
        Play(string.Empty);
        // One frame to reach playing, then ten to play one second.
        Frames(11);
        movie.PlayPause();
        Assert.Equal(State.PAUSED, media.GetCurrentState());
        Assert.Same(movie.play, movie.playButton.image.sprite);
        movie.PlayPause();
        Assert.Equal(State.PLAYING, media.GetCurrentState());
        Assert.Same(movie.pause, movie.playButton.image.sprite);
        movie.Mute();
        Assert.Equal(0, media.volume);
        Assert.Same(movie.muteOn, movie.muteButton.image.sprite);
        movie.Mute();
        Assert.Equal(1, media.volume);
        Assert.Same(movie.muteOff, movie.muteButton.image.sprite);
        movie.Rewind();
        Assert.Equal(0, media.GetSeekPosition());
    }

    [Fact]
    public void DraggingTheScrubberSeeksAndPausesAndUpdateLeavesItAloneUntilResumed()
    {
        Play(string.Empty);
        Frames(11);
        movie.scrubber.value = 0.5f;
        movie.ManuallySyncScrubber();
        // A scrubber value of 0.5 on a 10-second movie is 5 s, or 5000 ms.
        Assert.Equal(5000, media.GetSeekPosition());
        Assert.Equal(State.PAUSED, media.GetCurrentState());
        Assert.Same(movie.play, movie.playButton.image.sprite);
        movie.PlayPause();
        Frames(3);
        // Playing again does not move the scrubber while it is held by a manual seek.
        Assert.Equal(0.5f, movie.scrubber.value);
        movie.ResumeAutoSyncScrubber();
        // Taken before the frame, this matches the scrubber after it, because the controller's
        // Update runs before the media's in each frame.
        float position = media.GetSeekBarValue();
        Frames(1);
        Assert.Equal(position, movie.scrubber.value);
    }

    [Fact]
    public void TheControlsFadeAfterTwoSecondsWithoutATouchAndComeBackOnATouch()
    {
        Play(string.Empty);
        Frames(20);
        Assert.Equal(1, movie.ui.alpha);
        Assert.True(movie.ui.interactable);
        Frames(3);
        // The controls stay at full alpha until frame 20, are 0.6 by frame 23 and are gone by
        // frame 25; interactable turns off once the fade has begun.
        Assert.Equal(0.6f, movie.ui.alpha, 3);
        Assert.False(movie.ui.interactable);
        Frames(2);
        Assert.Equal(0, movie.ui.alpha);
        Input.touchCount = 1;
        Frames(1);
        // The touch is cleared at once, since Input is static and would otherwise count as a touch
        // in every later frame and test.
        Input.touchCount = 0;
        Assert.Equal(1, movie.ui.alpha);
        Assert.True(movie.ui.interactable);
    }

    [Fact]
    public void TheControlsAnchorFollowsTheOrientationWhenTheWidthChanges()
    {
        RectTransform controls = movie.ui.GetComponent<RectTransform>();
        Play(string.Empty);
        Assert.Equal(0.9f, controls.anchorMin.y);
        Frames(2);
        (Screen.width, Screen.height) = (800, 1280);
        Frames(1);
        Assert.Equal(0.935f, controls.anchorMin.y);
        // 800 × 700 is wider than high, but the anchor stays, because only a change of width makes
        // the player look at the orientation again.
        Screen.height = 700;
        Frames(1);
        Assert.Equal(0.935f, controls.anchorMin.y);
        Screen.width = 1280;
        Frames(1);
        Assert.Equal(0.9f, controls.anchorMin.y);
    }

    [Fact]
    public void ExitAtTheEndAndByTheButtonBringsTheMenuBackAndRestoresTheSleepTimeout()
    {
        int exits = 0;
        movie.onMovieExit += () => exits++;
        media.length = 1;
        Screen.sleepTimeout = 30;
        Play(string.Empty);
        // With a 1-second movie the end comes on frame 11; 13 frames leave room for the exit that
        // follows.
        Frames(13);
        Assert.Equal(1, exits);
        Assert.True(menu.activeSelf);
        Assert.False(movie.videoPlayer.activeSelf);
        Assert.Equal(30, Screen.sleepTimeout);

        Play(string.Empty);
        // Playing a second time must not add a second first-frame handler.
        Assert.Single(media.OnVideoFirstFrameReady.GetInvocationList());
        Frames(1);
        movie.Exit();
        Assert.Equal(2, exits);
        Assert.True(menu.activeSelf);
        Assert.False(movie.videoPlayer.activeSelf);
        Assert.Equal(30, Screen.sleepTimeout);
        Assert.Equal(0, movie.ui.alpha);
    }

    [Fact]
    public void AwakeDeletesTheLastMoviePlayedAndClearsTheKey()
    {
        string file = Path.GetTempFileName();
        PlayerPrefs.SetString("_lastMoviePlayed", file);
        // Building a new scene wakes a new controller, whose Awake acts on the stored path.
        Program.BuildScene();
        Assert.False(File.Exists(file));
        Assert.Equal(string.Empty, PlayerPrefs.GetString("_lastMoviePlayed", "unset"));
    }

    [Fact]
    public void TheSaltHasSaltLengthCharacters()
    {
        // Only the salt's length is checked.
        DecryptionObfuscator.GetPasswordAndSalt(out string password, out string salt);
        Assert.Equal(23, salt.Length);
    }
}

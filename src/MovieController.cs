using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This script controls the taking of movie input, and making sure
/// that the subtitles are being rendered appropriately.
/// </summary>
public class MovieController : MonoBehaviour
{
	public delegate void OnMovieExit();
	public event OnMovieExit onMovieExit;

    public delegate void OnMovieStart();
    public event OnMovieStart onMovieStart;

	private GameObject m_VideoPlayer;
	private int m_SleepTime;
	private MediaPlayerCtrl m_mediaPlayerCtrl;
    private MeshRenderer m_videoScreen;
	private GameObject m_returnObject;
	private float m_lastInteractionTime;
	private float m_fadeDuration;
	private float m_elapsedTime;
	private float m_lastWidth;
	private bool m_videoLoaded;
	private bool m_isMute;
	private bool m_fadeUI;
	private bool m_autoSyncScrubber;
	private bool m_subtitlesBottom;
	public CanvasGroup ui;
	public Slider scrubber;
    public GameObject subtitleTopContainer;
    public GameObject subtitleBottomContainer;
    private SubtitleContainer m_topSubtitles;
    private SubtitleContainer m_bottomSubtitles;
	public Button rewindButton;
	public Button muteButton;
	public Button playButton;
	public Button exitButton;
	public Sprite muteOn;
	public Sprite muteOff;
	public Sprite play;
	public Sprite pause;

	/// <summary>
	/// Gets the VideoPlayer the MovieController is attached to.  Function serves as a descriptive alias for
    /// the use of the GameObject's name.
	/// </summary>
	/// <value>The video player.</value>
	public GameObject videoPlayer
	{
		get { return m_VideoPlayer; }
	}

    public int sleepTime 
	{
		get { return m_SleepTime; }
	}

    public GameObject ReturnObject
    {
        get { return m_returnObject; }
        set { m_returnObject = value; }
    }

    /// <summary>
    /// Awake runs while the object is still active, so all fields are set before it deactivates
    /// itself. PlayMovieAtPath turns it back on.
    /// </summary>
    private void Awake()
    {
        // Set up fields
        m_VideoPlayer = gameObject;
        m_mediaPlayerCtrl = GetComponentInChildren<MediaPlayerCtrl>();
        m_videoScreen = m_mediaPlayerCtrl.GetComponent<MeshRenderer>();
        m_videoLoaded = false;
        m_isMute = false;
        m_fadeUI = false;
        m_autoSyncScrubber = true;
        m_subtitlesBottom = true;
        m_elapsedTime = 0;
        m_fadeDuration = 0.25f;
        m_lastWidth = -1;

		// The file whose path is stored under "_lastMoviePlayed" is deleted if present, and the
		// key is cleared so the next Awake skips this.
		if (PlayerPrefs.GetString("_lastMoviePlayed", string.Empty) != string.Empty)
		{
			if (System.IO.File.Exists(PlayerPrefs.GetString("_lastMoviePlayed"))){
				System.IO.File.Delete (PlayerPrefs.GetString("_lastMoviePlayed"));
			}
			PlayerPrefs.SetString("_lastMoviePlayed", string.Empty);
		}

        m_topSubtitles = new SubtitleContainer(subtitleTopContainer);
        m_bottomSubtitles = new SubtitleContainer(subtitleBottomContainer);
        ArgosyMoviePlayerBinding.movieController = this;
        // The player stays hidden until PlayMovieAtPath activates it.
        gameObject.SetActive(false);
    }

    private void Start()
    {
        // Start runs on first activation. Tablets (deviceType 0, which is also the default when
        // the key is unset) scale the size by width, so 1280 px gives 75 * 0.5 = 37. Phones always
        // get 75.
        int fontSize = (PlayerPrefs.GetInt("deviceType",0)==0) ? (int)(75 * (Screen.width / 2560f)) : 75;
        m_topSubtitles.UpdateFont(fontSize);
        m_bottomSubtitles.UpdateFont(fontSize);
    }

    /// <summary>
    /// Updates the movie player for orientation changes.
    /// </summary>
    public void UpdateForOrientation()
    {
        // While inactive, m_lastWidth is not updated, so Update retries the layout after the next
        // play.
        if (!gameObject.activeSelf)
        {
            return;
        }
        RectTransform rt = ui.gameObject.GetComponent<RectTransform>();
        // The controls anchor at 0.9 of the height in landscape and 0.935 in portrait. The stored
        // width lets Update redo this only when the width changes.
        rt.anchorMin = new Vector2(rt.anchorMin.x, Screen.width > Screen.height ? 0.9f : 0.935f);
        m_lastWidth = Screen.width;
    }

    /// <summary>
    /// Plays the movie at a specific path, on the given VideoPlayer.
    /// </summary>
    /// <param name="path">Path.</param>
    public void PlayMovieAtPath(string path, string subtitleFilename, string subtitleLanguageCode, bool subtitlesAtBottom)
    {
        PlayMovieAtPath(path, subtitleFilename, subtitleLanguageCode, string.Empty, subtitlesAtBottom);
    }

    private void PlayMovieAtPath(string path, string subtitleFilename, string subtitleLanguageCode, string tempPath, bool subtitlesAtBottom)
    {
        // Save current standby settings and block standby mode until movie exits
        m_SleepTime = Screen.sleepTimeout;
        // The previous timeout is kept in m_SleepTime, and Exit restores it.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        m_VideoPlayer.SetActive(true);
        
        // Update menu for portrait-mode vs. landscape-mode
        RectTransform rt = ui.gameObject.GetComponent<RectTransform>();
        rt.anchorMin = new Vector2(rt.anchorMin.x, (Screen.width > Screen.height) ? 0.9f : 0.935f);

        // Prepare UI strings and other vars
        ui.alpha = 0;
		m_elapsedTime = 0;
		m_lastInteractionTime = Time.time;
		// Screen and controls stay hidden, and Update and subtitles stay idle, until OnVideoReady
		// sets m_videoLoaded.
		m_videoScreen.enabled = false;
        m_videoLoaded = false;

		TextAsset subtitles = null;
        Debug.Log("subtitles/" + subtitleFilename + "_" + subtitleLanguageCode);
		// Subtitles load only with a language code and "_useSubtitles" set to 1. Otherwise
		// readSubtitles gets null and the subtitle list is emptied.
		if (subtitleLanguageCode != string.Empty && PlayerPrefs.GetInt("_useSubtitles",0) == 1){
			subtitles = Resources.Load<TextAsset>("subtitles/" + subtitleFilename + "_" + subtitleLanguageCode);
		}
        Debug.Log(subtitles);
		SubtitlesManager sm = m_VideoPlayer.GetComponent<SubtitlesManager>();
		sm.readSubtitles(subtitles);

        m_topSubtitles.Reset();
        m_bottomSubtitles.Reset();

        playButton.image.sprite = pause;
        m_subtitlesBottom = subtitlesAtBottom;

        // ReturnObject must be assigned before playing, because it is dereferenced here.
        m_returnObject.SetActive(false);

        m_mediaPlayerCtrl.Load(path);
		// Exit removes both handlers, so every play that ends in Exit leaves no subscription
		// behind.
		m_mediaPlayerCtrl.OnVideoFirstFrameReady += OnVideoReady;
		m_mediaPlayerCtrl.OnEnd += Exit;

        if (onMovieStart != null)
        {
            onMovieStart();
        }
    }

    private void OnVideoReady()
    {
        // show video and controls, re-enable timer
        m_videoLoaded = true;
		m_videoScreen.enabled = true;
		m_fadeUI = false;
		ui.interactable = true;
		ui.alpha = 1;
        m_lastInteractionTime = Time.time;
        m_elapsedTime = 0;
    }

	/// <summary>
	/// Rewind the movie to the beginning.
	/// </summary>
	public void Rewind()
	{
		// In the END state, playback is restarted before seeking to the start. In any other state,
		// only a seek happens and play or pause is left as it was.
		if (m_mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.END) {
            m_mediaPlayerCtrl.Play();
            m_mediaPlayerCtrl.SeekTo(0);
        }
		else {
			m_mediaPlayerCtrl.SeekTo(0);
		}
	}

	/// <summary>
	/// Pause or play the movie, depending on it's current state.
	/// </summary>
	public void PlayPause()
	{
        // Every state other than PLAYING, including END, leads to Play.
        if (m_mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING)
        {
            m_mediaPlayerCtrl.Pause();
            playButton.image.sprite = play;
        }
        else
        {
            m_mediaPlayerCtrl.Play();
            playButton.image.sprite = pause;
        }
	}

	/// <summary>
	/// Toggles the movie's sound on or off.
	/// </summary>
	public void Mute()
	{
        m_isMute = !m_isMute;
        m_mediaPlayerCtrl.SetVolume(m_isMute ? 0 : 1);
        muteButton.image.sprite = m_isMute ? muteOn : muteOff;
	}

	/// <summary>
	/// Stop playing the movie and return to a previous point in the app's code.
	/// </summary>
	public void Exit()
	{
		// Exit is also the OnEnd handler, so it runs both when the movie finishes and from the
		// exit button.
		m_mediaPlayerCtrl.OnVideoFirstFrameReady -= OnVideoReady;
		m_mediaPlayerCtrl.OnEnd -= Exit;
        m_mediaPlayerCtrl.UnLoad();
        m_returnObject.SetActive(true);
        m_VideoPlayer.SetActive(false);
        ui.alpha = 0;
		m_videoLoaded = false;
        Screen.sleepTimeout = m_SleepTime;
        if (onMovieExit != null)
        {
            onMovieExit();
        }
        
	}

	/// <summary>
	/// Manually synchronize the movie's current frame to the UI scrubber.
	/// </summary>
	public void ManuallySyncScrubber()
	{
		// Auto sync stays off until ResumeAutoSyncScrubber, so Update does not overwrite the
		// scrubber while it is being dragged.
		m_autoSyncScrubber = false;
		if (scrubber.value != m_mediaPlayerCtrl.GetSeekBarValue())
		{
			m_mediaPlayerCtrl.SetSeekBarValue(scrubber.value);
		}

		if (m_mediaPlayerCtrl.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING) {
			m_mediaPlayerCtrl.Pause();
			playButton.image.sprite = play;
		}
	}

	/// <summary>
	/// Resumes the auto sync of the scrubber.
	/// </summary>
	public void ResumeAutoSyncScrubber()
	{
		m_autoSyncScrubber = true;
	}

	public void SetSubtitleText(string subtitleText)
	{
        // Subtitle text that arrives before the first frame is dropped.
        if (!m_videoLoaded)
        {
            return;
        }
        SubtitleContainer container = m_subtitlesBottom ? m_bottomSubtitles : m_topSubtitles;
        container.SetText(subtitleText);
	}

	private void Update()
	{
		if (!m_videoLoaded)
		{
			return;
		}

		// m_lastWidth starts at -1, so the first loaded frame always runs the layout.
		if(Screen.width!=m_lastWidth)
		{
			UpdateForOrientation();
		}

		// Reset the UI if the user touches the screen
		if (Input.touchCount > 0 || Input.GetMouseButton(0))
		{
			m_lastInteractionTime = Time.time;
			ui.alpha = 1;
			ui.interactable = true;
			m_fadeUI = false;
		}
		
		// Set timer to hide the UI when the user has not interacted with the movie for a certain number of seconds
		if (Time.time - m_lastInteractionTime > 2 && !m_fadeUI)
		{
			ui.interactable = false;
			m_fadeUI = true;
			m_elapsedTime = 0;
		}
        else if(m_autoSyncScrubber)
        {
			scrubber.value = m_mediaPlayerCtrl.GetSeekBarValue();
		}

		// Fade-out effect on UI, so that it doesn't suddenly disappear from the screen
		if (m_fadeUI)
		{
			if (m_elapsedTime < m_fadeDuration)
			{
				// Alpha falls linearly over m_fadeDuration. With 0.25 s and 0.1 s elapsed, alpha
				// is 1 - 0.4 = 0.6. Time is added after setting, so the first faded frame still
				// shows 1.
				ui.alpha = 1 - (m_elapsedTime / m_fadeDuration);
				m_elapsedTime += Time.deltaTime;
			} else {
				ui.alpha = 0;
			}
		}
	}

    public class SubtitleContainer
    {
        private Text m_text;
        private RectTransform m_backdrop;
        private int m_fontSize;
        private float m_padding = 10;

        public SubtitleContainer(GameObject container)
        {
            m_text = container.GetComponentInChildren<Text>();
            // Index 0 is the container's own RectTransform, so index 1 is the first child's. The
            // container needs at least one child with a RectTransform.
            m_backdrop = container.GetComponentsInChildren<RectTransform>()[1];
            // 75 applies until UpdateFont is called, and a new size only takes effect on the next
            // SetText.
            m_fontSize = 75;
            Reset();
        }

        public void Reset()
        {
            m_backdrop.sizeDelta = Vector2.zero;
            m_text.text = string.Empty;
        }

        public void SetText(string text)
        {
            m_text.text = text;
            if (m_text.fontSize != m_fontSize)
            {
                m_text.fontSize = m_fontSize;
            }
            // Empty text collapses the backdrop. Otherwise its height is the text height plus
            // padding on both sides, so 90 becomes 110.
            m_backdrop.sizeDelta = m_text.text == string.Empty ? Vector2.zero : new Vector2(0, m_text.preferredHeight + (m_padding * 2));
        }

        public void UpdateFont(int newSize)
        {
            m_fontSize = newSize;
        }
    }
}

/*
 * Wraps an AVPro MediaPlayer in a uGUI panel. CreateVideoPlayer builds a new player object and a
 * DisplayUGUI on this object, and Update then mirrors playback into the seek slider and an h:m:s
 * label once the video reports a duration. The play and pause buttons swap visibility and drive
 * the player's Control, while the slider handlers pause during a drag and resume only if playback
 * was running when the drag began. The max/min button reads the current time, closes this player
 * and has the paired instance in videoMaxMin open the same video, which seeks to that time once
 * its duration is known. A shared mask from manager covers the switch until MaskMaxMin hides it a
 * second later.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.UI;

public class AVProVideo : MonoBehaviour
{
    public Manager manager;

    /// <summary>
    /// Paired instance that btnMaxMin_Click hands the path, name and current time to before this
    /// one closes.
    /// </summary>
    public AVProVideo videoMaxMin;

    public Button btnPlay;
    public Button btnPause;
    /// <summary>
    /// The GameObject name of this button picks the switch direction: "btnMax" goes to landscape,
    /// any other name to portrait.
    /// </summary>
    public Button btnMaxMin;

    public Slider videoSeekSlider;

    public Text lblTime;

    /// <summary>
    /// Separate GameObject named after the video that holds the MediaPlayer; CloseVideo destroys it
    /// through guiObject._mediaPlayer.
    /// </summary>
    private GameObject mediaPlayerGameObject;

    /*************************************************************** 
     * 播放器
     ***************************************************************/
    private MediaPlayer mediaPlayer;
    private DisplayUGUI guiObject;

    /// <summary>
    /// Slider value that Update last wrote, as a 0 to 1 fraction of the duration; OnVideoSeekSlider
    /// compares against it to skip seeking to the value Update itself set.
    /// </summary>
    private float setVideoSeekSliderValue;
    /// <summary>
    /// Set when a drag starts, so OnVideoSliderUp resumes only a video that was playing.
    /// </summary>
    private bool wasPlayingOnScrub;

    /*************************************************************** 
     * 设定的当前时间
     ***************************************************************/
    private int curHour = 0;
    private int sumHour = 0;

    /*************************************************************** 
     * 设定的当前分
     ***************************************************************/
    private int curMinute = 0;
    private int sumMinute = 0;
     
    /*************************************************************** 
     * 设定的当前秒
     ***************************************************************/
    private int curSecond = 0;
    private int sumSecond = 0;

    /*************************************************************** 
     * 视频路径
     ***************************************************************/
    private string path;
    private string videoName;
    /// <summary>
    /// Start time in milliseconds handed over by the paired player; Update seeks to it once and
    /// then sets it to zero, so zero means no pending seek.
    /// </summary>
    private float playValue;

    private void Awake()
    {
        btnPlay.onClick.AddListener(()=> { btnPlay_Click(); });
        btnPause.onClick.AddListener(()=> { btnPause_Click(); });
        btnMaxMin.onClick.AddListener(()=> { btnMaxMin_Click(); });
    }

    /// <summary>
    /// Each call adds a new MediaPlayer object and a new DisplayUGUI on this object, and CloseVideo
    /// destroys both again. The player auto-starts from an absolute path or URL, so the buttons are
    /// set straight to the playing state.
    /// </summary>
    public void CreateVideoPlayer(string path, string videoName, bool loop, float playValue, ScaleMode scaleMode)
    {
        // The parent is activated too, because the portrait branch of btnMaxMin_Click hides the
        // parent of the instance it leaves.
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);

        this.path = path;
        this.videoName = videoName;
        this.playValue = playValue;

        mediaPlayerGameObject = new GameObject(videoName);

        mediaPlayer = mediaPlayerGameObject.AddComponent<MediaPlayer>();
        mediaPlayer.m_Loop = loop;

        mediaPlayer.m_VideoLocation = MediaPlayer.FileLocation.AbsolutePathOrURL;
        mediaPlayer.m_VideoPath = path;
        mediaPlayer.m_AutoStart = true;

        guiObject = gameObject.AddComponent<DisplayUGUI>();
        guiObject._mediaPlayer = mediaPlayer;
        guiObject._scaleMode = scaleMode;
        guiObject.rectTransform.localScale = Vector3.one;
        guiObject.rectTransform.pivot = new Vector2(0.5f, 0.5f); 

        btnPause.gameObject.SetActive(true);
        btnPlay.gameObject.SetActive(false);
        
    }

    void Update()
    {
        /*************************************************************** 
         * 如果视频存在 而且视频信息也存在 
         * 而且视频的播放时长大于0
         ***************************************************************/
        if (mediaPlayer && mediaPlayer.Info != null && mediaPlayer.Info.GetDurationMs() > 0f)
        {
            //当前秒数
            float curMilliseconds = mediaPlayer.Control.GetCurrentTimeMs();
            //总秒数
            float sumMilliseconds = mediaPlayer.Info.GetDurationMs();

            // The paired player hands over its time; the seek waits until the video is open.
            if (playValue > 0)
            {
                // Seek takes milliseconds, the unit GetCurrentTimeMs gave the other player;
                // clearing playValue stops later frames from seeking again.
                mediaPlayer.Control.Seek(playValue);
                playValue = 0;
            }

            // For a 200000 ms video at 50000 ms this gives 0.25.
            setVideoSeekSliderValue = curMilliseconds / mediaPlayer.Info.GetDurationMs(); 

            videoSeekSlider.value = setVideoSeekSliderValue;

            // For example, 3725000 ms gives 3725 s, then 62 min 5 s, then 1 h 2 min 5 s. The
            // current and total parts are reset every frame.
            curSecond = (int)(curMilliseconds / 1000);
            curMinute = 0;
            curHour = 0;
            if (curSecond >= 60)
            {
                curMinute = curSecond / 60;
                curSecond = curSecond % 60;
            }
            if (curMinute >= 60)
            {
                curHour = curMinute / 60;
                curMinute = curMinute % 60;
            }

            sumSecond = (int)(sumMilliseconds / 1000);
            sumMinute = 0;
            sumHour = 0;
            if (sumSecond >= 60)
            {
                sumMinute = sumSecond / 60;
                sumSecond = sumSecond % 60;
            }
            if (sumMinute >= 60)
            {
                sumHour = sumMinute / 60;

                sumMinute = sumMinute % 60;
            }

            // Parts are not zero-padded, so 65 s into a 3725 s video reads 0:1:5/1:2:5.
            lblTime.text = curHour + ":" + curMinute + ":" + curSecond + "/" + sumHour + ":" + sumMinute + ":" + sumSecond;
            
        }
    }

    /*************************************************************** 
     * 播放按钮
     ***************************************************************/
    private void btnPlay_Click()
    {
        if (mediaPlayer)
        {
            mediaPlayer.Control.Play();

            btnPlay.gameObject.SetActive(false) ;

            btnPause.gameObject.SetActive(true);
        }
    }

    /*************************************************************** 
     * 中心暂停按钮
     ***************************************************************/
    private void btnPause_Click()
    {
        if (mediaPlayer)
        {
            mediaPlayer.Control.Pause();

            btnPlay.gameObject.SetActive(true);

            btnPause.gameObject.SetActive(false);
        }
    }

    /*************************************************************** 
     * 点击全屏与返回小屏按钮
     ***************************************************************/
    private void btnMaxMin_Click()
    {
        manager.masker.gameObject.SetActive(true);
        // Read before CloseVideo destroys the player; this local hides the field of the same name.
        float playValue = mediaPlayer.Control.GetCurrentTimeMs();

        if (btnMaxMin.name.Equals("btnMax"))
        {
            Screen.orientation = ScreenOrientation.LandscapeLeft;

            CloseVideo();
            gameObject.SetActive(false);

            // The paired player gets the same path and name, always loops and stretches to fill
            // the landscape screen.
            videoMaxMin.CreateVideoPlayer(
                path, 
                videoName, 
                true, 
                playValue, 
                ScaleMode.StretchToFill); 
        }
        else
        { 
            Screen.orientation = ScreenOrientation.Portrait;

            CloseVideo();
            gameObject.SetActive(false);
            // Only the portrait branch hides the parent as well, which CreateVideoPlayer
            // reactivates when that instance is used again.
            transform.parent.gameObject.SetActive(false);

            // FitInside keeps the aspect ratio in the small view.
            videoMaxMin.CreateVideoPlayer(
                path,
                videoName,
                true,
                playValue,
                ScaleMode.FitInside);
        }

        /*************************************************************** 
         * 从视频页面，点击进入视频教程页面的时候
         * 同步关闭视频，销毁视频对象，但是不销毁此脚本
         ***************************************************************/
        Invoke("MaskMaxMin", 1);
    }

    /// <summary>
    /// Closes the media and destroys the player's GameObject and the DisplayUGUI, but keeps this
    /// script; the mediaPlayer field then tests false once Unity has destroyed the object, which
    /// stops Update and the button handlers. Clearing _mediaPlayer makes a second call do nothing.
    /// </summary>
    public void CloseVideo()
    {
        /*************************************************************** 
         * 如果视频的指向组件存在，并且指向组件里面的视频指向组件也存在
         ***************************************************************/
        if (guiObject != null && guiObject._mediaPlayer != null)
        {
            /*************************************************************** 
             * 设置全指向组件的视频的加载为 = 关闭
             ***************************************************************/
            guiObject._mediaPlayer.CloseVideo();

            /*************************************************************** 
             * 销毁视频指向组件的游戏对象
             * 销毁为空
             ***************************************************************/
            Destroy(guiObject._mediaPlayer.gameObject);

            /*************************************************************** 
             * 销毁视频指向组件代码
             ***************************************************************/
            guiObject._mediaPlayer = null;
            // Removes only the DisplayUGUI component, not this GameObject.
            Destroy(guiObject);

        } 
    }

    /// <summary>
    /// Does nothing before CreateVideoPlayer or after CloseVideo, since mediaPlayer is then
    /// missing.
    /// </summary>
    public void VideoPlayer(string url)
    {
        if (mediaPlayer)
        {
            mediaPlayer.m_VideoPath = url;
            mediaPlayer.Control.Play();
        }
    }

    /// <summary>
    /// Entry point for other scripts; it also swaps the play and pause buttons.
    /// </summary>
    public void PlayVideo()
    {
        btnPlay_Click();
    }

    public void PauseVideo()
    {
        btnPause_Click();
    }

    /// <summary>
    /// Converts the 0 to 1 slider value to milliseconds: for a 200000 ms video, 0.25 seeks to 50000
    /// ms.
    /// </summary>
    public void OnVideoSeekSlider()
    {
        if (mediaPlayer && videoSeekSlider && videoSeekSlider.value != setVideoSeekSliderValue)
        {
            mediaPlayer.Control.Seek(videoSeekSlider.value * mediaPlayer.Info.GetDurationMs());
        }
    }

    /// <summary>
    /// Remembers whether the video was playing and pauses it for the drag, then seeks to the
    /// pressed position.
    /// </summary>
    public void OnVideoSliderDown()
    {
        if (mediaPlayer)
        {
            wasPlayingOnScrub = mediaPlayer.Control.IsPlaying();
            if (wasPlayingOnScrub)
            {
                mediaPlayer.Control.Pause();
            }
            OnVideoSeekSlider();
        }
    }

    /// <summary>
    /// Clearing the flag stops a later release from starting a video the user had paused.
    /// </summary>
    public void OnVideoSliderUp()
    {
        if (mediaPlayer && wasPlayingOnScrub)
        {
            mediaPlayer.Control.Play();
            wasPlayingOnScrub = false;
        }
    }

    /*************************************************************** 
     * 从视频页面，点击进入视频教程页面的时候
     * 同步关闭视频，销毁视频对象，但是不销毁此脚本
     * 所以这里使用Controller脚本管理mask的开启与关闭，
     * 先打开，读取速度慢的时候打开时间久的话，防止误操作，
     * 延迟1s关闭mask
     ***************************************************************/
    public void MaskMaxMin()
    {
        // manager.masker is shared with other scripts, so hiding it too early uncovers the screen
        // while the paired player is still loading.
        manager.masker.gameObject.SetActive(false);
    }
}

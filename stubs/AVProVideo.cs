// Stand-in for the AVPro Video plugin (RenderHeads.Media.AVProVideo): MediaPlayer opens its video
// through the network, takes the duration from the MP4 header and plays by game time; DisplayUGUI
// only holds the player and the scale mode. No picture is decoded.
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace RenderHeads.Media.AVProVideo
{
    public class MediaPlayer : MonoBehaviour
    {
        public enum FileLocation { AbsolutePathOrURL, RelativeToProjectFolder, RelativeToStreamingAssetsFolder, RelativeToDataFolder, RelativeToPersistentDataFolder }

        public FileLocation m_VideoLocation;
        public string m_VideoPath;
        public bool m_Loop;
        public bool m_AutoStart = true;

        WWW download;
        float durationMs, timeMs;
        bool playing;

        /// <summary>Null until the video is open.</summary>
        public MediaPlayer Info { get { return durationMs > 0 ? this : null; } }
        public MediaPlayer Control { get { return this; } }

        void Start()
        {
            download = new WWW(m_VideoPath);
        }

        void Update()
        {
            if (download != null && download.isDone)
            {
                durationMs = string.IsNullOrEmpty(download.error) ? ReadDurationMs(download.bytes) : 0;
                if (durationMs <= 0) Debug.Log("MediaPlayer: cannot open " + m_VideoPath + " " + download.error);
                playing = m_AutoStart && durationMs > 0;
                download = null;
                return;
            }
            if (!playing) return;
            timeMs += Time.deltaTime * 1000;
            if (timeMs >= durationMs)
            {
                if (m_Loop) timeMs -= durationMs;
                else
                {
                    timeMs = durationMs;
                    playing = false;
                }
            }
        }

        /// <summary>The movie header box (mvhd) gives a time scale and a duration in its units.</summary>
        static float ReadDurationMs(byte[] mp4)
        {
            int at = Encoding.ASCII.GetString(mp4).IndexOf("mvhd");
            if (at < 0) return 0;
            bool v1 = mp4[at + 4] == 1;
            int p = at + 8 + (v1 ? 16 : 8);
            long scale = ReadBig(mp4, p, 4), duration = ReadBig(mp4, p + 4, v1 ? 8 : 4);
            return scale > 0 ? duration * 1000f / scale : 0;
        }

        static long ReadBig(byte[] b, int p, int n)
        {
            long v = 0;
            for (int i = 0; i < n; i++) v = (v << 8) | b[p + i];
            return v;
        }

        public float GetDurationMs() { return durationMs; }
        public float GetCurrentTimeMs() { return timeMs; }
        public bool IsPlaying() { return playing; }
        public void Play() { playing = durationMs > 0 || download != null; }
        public void Pause() { playing = false; }
        public void Seek(float timeMs) { this.timeMs = Mathf.Clamp(timeMs, 0, durationMs); }

        public void CloseVideo()
        {
            playing = false;
            durationMs = timeMs = 0;
            download = null;
        }
    }

    public class DisplayUGUI : MaskableGraphic
    {
        public MediaPlayer _mediaPlayer;
        public ScaleMode _scaleMode;
    }
}

// Stand-in for MediaPlayerCtrl, the device's native video player component (EasyMovieTexture): called members
// only. Nothing is decoded or drawn: a readable file becomes READY on a later frame, a played video shows its
// first frame on the next frame and ends after m_fLength seconds of real time; a missing or unreadable file
// reports an error on a later frame.
using System.IO;
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED, STOPPED, ERROR }

	public enum MEDIAPLAYER_ERROR { MEDIA_ERROR_UNKNOWN, MEDIA_ERROR_IO }

	public delegate void VideoEnd();
	public delegate void VideoReady();
	public delegate void VideoFirstFrameReady();
	public delegate void VideoError(MEDIAPLAYER_ERROR errorCode, MEDIAPLAYER_ERROR errorCodeExtra);

	/// <summary>The video file: a path, or a name under Application.streamingAssetsPath.</summary>
	public string m_strFileName;
	/// <summary>How long a played video lasts, in seconds (the stand-in reads no video length from the file).</summary>
	public float m_fLength = 1f;

	public VideoEnd OnEnd;
	public VideoReady OnReady;
	public VideoFirstFrameReady OnVideoFirstFrameReady;
	public VideoError OnVideoError;

	MEDIAPLAYER_STATE m_State = MEDIAPLAYER_STATE.NOT_READY;
	bool m_Loading;
	bool m_LoadFailed;
	bool m_FirstFrameReady;
	float m_Position;

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return m_State;
	}

	public bool IsFirstFrameReady()
	{
		return m_FirstFrameReady;
	}

	/// <summary>Opens the file now; READY (or the error) is reported on a later frame.</summary>
	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		m_State = MEDIAPLAYER_STATE.NOT_READY;
		m_FirstFrameReady = false;
		m_Position = 0f;
		m_Loading = true;
		m_LoadFailed = !IsReadable(strFileName);
	}

	public void Play()
	{
		if (m_State == MEDIAPLAYER_STATE.READY || m_State == MEDIAPLAYER_STATE.PAUSED
			|| m_State == MEDIAPLAYER_STATE.STOPPED || m_State == MEDIAPLAYER_STATE.END)
		{
			if (m_State != MEDIAPLAYER_STATE.PAUSED)
				m_Position = 0f;
			m_State = MEDIAPLAYER_STATE.PLAYING;
		}
	}

	public void Pause()
	{
		if (m_State == MEDIAPLAYER_STATE.PLAYING)
			m_State = MEDIAPLAYER_STATE.PAUSED;
	}

	/// <summary>Stops a loaded video and rewinds it; without a video nothing changes.</summary>
	public void Stop()
	{
		if (m_State == MEDIAPLAYER_STATE.PLAYING || m_State == MEDIAPLAYER_STATE.PAUSED || m_State == MEDIAPLAYER_STATE.END)
		{
			m_State = MEDIAPLAYER_STATE.STOPPED;
			m_Position = 0f;
		}
	}

	public void UnLoad()
	{
		m_State = MEDIAPLAYER_STATE.NOT_READY;
		m_Loading = false;
		m_FirstFrameReady = false;
		m_Position = 0f;
	}

	void Update()
	{
		if (m_Loading)
		{
			m_Loading = false;
			if (m_LoadFailed)
			{
				m_State = MEDIAPLAYER_STATE.ERROR;
				if (OnVideoError != null)
					OnVideoError(MEDIAPLAYER_ERROR.MEDIA_ERROR_UNKNOWN, MEDIAPLAYER_ERROR.MEDIA_ERROR_IO);
			}
			else
			{
				m_State = MEDIAPLAYER_STATE.READY;
				if (OnReady != null)
					OnReady();
			}
			return;
		}

		if (m_State != MEDIAPLAYER_STATE.PLAYING)
			return;
		// A device player runs on real time, whatever the game's time scale.
		if (!m_FirstFrameReady)
		{
			m_FirstFrameReady = true;
			if (OnVideoFirstFrameReady != null)
				OnVideoFirstFrameReady();
			return;
		}
		m_Position += Time.unscaledDeltaTime;
		if (m_Position >= m_fLength)
		{
			m_State = MEDIAPLAYER_STATE.END;
			if (OnEnd != null)
				OnEnd();
		}
	}

	static bool IsReadable(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
			return false;
		string path = File.Exists(fileName) ? fileName : Path.Combine(Application.streamingAssetsPath, fileName);
		try
		{
			using (FileStream stream = File.OpenRead(path))
				return true;
		}
		catch (IOException)
		{
			return false;
		}
		catch (System.UnauthorizedAccessException)
		{
			return false;
		}
	}
}

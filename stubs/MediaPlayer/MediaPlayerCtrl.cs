// Stand-in for the EasyMovieTexture plug-in (not its code): the MediaPlayerCtrl movie player with
// the calls the game makes. It decodes no video: Load makes the movie ready, plays it and reports
// its end at once, calling OnReady, OnVideoFirstFrameReady and OnEnd in that order.
using UnityEngine;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE
	{
		NOT_READY,
		READY,
		END,
		PLAYING,
		PAUSED,
		STOPPED,
		ERROR
	}

	public delegate void VideoEnd();
	public delegate void VideoReady();
	public delegate void VideoFirstFrameReady();

	public string m_strFileName;

	public VideoReady OnReady;
	public VideoFirstFrameReady OnVideoFirstFrameReady;
	public VideoEnd OnEnd;

	private MEDIAPLAYER_STATE m_CurrentState = MEDIAPLAYER_STATE.NOT_READY;

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		return m_CurrentState;
	}

	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		m_CurrentState = MEDIAPLAYER_STATE.READY;
		VideoReady ready = OnReady;
		if (ready != null)
		{
			ready();
		}
		VideoFirstFrameReady firstFrame = OnVideoFirstFrameReady;
		if (firstFrame != null)
		{
			firstFrame();
		}
		m_CurrentState = MEDIAPLAYER_STATE.END;
		VideoEnd end = OnEnd;
		if (end != null)
		{
			end();
		}
	}

	public void Play()
	{
		if (m_CurrentState != MEDIAPLAYER_STATE.NOT_READY)
		{
			m_CurrentState = MEDIAPLAYER_STATE.PLAYING;
		}
	}

	public void Stop()
	{
		if (m_CurrentState != MEDIAPLAYER_STATE.NOT_READY)
		{
			m_CurrentState = MEDIAPLAYER_STATE.STOPPED;
		}
	}

	public void UnLoad()
	{
		m_CurrentState = MEDIAPLAYER_STATE.NOT_READY;
	}
}

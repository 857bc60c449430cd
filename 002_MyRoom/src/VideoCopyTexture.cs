using UnityEngine;

public class VideoCopyTexture : MonoBehaviour 
{
	public MediaPlayerCtrl m_srcVideo;
	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( m_srcVideo != null )
		{
			// While playing or paused the texture is reassigned every frame; otherwise only when
			// it differs.
			if( this.transform.GetComponent<MeshRenderer>().material.mainTexture != m_srcVideo.GetVideoTexture() ||
			    m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING ||
			    m_srcVideo.GetCurrentState() == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED )   // 받아온 질감이 모델의 것과 같지 않거나, 재생 중이거나 일시 정지면 질감 바꾸기
			{
				// A null texture is skipped, so the model keeps its last one.
				if( m_srcVideo.GetVideoTexture() != null )  // 받아온 질감이 널이 아니면 대입
					this.transform.GetComponent<MeshRenderer>().material.mainTexture = m_srcVideo.GetVideoTexture();
			}
		}
	}
}

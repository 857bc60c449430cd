/*
 * Holds the player's own simple copy-character info from the UpdateInfo coroutine, with whether
 * that fetch succeeded.
 */
using UnityEngine;
using System.Collections;

public class WvWSimpleCopyCharacterInfoControler
{
	//その時の自分の簡易情報
	private WvwSimpleCopyCharacterInfo? m_CopyCharaInfo;
	private bool m_IsResultOK;

	//Accessor
	public WvwSimpleCopyCharacterInfo? CopyCharaInfo{get{ return m_CopyCharaInfo;}}
	public bool IsResultOK{ get { return m_IsResultOK; } }

	public WvWSimpleCopyCharacterInfoControler()
	{
	}

	public IEnumerator UpdateInfo()
	{
		yield return CommonApi.WorldOverCharacterInfoGetStart (( res, dst ) => {
			// The info is stored even when the result is not OK, so callers should check
			// IsResultOK first.
			m_IsResultOK = ( res == ServerApiResult.GAMEAPIRESULT_OK );
			m_CopyCharaInfo = dst;
		} );
	}
}

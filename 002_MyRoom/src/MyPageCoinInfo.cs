/*
 * Fetches the player's total currency, its free portion and a gacha point count from a web API.
 * The static Request coroutine resets the given instance, posts the base request parameters, waits
 * for the callback and parses the JSON reply into its fields. Callers should yield on Request
 * before reading the properties.
 */
using UnityEngine;

using System.Collections;

internal class MyPageCoinInfo
{
	//--------------------------------------------------
	// フィールド
	//--------------------------------------------------
	private int m_Coin; // 通貨(無料＋有料)
	private int m_FreeCoin; // 通貨(無料)
	private bool m_IsRequestError; // リクエストエラーの有無
	private string m_RequestStatusCode; // 結果のステータス
	private int m_GachaPoint;

	public int Coin { get { return this.m_Coin; } }
	/// <summary>
	/// Paid amount is derived: coin 150 with freeCoin 50 gives 100. If the reply has no freeCoin,
	/// it stays 0 and all coins count as paid.
	/// </summary>
	public int PaidCoin { get { return (this.m_Coin - this.m_FreeCoin); } } // 通貨(有料)
	public int FreeCoin { get { return this.m_FreeCoin; } }
	public bool IsRequestError { get { return this.m_IsRequestError; } }
	public string RequestStatusCode { get { return this.m_RequestStatusCode; } }
    public int GachaPoint { get { return this.m_GachaPoint; } }

    //--------------------------------------------------
    // コンストラクタ
    //--------------------------------------------------
    public MyPageCoinInfo()
	{
	}

	//--------------------------------------------------
	// リクエスト
	//--------------------------------------------------
	public static IEnumerator Request(MyPageCoinInfo _coinInfo, MonoBehaviour _monoBehaviour)
	{
		// Reset first so a failed request leaves zeros and the error flag, not values from an
		// earlier call.
		_coinInfo.m_Coin = 0;
		_coinInfo.m_FreeCoin = 0;
		_coinInfo.m_IsRequestError = false;
		_coinInfo.m_RequestStatusCode = string.Empty;
		_coinInfo.m_GachaPoint = 0;

		string _requestParam = WWWUtil.GetWebAPIRequestParamBase();

		string _wwwText = null;
		string _wwwError = null;
		string _wwwStatus = null;

		yield return _monoBehaviour.StartCoroutine( WWWUtil.WebAPIRequestTask( (text, error, status) => {
			_wwwText = text;
			_wwwError = error;
			_wwwStatus = status;
		}, GameConstants.WebAPIHttpHost, "POST", _requestParam, _monoBehaviour ) );

		// The status is kept even when the request fails.
		if (_wwwStatus != null) {
			_coinInfo.m_RequestStatusCode = _wwwStatus;
		}

		bool _isError = ((_wwwText == null) || (_wwwError != null));

		if (_isError) {
			_coinInfo.m_IsRequestError = true;
		} else {
			JSONObject _json = new JSONObject(_wwwText);

			JSONObject coin = _json.GetField("coin");
			JSONObject freeCoin = _json.GetField("freeCoin");
			JSONObject gachaPoint = _json.GetField("gachapoint");

			// Only "coin" is required; a missing freeCoin or gachapoint stays 0. Numbers are cast
			// to int, dropping any fraction.
			if (coin == null) {
				_coinInfo.m_IsRequestError = true;
			} else {
				_coinInfo.m_Coin = (int)coin.n;

				if (freeCoin != null) {
					_coinInfo.m_FreeCoin = (int)freeCoin.n;
				}

				if (gachaPoint != null) {
					_coinInfo.m_GachaPoint = (int)gachaPoint.n;
				}
			}
		}

		yield break;
	}
}

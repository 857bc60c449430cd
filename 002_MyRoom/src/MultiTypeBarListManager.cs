/*
 * Builds a page of bar objects from an array of BarInfo, lays them out on a grid and tracks which
 * bars are selected. Assigning bar_infos destroys the current bars, creates the first page and
 * resets the page control. Later page changes from the page control rebuild the bars from that
 * page's start index and then fire the list-change action. Each created bar gets a
 * MultiTypeBarCommand holding its BarInfo command, so OnBarClick can update selection and then run
 * that command. m_bar_list holds the live bars and is used for creating, destroying, clicking and
 * focus lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MultiTypeBarListManager : MonoBehaviour
{
	[SerializeField]
	private UIGrid m_grid = null;			//barの配置に使用するグリッド。
	[SerializeField]
	private UIScrollBar m_scroll_bar = null;	//barを横に大量に並べる場合、並べた数が描画領域を超える場合にbarをスクロールするために使用するスクロールバー
	[SerializeField]
	private BarPageControl m_bar_page_control = null;	//barが規定個数（m_max_bar_count）を超える場合のページ送り制御
	[SerializeField]
	private int m_max_bar_count = 0;	//1ページに並べられるbarの最大数。0以下の場合は全て並べる。
	//
	private BarInfo[] m_bar_infos = null;	//生成するbarの情報達。バーの情報クラス型の配列。情報クラス型は下記のクラスBarInfoを参照。
	private List<BarBase> m_bar_list = new List<BarBase>();	//生成したbarのクラスを格納する可変サイズ配列。
	[SerializeField]
	private bool m_is_multi_select = false;	//true : barの複数選択OK、false : barの選択位置を単独にするフラグ

	private Action m_list_change_event = null;	//リストの変更を通知するためのアクション

	public class BarInfo				//barの情報クラス
	{
		public UnityEngine.Object	bar_prefab;			//バーの描画用プレハブリソースを格納する変数
		public object				meta_data;			//生成するbarに渡すデータを格納する変数
		public IBarCommand			command = null;		//バー選択時に実行するコマンドクラスを格納する変数
	}
	public virtual BarInfo[] bar_infos			//BarInfo を外部からセットする。
	{
		set
		{
			// The array must be stored before AllDestroy and CreateBar run, because CreateBar
			// reads m_bar_infos.
			m_bar_infos = value;

			AllDestroy();
			CreateBar(0);		//先頭のデータからbarを生成する

			if(m_bar_page_control != null)
			{
				m_bar_page_control.NowPage = 1;		//1ページ目にする
				if(m_bar_infos.Length > 0 && m_max_bar_count > 0)
				{
					// Ceiling division: 25 infos with 10 per page give 2 + 1 = 3 pages, while 20
					// infos give exactly 2.
					m_bar_page_control.MaxPage = (m_bar_infos.Length / m_max_bar_count)
						+ (m_bar_infos.Length % m_max_bar_count == 0 ? 0 : 1);
				}
				else
				{
					// An empty array, or no page size limit, still counts as one page.
					m_bar_page_control.MaxPage = 1;
				}
			}
		}
	}

	public BarBase[] bar_list					//barをリストで取得するメソッド
	{
		get
		{
			return m_bar_list.ToArray();
		}
	}

	public Action list_chagne_event		//リストの変更を通知するためのアクション
	{
		protected get { return m_list_change_event; }
		set { m_list_change_event = value; }
	}

	public void Start()
	{
		if(m_bar_page_control != null)
		{
			//ページが切り替わった時にbarを作り直す
			m_bar_page_control.UpdateFunc += delegate (int page)
			{
				// With no page size limit all bars are already shown, so page changes are ignored.
				if (m_max_bar_count > 0)
				{
					// Pages start at 1, so page 3 with 10 per page starts at data index 20.
					int target_data_index = (page - 1) * m_max_bar_count;
					AllDestroy();
					CreateBar(target_data_index);

					if (m_scroll_bar != null)
						m_scroll_bar.scrollValue = 0.0f;

					//bar作って位置設定して、スクロールの値初期化してから、かつリストの変更を通知するアクションに値が入っていたら、通知するアクション内のコードを実行する。
					if (m_list_change_event != null)
						m_list_change_event();
				}
			};
		}
	}

	//メタデータをバーのクラスにセットして、生成したバーをグリッドに並べる関数
	private void CreateBar(int start_index)
	{
		int target_data_index;
		int creat_bar_count = m_max_bar_count;

		//barの表示最大数が0以下の場合は、格納されているバー情報に含まれるbarを全て表示
		if (creat_bar_count <= 0)
		{
			creat_bar_count = m_bar_infos.Length;
		}

		// The loop runs for the full page size, and the index check below stops it early on the
		// last page: page 3 of 25 infos creates only bars 20 to 24.
		for(int i=0; i < creat_bar_count; i++)
		{
			target_data_index = start_index + i;
			if(target_data_index < m_bar_infos.Length)
			{
				BarBase bar = (UnityEngine.Object.Instantiate(m_bar_infos[target_data_index].bar_prefab) as GameObject)
					.GetComponent<BarBase>();
				bar.name = Module.gxp<string>(4283278559u) + i.ToString();

				bar.transform.parent = transform;	//格納する親オブジェクト
				bar.parentScroll = gameObject;
				bar.transform.localPosition = Vector3.zero;		//格納する子オブジェクトのpositionの値（Vector3.zeroで0,0,0で初期化してる。）
				bar.transform.localScale = Vector3.one;			//格納する子オブジェクトの大きさ（Vector3.oneで1,1,1で初期化してる。）
				bar.MetaData = m_bar_infos[target_data_index].meta_data;	//barに渡すデータ
				// OnBarClick later finds and runs this added component; a null command means a
				// click only changes selection.
				bar.gameObject.AddComponent<MultiTypeBarCommand>().command =  //コマンドクラスの情報
					m_bar_infos[target_data_index].command;

				m_bar_list.Add(bar);
			}
		}

		// Sets the grid flag so the new children are laid out again.
		m_grid.repositionNow = true;	//グリッドの再配置。
	}

	/// <summary>
	/// 複数選択化の場合は呼ばない事
	/// </summary>
	public void FirstBarClick()
	{
		// On an empty list nothing is selected and no command runs. In multi-select mode this call
		// would toggle the first bar instead of selecting it.
		if (m_bar_list.Count > 0)
		{
			OnBarClick(m_bar_list[0]);
		}
	}

	/// <summary>
	/// リストに格納したbarの削除
	/// </summary>
	public void AllDestroy()
	{
		//foreachは配列、リスト、Dictionary（ディクショナリ）の時に使える、一回ずつの処理を繰り返したい時に使う。

		foreach (BarBase bar in m_bar_list)
		{
			//Destroyは遅延ありの物を消す、DestroyImmediateは遅延なしのゲームオブジェクトを消す
			UnityEngine.Object.DestroyImmediate(bar.gameObject);
		}
		// Cleared after destroying so the list holds no destroyed bars. DestroyImmediate removes
		// them at once, so the grid reposition that follows sees only the new children.
		m_bar_list.Clear();	//リストのclear
	}

	/// <summary>
	/// barをクリックした時に選択状態にさせる
	/// </summary>
	/// <param name="bar">クリックしたbarの対象</param>
	public void OnBarClick(BarBase bar)
	{
		if (bar != null)
		{
			//barが複数選択化の有無
			if (m_is_multi_select)
			{
				bar.IsSelected = !bar.IsSelected;
			}
			else
			{
				foreach (var item in m_bar_list)	//m_bar_listという配列変数から格納されている情報ひとつずつを取ってくる処理
				{
					// Only the clicked bar ends up selected, and clicking a bar that is already
					// selected keeps it selected.
					item.IsSelected = item == bar;
				}
			}

			// GetComponent returns the first ButtonCommandComponent on the bar, normally the
			// MultiTypeBarCommand added in CreateBar. The loop runs Execute at most once.
			var buttonCommand = bar.GetComponent<ButtonCommandComponent>();
			while(buttonCommand != null)
			{
				buttonCommand.Execute();	//クリックしたbarのコマンドを実行（コマンドクラスでオーバーライドされた関数文の中身を実行させる）
				break;
			}
		}
	}

	/// <summary>
	/// すべてのオブジェクトを返す
	/// </summary>
	public GameObject[] GetFocusObjects()
	{
		//barのリストをゲームオブジェクトのリストに変換する
		List<GameObject> objList = m_bar_list.ConvertAll(item =>
		{
			return item.gameObject;
		});
		// Bars come out with the last-created first, followed by the page control's focus objects.
		objList.Reverse();	//Reverse：リスト要素の順番を逆にします。
		if (m_bar_page_control != null)
		{
			objList.AddRange(m_bar_page_control.GetFocusObjList().ToArray());	//AddRange：リストの最後に指定されたコレクションをすべて追加
		}
		return objList.ToArray();
	}
}

/*
 * Shows a rank as a row of child gauge sprites: each child gets the icon sprite picked for the
 * rank, and only the first few stay active.
 */
using UnityEngine;

public class RankIconManager : MonoBehaviour {


    public void SetRank( int rank ) {

        //ゲージの取得
        UISprite[] Gauge = gameObject.transform.GetComponentsInChildren<UISprite>();

        if ( rank < 0 ) {
            return;
        }

        int len = Gauge.Length;


        int sprite = ItemData.CalcRankIconIndex( rank );
        int range = 0;


        //ゲージ数が全然ない場合
        if ( rank <= 0 ) {
            range = 0;
        } else {
            // For example, with 5 gauges rank 7 shows 2, and rank 10 wraps to 0, which becomes 5
            // so all of them show.
            int gage = rank % len;

            if (gage == 0) {
                gage = len;
            }

            range = gage;
        }
      

        //ゲージ描画
        for ( var i = Gauge.Length - 1; i >= 0; i-- ) {
            Gauge[i].spriteName = ItemData.LankIconName[sprite];
            Gauge[i].gameObject.SetActive( i + 1 <= range );
        }

    }


}

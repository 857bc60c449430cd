/*
 * Shows a shortcut page number on a touch button and recolours the button to match that page.
 * ShortCutIndexLabelChange takes a zero-based page index, writes it as a one-based label and sets
 * the background colour, label colour and label shadow colour for that page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UGUI
{
    public class ChangeTouchButton : TouchButton
    {
        /// <summary>
        /// Looks up the Shadow component on pageText the first time it is needed and caches it.
        /// Unity's object-to-bool check is false for a missing or destroyed component, so in those
        /// cases the lookup runs again.
        /// </summary>
        UnityEngine.UI.Shadow textEffect{
            get {
                return _textEffect ? _textEffect : (this._textEffect = this.pageText.GetComponent<UnityEngine.UI.Shadow>());
            }
        }

        UnityEngine.UI.Shadow _textEffect;
        [SerializeField]
        Image backgroundImage;

        [SerializeField]
        Text pageText;

        /// <summary>
        /// ボタンの色とかを変更する処理
        /// </summary>
        /// <param name="index"></param>
        public void ShortCutIndexLabelChange (int index){
            // The label is one-based: index 0 shows "1" and index 4 shows "5".
            this.pageText.text = (index + 1).ToString();
            // Only indexes 0 to 4 change colours. Indexes 0 and 1 use white text with a black
            // shadow on red or blue. Indexes 2 to 4 use black text with a white shadow. Any other
            // index updates the label text but keeps whatever colours were set before.
            switch (index) {
            case 0:
                backgroundImage.color = Color.red;
                pageText.color = Color.white;
                textEffect.effectColor = Color.black;
                break;
            case 1:
                backgroundImage.color = Color.blue;
                pageText.color = Color.white;
                textEffect.effectColor = Color.black;
                break;
            case 2:
                backgroundImage.color = Color.green;
                pageText.color = Color.black;
                textEffect.effectColor = Color.white;
                break;
            case 3:
                backgroundImage.color = Color.yellow;
                pageText.color = Color.black;
                textEffect.effectColor = Color.white;
                break;
            case 4:
                backgroundImage.color = Color.white;
                pageText.color = Color.black;
                textEffect.effectColor = Color.white;
                break;
            }
        }
    }
}

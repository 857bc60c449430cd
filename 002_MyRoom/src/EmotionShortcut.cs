/*
 * Keeps a fixed-size array of shortcut slots for one character's emotions and mirrors it in
 * PlayerPrefs. LoadData rebuilds every slot from two keys per slot: a kind and an ID string.
 * ShortcutSave writes the slot and both keys together. ShortcutReset, and LoadData when an emotion
 * is missing, store an empty slot through ShortcutSave. IsShortCut then searches the loaded slots.
 */
using UnityEngine;

public class EmotionShortcut{
    /** ショートカットの感情のデータ */
    public ShortcutData[] shortcutData;

    public EmotionShortcut() {
        // Slots stay null until LoadData or ShortcutSet fills them.
        shortcutData = new ShortcutData[ShortCutManager.SHORTCUT_MAX_COUNT];
    }

    /**
     * ショートカットのデータを設定
     */
    public void ShortcutSet(int index, ShortcutData data) {
        shortcutData[index] = data;
    }

    /**
     * 初期化
     */
    public void DataReset() {
        for (int i = 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++) {
            // Leaves slots null, unlike LoadData, which fills unused slots with an empty
            // ShortcutData; PlayerPrefs is untouched.
            shortcutData[i] = null;
        }
    }

    /**
     * ショートカットのデータ読み込み
     */ 
    public void LoadData(int charaNo) {
        for(int i= 0; i < ShortCutManager.SHORTCUT_MAX_COUNT; i++) {
            // Keys join the character number, a fixed text and the slot index, e.g. charaNo 3 and
            // slot 1 give "3emotion_Shortcut1".
            byte sCutDataType = (byte)PlayerPrefs.GetInt(charaNo + "emotion_Shortcut" + i);
            string emotionId = PlayerPrefs.GetString(charaNo + "emotion_ShortcutId" + i);
            if(sCutDataType == (int)ShortcutKind.Emotion) {
                //IDが読めない場合は0
                int id = 0;
                // A non-numeric or empty ID string makes TryParse set id to 0, which is still
                // looked up.
                int.TryParse(emotionId, out id);
                //感情のElementを登録
                EmotionElement emotion = GlobalResources.GLOBAL_RESOURCES.emotionData.find(id, false);
                if(emotion != null) {
                    EmotionShortcutData data = new EmotionShortcutData(emotion);
                    this.ShortcutSet(i, data);
                } else {
                    //感情が存在しない場合は未登録にする
                    this.ShortcutSet(i, new ShortcutData());
                    // Overwrites the stored keys with kind Non and an empty ID, so the missing
                    // emotion is not looked up again on the next load.
                    this.ShortcutReset(i, charaNo);
                }
            } else {
                //感情以外・情報がない
                this.ShortcutSet(i, new ShortcutData());
            }
        }
    }

    /** 感情がショートカットに登録されているかどうか */
    public bool IsShortCut(EmotionElement in_emotion) {
        if(in_emotion == null) {
            return false;
        }

        for(int i = 0; i < shortcutData.Length;i++) {
            // Null slots and non-emotion kinds fail this test; matches compare emotion_no, not
            // references.
            if(shortcutData[i] is EmotionShortcutData) {
                var ss = shortcutData[i] as EmotionShortcutData;
                //空なら飛ばす
                if(ss.emotionEle == null ) {
                    continue;
                }
                //もしIDがおなじだったら
                if(ss.emotionEle.emotion_no == in_emotion.emotion_no) {
                    //登録されてる
                    return true;
                }
            }
        }
        //登録されてない
        return false;
    }

    /**
     * ショートカットの保存処理
     */ 
    public void ShortcutSave<T>(T data,ShortcutKind kind , int in_shortCutIndex,string value,int charaNo) where T : ShortcutData {
        this.ShortcutSet(in_shortCutIndex, data);
        PlayerPrefs.SetInt(charaNo + "emotion_Shortcut" + in_shortCutIndex , (int)kind);
        PlayerPrefs.SetString(charaNo + "emotion_ShortcutId" + in_shortCutIndex , value);
    }

    /**
     * ショートカットを未登録にする
     */
    public void ShortcutReset(int in_shortCutIndex, int charaNo) {
        ShortcutData data = new ShortcutData();
        this.ShortcutSave(data, ShortcutKind.Non, in_shortCutIndex, string.Empty, charaNo);
    }
}

/// <summary>
/// Holds one emotion row's motion, display and unlock settings with constructor defaults.
/// GetRandomStartEffect passes this row's effect number and a random value supplied by the caller
/// to the shared emotion effect table, which picks the start effect.
/// </summary>
[System.Diagnostics.DebuggerDisplay("Id = {emotion_no}, Name = {emotion_name}")]
public class EmotionElement {
    public byte weapon_category;
    public string emotion_name;
    public string motion_type1;
    public string motion_type2;
    public string motion_type3;
    public float motion1_playTime;
    public string emotion_Description;
    public string iconPath;
    public bool weapon_Disp;
    public bool loopFlag;
    public float break_time;
    public float motion3_playTime;
    public string action_tag_name;
    public int clear_quest;
    public int effect;
    public int itemNumber;
    public bool release;
    public int emotion_no;
    public EmotionElement() {
        weapon_category = 0;
        emotion_name = string.Empty;
        motion_type1 = string.Empty;
        motion_type2 = string.Empty;
        motion_type3 = string.Empty;
        motion1_playTime = 0;
        emotion_Description = string.Empty;
        iconPath = string.Empty;
        weapon_Disp = false;
        loopFlag = false;
        break_time = 0;
        motion3_playTime = 0;
        clear_quest = 0;
        effect = 0;
        itemNumber = 0;
        // release is the only flag that starts true. The other numbers and flags start at zero or
        // false, and the strings set here start empty. action_tag_name is never set here and stays
        // null.
        release = true;
        emotion_no = 0;
    }
	/// <summary>
	/// ランダムに再生する起動エフェクトを取得する
	/// </summary>
	/// <param name="random_value">乱数</param>
    public EmotionEffectElement GetRandomStartEffect(int random_value)
	{		
        // This row only supplies effect as the lookup key. Which element comes back, including for
        // effect 0, is decided by the shared table's GetRandomEffect.
        return GlobalResources.GLOBAL_RESOURCES.emotionEffectData.GetRandomEffect(effect, random_value);

	}
}

/*
 * A serializable record of one item in a pack, filled from a string dictionary of response fields.
 * The dictionary constructor copies a field only when its key is present. Numbers are parsed with
 * int.TryParse, and text goes through CommonApiBase.GetWebAPIResponseText. The parameterless
 * constructor leaves every field at its default.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pack内にインスタンスと変数を持たせる
/// </summary>
[System.Serializable]
public class PackContentType
{
    public int product_id;      //ProductID
    public string name;         //表示名
    public string game_id;      //表示用疑似ProductID
    public int icon_id;         //アイコンを検索するID
    public string refine;       //冷甘
    public string grade;        //格付け
    public string slot;         //スロットランクB~始源
    public string explain1;     //説明文1
    public string explain2;     //説明文2
    public string explain3;     //一覧表示用スペック
    public int stack;           //メダルは必要メダル数
    public PackContentType()
    {
    }
    //デフォルトで受け取ったDictionaryから取り出し
    public PackContentType(Dictionary<string, string> dictionary)
    {
        // With a null dictionary every field keeps its default: 0 for the ints and null for the
        // strings.
        if (dictionary == null)
            return;
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_PRODUCT_ID))
            int.TryParse(dictionary[GameConstants.PARAMETER_KEY_PRODUCT_ID], out product_id);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_NAME))
            name = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_NAME]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_GAME_ID))
            game_id = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_GAME_ID]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_ICON_ID))
            int.TryParse(dictionary[GameConstants.PARAMETER_KEY_ICON_ID], out icon_id);
        // The key constant is named PARAMETER_KEY_RERINE and fills the refine field.
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_RERINE))
            refine = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_RERINE]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_GRADE))
            grade = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_GRADE]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_SLOT))
            slot = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_SLOT]);

        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_EXPLAIN1))
            explain1 = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_EXPLAIN1]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_EXPLAIN2))
            explain2 = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_EXPLAIN2]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_EXPLAIN3))
            explain3 = CommonApiBase.GetWebAPIResponseText(dictionary[GameConstants.PARAMETER_KEY_EXPLAIN3]);
        if (dictionary.ContainsKey(GameConstants.PARAMETER_KEY_STACK))
            int.TryParse(dictionary[GameConstants.PARAMETER_KEY_STACK], out stack);
    }
    public void SetParameters(CompactDictionary<string, string> dictionary)
    {

    }
}

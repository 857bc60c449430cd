using UnityEngine;

/// <summary>
/// Defines the <see cref="ReincarnationUtil" />
/// 転生利用側で広く使われると思われる定数などを定義するAPIクラス
/// </summary>
public sealed class ReincarnationUtil : ReincarnationUtilBase
{
}

/// <summary> 状態が変わったときに呼ばれ、処理を続けるかを返す通知 </summary>
public delegate bool PredicateCallback();

/// <summary> 引数なしの通知 </summary>
public delegate void VoidCallback();

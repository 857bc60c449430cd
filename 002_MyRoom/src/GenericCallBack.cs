/// <summary>
/// Single-method callback; T is the argument type passed to CallBackFunction.
/// </summary>
public interface GenericCallBack<T> {
    /// <summary>
    /// 処理を呼び出す
    /// </summary>
    void CallBackFunction(T t);

}

/// <summary>
/// Adds a serial code string to ItemInfoBar; it is null until set, and the setter stores any value
/// unchecked.
/// </summary>
public class SyvoDexInfoBar : ItemInfoBar {

    // コード
    private string serialCode;
    public string SerialCode {
        get {
            return this.serialCode;
        }
        set {
            this.serialCode = value;
        }
    }

}

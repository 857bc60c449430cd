/*
 * Creates the WvW menu's working objects behind their interfaces. Each call returns a fresh
 * instance that shares no state with the others, so callers decide lifetime and reuse.
 */
namespace WvWMenu {
/// <summary>
/// WvWメニューの操作クラスを作るファクトリークラス
/// </summary>
public class OperationFactory : IOperationFactory {
	public OperationFactory () {
	}

	/// <summary>
	/// ForceInfoAcquisitionの作成
	/// </summary>
	/// <returns>ForceInfoAcquisition</returns>
	public IForceInfoAcquisition CreateForceInfoAcquisition () {
		return new ForceInfoAcquisition ();
	}

	/// <summary>
	/// RacentLogListAcquisitionの作成
	/// </summary>
	/// <returns>RacentLogListAcquisition</returns>
	public IRacentLogListAcquisition CreateRacentLogListAcquisition() {
		return new RacentLogListAcquisition ();
	}

	/// <summary>
	/// SimpleCommandListAcquisitionの配列作成
	/// </summary>
	/// <returns>SimpleCommandListAcquisitionの配列</returns>
	public ISimpleCommandListAcquisition[] CreateSimpleCommandListAcquisitions() {
		// Returns two lists in a fixed order, in-map first and in-world second. Each still needs
		// Initialize before its name, chat type or commands are filled.
		return new ISimpleCommandListAcquisition[] {
			new InMapSimpleCommandListAcquisition(),
			new InWorldSimpleCommandListAcquisition()
		};
	}

	/// <summary>
	/// FieldInfoAcquisitionの作成
	/// </summary>
	/// <returns>FieldInfoAcquisition</returns>
	public IFieldInfoAcquisition CreateFieldInfoAcquisition () {
		// A new instance starts with an empty field list and login field 0, so GetFieldInfo
		// returns null until UpdateStart completes.
		return new FieldInfoAcquisition ();
	}

	/// <summary>
	/// SimpleCommandManagerの作成
	/// </summary>
	/// <returns>SimpleCommandManager</returns>
	public ISimpleCommandManager CreateSimpleCommandManager() {
		return new SimpleCommandManager ();
	}

	/// <summary>
	/// RescueCommandManagerの作成
	/// </summary>
	/// <returns>RescueCommandManager</returns>
	public IRescueCommandManager CreateRescueCommandManager() {
		// The manager's field number stays 0 until field_no is set.
		return new RescueCommandManager ();
	}
}
}

/// <summary>
/// Holds one purchase's type, signature and raw JSON; the three-argument constructor also parses
/// that JSON into ReceiptData so productId can be read from it.
/// </summary>
public class PurchaseObject {
	public PurchaseObject() {
		itemType = null;
		signature = null;
		jsonPurchaseInfo = null;
		ReceiptData = null;
	}
	public PurchaseObject(string _itemType, string _signature, string _jsonPurchaseInfo) {
		itemType = _itemType;
		signature = _signature;
		jsonPurchaseInfo = _jsonPurchaseInfo;
		ReceiptData = new JSONObject(jsonPurchaseInfo);
	}
	public string itemType {
		get; set;
	}
	public string signature {
		get; set;
	}
	public string jsonPurchaseInfo {
		get; set;
	}
	public JSONObject ReceiptData {
		get; set;
	}
	public string productId {
		get {
			// ReceiptData is null after the parameterless constructor, so it must be assigned
			// before this is read.
			return ReceiptData.GetField("productId").str;
		}
	}

	public override string ToString ()
	{
		return "PurchaseData: " +
			"Type: " + itemType + "  " +
			"ObjectId: " + signature + "  " +
			"Cost: " + jsonPurchaseInfo + " \n";
	}
}

namespace RescueBoard.Ctrl {
	/// <summary>
	/// 救助掲示板の UI のパス.
	/// </summary>
	public static class DescriptionUIPath {
		/// <summary>「救助依頼をだす」ボタンビュー.</summary>
		public const string RESCUE_REQUEST_PATH = "RescueBoard/RescueRequestWindow";
	}
}

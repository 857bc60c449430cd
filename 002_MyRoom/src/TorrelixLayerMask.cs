/// <summary>
/// プロジェクトで使うレイヤー番号.
/// </summary>
public class TorrelixLayerMask
{
	public static readonly TorrelixLayerMask inst = new TorrelixLayerMask();

	public readonly int WATER = 4;
	public readonly int UI = 5;
	public readonly int BACKGROUND = 8;
	public readonly int UI_EFFECT = 9;
	public readonly int UGUI = 10;
	public readonly int OVERLAY_UI = 11;
	public readonly int FULLSCREEN_UI = 12;
	public readonly int WORK = 13;
	public readonly int PREVIEW = 14;
	public readonly int GROUND = 15;
	public readonly int MOVE_FLOOR = 16;
	public readonly int ENEMY = 17;
	public readonly int RECEIVE_LIGHT = 18;
	public readonly int PLAYER = 19;
}

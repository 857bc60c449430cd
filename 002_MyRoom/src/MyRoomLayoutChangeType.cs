/// <summary>
/// How a my room layout change treats a piece of furniture: put out new, move one already placed,
/// or take it away (the number ChangeMyRoomLayout sends).
/// </summary>
public enum MyRoomLayoutChangeType
{
	Add = 0,
	Replace = 1,
	Delete = 2,
}

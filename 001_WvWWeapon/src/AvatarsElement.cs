/// <summary>
/// One row of AvatarsData.
/// </summary>
public class AvatarsElement
{
	public int id;
	public AvatarDisplay avatarDisplay;
}

/// <summary>
/// Plain data holder for a damage radius, a bone name and an x, y, z position.
/// </summary>
public class DamageArea 
{
	public float damage_radius;
	public string bone_name;
	public float position_x;
	public float position_y;
	public float position_z;
	public DamageArea(){
	}
}

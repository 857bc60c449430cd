/// <summary>
/// Reads six float resistances for fire, water, wind, earth, light and dark. If bytes remain, six
/// soulgem resistances follow in the same element order. A shorter reply leaves the soulgem values
/// at 0.
/// </summary>
public class ElementCaseGetAddStatusResponse : ResponsePacket
{
	public float regist_fire;

	public float regist_water;

	public float regist_wind;

	public float regist_earth;

	public float regist_light;

	public float regist_dark;

	/// <summary>
	/// These mirror the six base resistances in order and are filled only by the optional section.
	/// </summary>
	public float soulgem_regist_fire;

	public float soulgem_regist_water;

	public float soulgem_regist_wind;

	public float soulgem_regist_earth;

	public float soulgem_regist_light;

	public float soulgem_regist_dark;

	public override bool ReadResponse(BinaryInputStream response)
	{
		this.regist_fire = response.ReadFloat();
		this.regist_water = response.ReadFloat();
		this.regist_wind = response.ReadFloat();
		this.regist_earth = response.ReadFloat();
		this.regist_light = response.ReadFloat();
		this.regist_dark = response.ReadFloat();
		// One check covers all six soulgem floats.
		if (!response.EndOfStream())
		{
			this.soulgem_regist_fire = response.ReadFloat();
			this.soulgem_regist_water = response.ReadFloat();
			this.soulgem_regist_wind = response.ReadFloat();
			this.soulgem_regist_earth = response.ReadFloat();
			this.soulgem_regist_light = response.ReadFloat();
			this.soulgem_regist_dark = response.ReadFloat();
		}
		return true;
	}
}

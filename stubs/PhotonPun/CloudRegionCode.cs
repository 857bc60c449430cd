// Stands in for Photon PUN classic: CloudRegionCode, the Photon cloud regions.
public enum CloudRegionCode
{
	eu,
	us,
	asia,
	jp,
	kr,
	ru,
}

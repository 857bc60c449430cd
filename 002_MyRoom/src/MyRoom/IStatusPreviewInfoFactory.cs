/*
 * Turns a furniture id into a StatusPreviewInfo through CreateStatusPreviewInfo.
 */
namespace MyRoom
{
	public interface IStatusPreviewInfoFactory
	{
		StatusPreviewInfo CreateStatusPreviewInfo( int furniture_id);
	}
}

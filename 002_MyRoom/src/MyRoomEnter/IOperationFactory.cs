/*
 * Creates the room entry objects through parameterless methods. It reuses MyRoom's money
 * acquisition and room buy manager types, so both screens share those contracts.
 */
namespace MyRoomEnter
{
	public interface IOperationFactory
	{
		IEnterRoomListAcquisition CreateEnterRoomListAcquisition();
		MyRoom.IPossessionMoneyAcquisition CreatePossessionMoenyAcquisition();
		ILevelConditionAcquisition CreateLevelConditionAcquisition();
		IRoomOpenStatusAcquisition CreateRoomOpenStatusAcquisition();
		IRoomEnterManager CreateRoomEnterManager();
		MyRoom.IRoomBuyManager CreateRoomBuyManager();
	}
}

/*
 * Holds the four operation objects a rank window uses. CreateOperations fills every property from
 * one factory, so they stay null until it has been called.
 */
using UnityEngine;

namespace WvWRank
{
	public class Operations
	{

		public IRankListAcquisition rank_list_acquisition { get; set; }

		public ICrystalAcquisition crystal_acquisition { get; set; }

		public IMyRankInfoAcquisition my_rank_info_acquisition { get; set; }

		public IRankRegisterManager rank_register_manager { get; set; }

		public void CreateOperations(IOperationFactory factory)
		{
			rank_list_acquisition = factory.CreateRankListAcquisition();
			crystal_acquisition = factory.CreateCrystalAcquisition();
			my_rank_info_acquisition = factory.CreateMyRankInfoAcquisition();
			rank_register_manager = factory.CreateRankRegisterManager();
		}
	}

}

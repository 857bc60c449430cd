/*
 * Creates the concrete WvWRank operations behind their interfaces: rank list, crystal, own rank
 * info and rank registration, with a new instance on each call.
 */
namespace WvWRank
{
    public class OperationFactory : IOperationFactory
    {
        public IRankListAcquisition CreateRankListAcquisition()
        {
            return new RankListAcquisition();
        }

        public ICrystalAcquisition CreateCrystalAcquisition()
        {
            return new CrystalAcquisition();
        }

        public IMyRankInfoAcquisition CreateMyRankInfoAcquisition()
        {
            return new MyRankInfoAcquisition();
        }

        public IRankRegisterManager CreateRankRegisterManager()
        {
            return new RankRegisterManager();
        }
    }
}

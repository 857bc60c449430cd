/*
 * Holds one selected ProductionSituation reference, which is null until set.
 */
namespace GuildRoom
{
    public class SelectProductionSituationManager : ISelectProductionSituationManager
    {
        private ProductionSituation m_situation;

        public ProductionSituation situation { get { return this.m_situation; } set { this.m_situation = value; } }
    }
}

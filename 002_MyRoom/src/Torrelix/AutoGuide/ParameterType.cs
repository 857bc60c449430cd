namespace Torrelix.AutoGuide
{
    /// <summary>
    /// Keys of the values shared between auto-guide nodes through GlobalParameter.
    /// </summary>
    public enum ParameterType
    {
        DestinationFieldNo,
        DestinationNPCNo,
        DestinationorlaVikId,
        UsePortal,
        QuestId,
        HpRatio,
        MpRatio,
        FieldId,
    }
}

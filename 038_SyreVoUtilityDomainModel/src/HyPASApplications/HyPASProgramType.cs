namespace OBROVIK.Utility.DomainModel.HyPASApplications
{
    public enum HyPASProgramType
    {
        Unknown,
        Local,
        Global
    }
}

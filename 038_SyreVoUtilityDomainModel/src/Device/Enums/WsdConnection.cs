namespace SyreVo.Utility.DomainModel.Device.Enums
{ 
    public enum WsdConnection
    {
        Good = 0,
        Warning = 1,
        NotSupported = 2,
        Undefined = 3
    }
}

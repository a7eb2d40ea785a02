namespace OBROVIK.Utility.DomainModel.Device.Enums
{
    public enum EthernetModeType
    {

    }
}

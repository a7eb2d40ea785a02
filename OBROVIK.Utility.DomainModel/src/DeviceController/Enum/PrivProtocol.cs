/*
 * Privacy protocol with casing aliases: DES and Des are 0, AES and Aes are 1.
 */
namespace OBROVIK.Utility.DomainModel.DeviceController.Enum
{
    public enum PrivProtocol
    {
        DES = 0,
        Des = 0,
        AES = 1,
        Aes = 1
    }
}

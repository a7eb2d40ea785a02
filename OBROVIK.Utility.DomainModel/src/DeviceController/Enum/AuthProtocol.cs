/*
 * Authentication protocol; every spelling maps to one of two values, MD5 at 0 or SHA and SHA1 at
 * 1.
 */
namespace OBROVIK.Utility.DomainModel.DeviceController.Enum
{
    public enum AuthProtocol
    {
        MD5 = 0,
        Md5 = 0,
        SHA = 1,
        Sha = 1,
        SHA1 = 1
    }
}

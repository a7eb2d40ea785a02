namespace OBROVIK.Utility.Common.Security.Abstract
{
    /// <summary>
    /// Encrypts and decrypts stored secrets (passwords in the database and settings); null stays null.
    /// </summary>
    public interface IEncryption
    {
        string Encrypt(string value);

        string Decrypt(string value);
    }
}

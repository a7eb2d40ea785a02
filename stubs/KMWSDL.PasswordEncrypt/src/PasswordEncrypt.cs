// Stand-in for the vendor class KMWSDL.PasswordEncrypt.PasswordEncrypt (see the csproj): encodes the password of a SOAP
// login as Base64 of SHA-256 over "user:password" (UTF-8), so the clear password never travels in the request.
using System;
using System.Security.Cryptography;
using System.Text;

namespace KMWSDL.PasswordEncrypt
{
    public class PasswordEncrypt
    {
        public string getPasswordString(string user, string password)
        {
            var bytes = SHA256.HashData(Encoding.UTF8.GetBytes((user ?? string.Empty) + ":" + (password ?? string.Empty)));
            return Convert.ToBase64String(bytes);
        }
    }
}

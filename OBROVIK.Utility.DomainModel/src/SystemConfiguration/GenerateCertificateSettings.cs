/*
 * Immutable certificate generation parameters: algorithm, key size, validity in days and subject
 * name, all fixed by the constructor behind get-only properties. The constructor stores its
 * arguments as given and checks none of them. A zero or negative key size or validity, or a null
 * subject, is therefore kept unchanged.
 */
using OBROVIK.Utility.DomainModel.SystemConfiguration.Enums;

namespace OBROVIK.Utility.DomainModel.SystemConfiguration
{
    public class GenerateCertificateSettings
    {
        public GenerateCertificateSettings(CertificateAlgorithm algorithm, int keySize, int validityDays, string subjectName)
        {
            Algorithm = algorithm;
            KeySize = keySize;
            ValidityDays = validityDays;
            SubjectName = subjectName;
        }

        public CertificateAlgorithm Algorithm { get; }

        public int KeySize { get; }

        public int ValidityDays { get; }

        public string SubjectName { get; }
    }
}

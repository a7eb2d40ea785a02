/*
 * Decides whether licensed features are active by checking activation keys as RSA PKCS#1
 * signatures over a JSON form of the licensee's details. Most public methods first build the list
 * of known features from the feature state provider. Each enum value is paired with its display
 * name from _featureNames, or with its enum name when there is none, and stored records or
 * requests are matched to features by that display name. Reads re-verify stored records and
 * deactivate those that fail, so reads can change storage. Successful activations also add a
 * system notification and write an audit event, both services taken from the IoC container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBROVIK.DataAccess.Data.Abstract;
using OBROVIK.Utility.AuditLogCore.Factory.Abstract;
using OBROVIK.Utility.AuditLogCore.Model;
using OBROVIK.Utility.DomainModel.LicenseActivation;
using OBROVIK.Utility.DomainModel.Notifications;
using OBROVIK.Utility.DomainModel.Notifications.Service;
using OBROVIK.Utility.DomainModel.Notifications.Service.System;
using OBROVIK.Utility.FeatureSupport;
using OBROVIK.Utility.Ioc;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace OBROVIK.Utility.LicensedFeatureSupport
{
    public class LicensedFeatureSupport : ILicensedFeatureSupport
    {

        private ILicenseFeatureDataAccess _dataAccess;
        private IFeatureStateProvider _featureManager;
        /// <summary>
        /// RSA public key in the XML form parsed by ValidateLicenseSignature; it holds only Modulus
        /// and Exponent elements, so the imported key can verify signatures but not create them.
        /// </summary>
        private readonly string public_key = "<RSAKeyValue><Modulus>tepYv5hLyq8aEkQFapaN3HgKwd6arQowQgvhYQm13FwDegQBHMPJEIBp0kR1OZIs8ebOgYiu3tkBwjvOoTxOqawvG7Hd9YpNgFxeArgDLTWyg72IZpvjrNdZSETIXgbGQSoA4Ec5GiBWCrzf+inYtYNjZWrU8pFiPxJJB+zUT2E=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Display names keyed by feature; stored records, requests and signatures use these names,
        /// and features without an entry fall back to their enum name in the lists built by the
        /// public methods.
        /// </summary>
        private readonly Dictionary<Feature, String> _featureNames = new Dictionary<Feature, String>(){
                                                                                                        {Feature.SCEP, "SCEP Manager"}
                                                                                                       };
        /// <summary>
        /// Title and message strings for the notification added on activation, keyed by feature; a
        /// feature without an entry gets its enum name for both.
        /// </summary>
        private readonly Dictionary<Feature, String> _newFeatureNotificationTitle = new Dictionary<Feature, String>(){
                                                                                                                    {Feature.SCEP, "str_lbl_SCEP_NewFeature_NotificationSubject"}
                                                                                                                }; 
        private readonly Dictionary<Feature, String> _newFeatureNotificationMessage = new Dictionary<Feature, String>(){
                                                                                                                    {Feature.SCEP, "str_lbl_SCEP_NewFeature_NotificationMessage"}
                                                                                                                  }; 

        /// <summary>
        /// Both dependencies are required; a null one throws ArgumentNullException carrying the
        /// interface name as the parameter name.
        /// </summary>
        public LicensedFeatureSupport(ILicenseFeatureDataAccess dataAccess, IFeatureStateProvider featureManager)
        {
            if (dataAccess == null)
            {
                throw new ArgumentNullException("ILicenseFeatureDataAccess");
            }

            if (featureManager == null)
            {
                throw new ArgumentNullException("IFeatureStateProvider");
            }

            this._dataAccess = dataAccess;
            this._featureManager = featureManager;
        }

        /// <summary>
        /// Translates the enum to its display name and delegates to the string overload; a feature
        /// with no display name entry is reported as not activated under its enum name, without
        /// reading storage.
        /// </summary>
        public FeatureActivationInfo isFeatureActivated(Feature featureName)
        {
            try
            {
                if(!this._featureNames.ContainsKey(featureName))
                {
                    return new FeatureActivationInfo 
                                { 
                                    FeatureName = featureName.ToString(), 
                                    isActivated = false 
                                };
                }

                return this.isFeatureActivated(this._featureNames[featureName]);
            }
            catch (Exception)
            {
                return new FeatureActivationInfo() { FeatureName = this._featureNames[featureName], isActivated = false }; 
            }
        }

        /// <summary>
        /// Finds which known feature a submitted key was signed for by testing the signature
        /// against each feature's display name in provider order; the first match is returned, and
        /// a null FeatureName means none matched. Example: if the provider lists only SCEP, the key
        /// is tested once, for 'SCEP Manager'.
        /// </summary>
        public LicenseValidationResponse ValidateLicense(LicenseFeatureValidationRequest licenseFeatureValidationRequest)
        {
            List<Feature> allFeaturesValues = this._featureManager.GetAllLicenseFeatures().ToList();
            List<OBROVIKLicensedFeatures> allFeatures = new List<OBROVIKLicensedFeatures>();

            // The display-name list is built the same way in each public method that needs it; its
            // FeatureName values are what stored and requested names are compared with.
            foreach (Feature featureName in allFeaturesValues)
            {
                OBROVIKLicensedFeatures obrovikLicFeature = new OBROVIKLicensedFeatures();
                obrovikLicFeature.Feature = featureName.ToString();
                if (this._featureNames.ContainsKey(featureName))
                {
                    obrovikLicFeature.FeatureName = this._featureNames[featureName];
                }
                else
                {
                    obrovikLicFeature.FeatureName = featureName.ToString();
                }

                allFeatures.Add(obrovikLicFeature);
            }

            foreach(OBROVIKLicensedFeatures allFeat in allFeatures)
            {
                // Request fields are passed as given; ValidateLicenseSignature lowercases and
                // trims them, and a null field makes that check return false rather than throw.
                if (ValidateLicenseSignature(licenseFeatureValidationRequest.CompanyName, licenseFeatureValidationRequest.PIN, licenseFeatureValidationRequest.ActivationKey, licenseFeatureValidationRequest.EmailAddress, allFeat.FeatureName, licenseFeatureValidationRequest.ProductName))
                {
                    return new LicenseValidationResponse { FeatureName = allFeat.FeatureName };
                }
            }

            return new LicenseValidationResponse { FeatureName = null };
        }

        /// <summary>
        /// Activation is decided by re-verifying the stored record's signature on every call, not
        /// by the presence of a record alone.
        /// </summary>
        public FeatureActivationInfo isFeatureActivated(string featureName)
        {
            List<Feature> allFeaturesValues = this._featureManager.GetAllLicenseFeatures().ToList();
            List<OBROVIKLicensedFeatures> allFeatures = new List<OBROVIKLicensedFeatures>();

            foreach (Feature featureNameVal in allFeaturesValues)
            {
                OBROVIKLicensedFeatures obrovikLicFeature = new OBROVIKLicensedFeatures();
                obrovikLicFeature.Feature = featureNameVal.ToString();
                if (this._featureNames.ContainsKey(featureNameVal))
                {
                    obrovikLicFeature.FeatureName = this._featureNames[featureNameVal];
                }
                else
                {
                    obrovikLicFeature.FeatureName = featureNameVal.ToString();
                }

                allFeatures.Add(obrovikLicFeature);
            }

            LicenseFeatureActivation featureInfo = this._dataAccess.GetSpecificLicensedFeatureInfo(featureName);
            // A missing record, or an empty feature name, key, PIN, company or email, means not
            // activated; ProductName is not checked here, and a null one makes
            // ValidateLicenseSignature return false.
            if(featureInfo == null || String.IsNullOrEmpty(featureInfo.FeatureName) || String.IsNullOrEmpty(featureInfo.ActivationKey)
                || String.IsNullOrEmpty(featureInfo.PIN) || String.IsNullOrEmpty(featureInfo.CompanyName) || String.IsNullOrEmpty(featureInfo.EmailAddress))
            {
                return new FeatureActivationInfo() { FeatureName = featureName, isActivated = false };
            }
            // A stored record whose feature name is not among the provider's features is
            // deactivated in storage before false is reported.
            if(!allFeatures.Any(x => x.FeatureName == featureInfo.FeatureName))
            {
                this._dataAccess.DeactivateLicensedFeature(featureInfo.FeatureName);
                return new FeatureActivationInfo() { FeatureName = featureName, isActivated = false };
            }

            // The caller's featureName is the feature that must have been signed; a stored record
            // whose signature does not verify is deactivated.
            if (ValidateLicenseSignature(featureInfo.CompanyName, featureInfo.PIN, featureInfo.ActivationKey, featureInfo.EmailAddress, featureName, featureInfo.ProductName))
            {
                return new FeatureActivationInfo() { FeatureName = featureName, isActivated = true };
            }
            else
            {
                this._dataAccess.DeactivateLicensedFeature(featureName);
                return new FeatureActivationInfo() { FeatureName = featureName, isActivated = false };
            }
            
        }

        /// <summary>
        /// Activates each requested feature that is known by display name, not yet active and
        /// carries a verifying key, storing it and raising a notification and an audit event for
        /// each successful write.
        /// </summary>
        public Boolean ActivateFeature(LicenseFeatureActivationRequest licenseFeatureActivationRequest, string user)
        {
            INotificationDataAccess notificationRepository = IoC.Instance().Get<INotificationDataAccess>();
            // count is overwritten by each ActivateFeatures call and stays -1 when no request
            // passes the checks, including an empty request list; the method returns true only
            // when the last call reported rows written.
            int count = -1;
            List<Feature> allFeaturesValues = this._featureManager.GetAllLicenseFeatures().ToList();
            List<OBROVIKLicensedFeatures> allFeatures = new List<OBROVIKLicensedFeatures>();

            foreach (Feature featureName in allFeaturesValues)
            {
                OBROVIKLicensedFeatures obrovikLicFeature = new OBROVIKLicensedFeatures();
                obrovikLicFeature.Feature = featureName.ToString();
                if (this._featureNames.ContainsKey(featureName))
                {
                    obrovikLicFeature.FeatureName = this._featureNames[featureName];
                }
                else
                {
                    obrovikLicFeature.FeatureName = featureName.ToString();
                }

                allFeatures.Add(obrovikLicFeature);
            }

            foreach(LicenseFeatureActivation licenseActReq in licenseFeatureActivationRequest.LicenseFeatureActivation)
            {
                // isFeatureActivated runs first for every request, so a stored record with a
                // failing signature is deactivated before the new key is checked; already active
                // features and unknown names are skipped.
                if(!this.isFeatureActivated(licenseActReq.FeatureName).isActivated && allFeatures.Any(x => x.FeatureName == licenseActReq.FeatureName))
                {
                    if(ValidateLicenseSignature(licenseActReq.CompanyName, licenseActReq.PIN, licenseActReq.ActivationKey, licenseActReq.EmailAddress, licenseActReq.FeatureName, licenseActReq.ProductName))
                    {
                        // Only a positive count from ActivateFeatures leads to the notification
                        // and the audit event.
                        count = this._dataAccess.ActivateFeatures(licenseActReq);
                        if (count > 0)
                        {
                            // The match cannot be null because the loop condition already found
                            // this display name; Enum.Parse turns the stored enum name back into
                            // the Feature value.
                            OBROVIKLicensedFeatures obrovikLicFeat = allFeatures.Where(x => x.FeatureName == licenseActReq.FeatureName).FirstOrDefault();
                            Feature currentFeature = (Feature)Enum.Parse(typeof(Feature), obrovikLicFeat.Feature);

                            INotificationDataAccess notificationDataAccess = notificationRepository;
                            // The company name is the notification's only message argument; title
                            // and message come from the dictionaries above or fall back to the
                            // enum name.
                            SystemNotification notification = new SystemNotification
                            {
                                EventType = NotificationSystemType.LicensingStatus,
                                Importance = NotificationImportance.High,
                                Title = this._newFeatureNotificationTitle.ContainsKey(currentFeature) ? this._newFeatureNotificationTitle[currentFeature] : currentFeature.ToString(),
                                Message = this._newFeatureNotificationMessage.ContainsKey(currentFeature) ? this._newFeatureNotificationMessage[currentFeature] : currentFeature.ToString(),
                                MessageArgs = new[] { new MessageArg { Value = licenseActReq.CompanyName }}
                            };
                            notificationDataAccess.AddNotification(notification);

                            // The audit event records the user, the feature's display name or enum
                            // name, and the company name, with a success outcome.
                            var auditLog = IoC.Instance().Get<IAuditLogManager>();
                            auditLog.WriteEvent(user, AuditEventType.ActivateLicensedFeature, AuditOutcome.Success,
                                this._featureNames.ContainsKey(currentFeature) ? this._featureNames[currentFeature] : currentFeature.ToString(), licenseActReq.CompanyName);

                        }
                    }
                }
            }

            if(count > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds one entry per known feature in provider order;
        /// numberLicensedFeaturesForActivation is the count of known features, not of active ones.
        /// </summary>
        public GetAllLicensedFeaturesInfo GetFeatureActivationInformation()
        {
            List<Feature> features = this._featureManager.GetAllLicenseFeatures().ToList();
            List<OBROVIKLicensedFeatures> allFeatures = new List<OBROVIKLicensedFeatures>();

            foreach(Feature featureName in features)
            {
                OBROVIKLicensedFeatures obrovikLicFeature = new OBROVIKLicensedFeatures();
                obrovikLicFeature.Feature = featureName.ToString();
                if (this._featureNames.ContainsKey(featureName))
                {
                    obrovikLicFeature.FeatureName = this._featureNames[featureName];
                }
                else
                {
                    obrovikLicFeature.FeatureName = featureName.ToString();
                }

                allFeatures.Add(obrovikLicFeature);
            }


            int num = allFeatures.Count;
            GetAllLicensedFeaturesInfo licensedFeatureAllInfo = new GetAllLicensedFeaturesInfo();
            licensedFeatureAllInfo.numberLicensedFeaturesForActivation = num;
            licensedFeatureAllInfo.featureActivationInfo = new List<FeatureActivationInfo>();

            // All stored records are loaded once and matched to features by display name; when
            // several share a name, only the first is used.
            List<LicenseFeatureActivation> licenseFeatureActivationRequest = this._dataAccess.GetAllLicensedFeaturesInfo();

            foreach(var featureName in allFeatures)
            {
                var licensedFeature = licenseFeatureActivationRequest.Where(x => x.FeatureName == featureName.FeatureName).ToList().FirstOrDefault();
                
                // A feature with no stored record, or with a record whose name is empty, is added
                // with isActivated left unset.
                if(licensedFeature == null || String.IsNullOrEmpty(licensedFeature.FeatureName))
                {
                    licensedFeatureAllInfo.featureActivationInfo.Add(new FeatureActivationInfo { FeatureName = featureName.FeatureName });
                }
                else
                {
                    // A stored record that fails verification is deactivated while the report is
                    // built, so this read can change storage.
                    if (ValidateLicenseSignature(licensedFeature.CompanyName, licensedFeature.PIN, licensedFeature.ActivationKey, licensedFeature.EmailAddress, licensedFeature.FeatureName, licensedFeature.ProductName))
                    {
                        licensedFeatureAllInfo.featureActivationInfo.Add(new FeatureActivationInfo { FeatureName = featureName.FeatureName, isActivated = true });
                    }
                    else
                    {
                        this._dataAccess.DeactivateLicensedFeature(licensedFeature.FeatureName);
                        licensedFeatureAllInfo.featureActivationInfo.Add(new FeatureActivationInfo { FeatureName = featureName.FeatureName, isActivated = false });
                    }
                }
            }

            return licensedFeatureAllInfo;

         }

        /// <summary>
        /// Verifies activationKey as a Base64 PKCS#1 v1.5 RSA signature over the SHA-1 hash of the
        /// normalized licensee fields serialized to JSON. Any exception, such as from a null
        /// argument, malformed key XML or invalid Base64, yields false instead of propagating.
        /// </summary>
        private Boolean ValidateLicenseSignature(string companyName, string pin, string activationKey, string emailAddress, string featureName, string productName)
        {
            Boolean isValid = false;

            try
            {
                // Create a new instance of the RSACryptoServiceProvider class.
                RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                // Key parameters are filled by hand from the element names of the XML key;
                // elements that are not present leave their field null.
                RSAParameters rsaParams = new RSAParameters();

                XmlDocument xmlKey = new XmlDocument();
                xmlKey.LoadXml(this.public_key);

                // A root element other than RSAKeyValue throws, and the catch below turns that
                // into false.
                if (xmlKey.DocumentElement.Name.Equals("RSAKeyValue"))
                {
                    foreach (XmlNode node in xmlKey.DocumentElement.ChildNodes)
                    {
                        switch (node.Name)
                        {
                            // An empty element is stored as null rather than as an empty array.
                            case "Modulus": rsaParams.Modulus = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "Exponent": rsaParams.Exponent = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "P": rsaParams.P = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "Q": rsaParams.Q = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "DP": rsaParams.DP = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "DQ": rsaParams.DQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "InverseQ": rsaParams.InverseQ = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                            case "D": rsaParams.D = (string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText)); break;
                        }
                    }
                }
                else
                {
                    throw new Exception("Invalid XML RSA key.");
                }

                rsa.ImportParameters(rsaParams);

                // Create a new RSAPKCS1SignatureDeformatter object to verify the signature.
                RSAPKCS1SignatureDeformatter rsaDeformatter = new RSAPKCS1SignatureDeformatter(rsa);
                //Set the hash algorithm to use for signature deformatting.
                rsaDeformatter.SetHashAlgorithm("SHA1");

                // Create an SHA1 object to create hash value of the data       
                SHA1Managed hash = new SHA1Managed();

                // Each field is lowercased and trimmed before serialization, so the signed data
                // must use the same normalization: ' Foo ' and 'foo' produce the same JSON.
                LicenseSignatureModel signatureModel = new LicenseSignatureModel();
                signatureModel.companyName = companyName.ToLower().Trim();
                signatureModel.email = emailAddress.ToLower().Trim();
                signatureModel.feature = featureName.ToLower().Trim();
                signatureModel.pin = pin.ToLower().Trim();
                signatureModel.productName = productName.ToLower().Trim();

                // The JSON text follows the property order of LicenseSignatureModel (email,
                // companyName, pin, feature, productName), so reordering that class changes the
                // hashed text and stops existing keys from verifying.
                var licenseSignature = JsonConvert.SerializeObject(signatureModel);
                // The JSON is hashed as the UTF-16 little-endian bytes produced by
                // UnicodeEncoding, and the key is decoded from Base64 to serve as the signature.
                isValid = rsaDeformatter.VerifySignature(hash.ComputeHash(new UnicodeEncoding().GetBytes(licenseSignature)), Convert.FromBase64String(activationKey));

                return isValid;
            }
            catch (Exception)
            {

            }
            // Reached only after an exception, with isValid still false.
            return isValid;
        }


    }
}

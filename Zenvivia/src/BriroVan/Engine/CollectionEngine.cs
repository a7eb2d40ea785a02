/*
 * Exposes device discovery and device-info collection in two forms: typed calls taking
 * EngineParameters and a PropertyGroup or DiscoveryType, and string/int calls that take the
 * parameters as XML and return the result serialized as XML. The XML forms check the XML against
 * an embedded schema, deserialize it, cast the integer to the enum and call the typed form. They
 * fold any exception into the returned data as an error flag plus text. The typed forms run
 * ValidateData first. ValidateData builds a fresh ZENVIVIAAuditData holding any error flags and
 * parses the IP addresses, and the typed form stops if any flag is set. Otherwise it hands the
 * addresses to a DeviceAuditProvider, which is disposed in a finally block. The public constructor
 * checks a validation key against static state guarded by a lock and throws if the check fails.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using BriroVan.Engine.Data;
using BriroVan.Engine.Providers;
using Zenvivia.Printing;
using System.Xml;
using System.Xml.Schema;
using System.Text;
using System.Reflection;
using System.Net;

namespace BriroVan.Engine
{
    /// <summary>
    /// Instances hold no per-instance fields; the key check result lives in static fields, so the
    /// latest check made by any instance decides the shared flag.
    /// </summary>
    public sealed class CollectionEngine
    {
        /// <summary>
        /// Internal only...no singleton methods cuz its internal....:)
        /// </summary>
        internal CollectionEngine()
        {
            this.InternalCtor();
        }

        /// <summary>
        /// Public constuction using a validation key
        /// </summary>
        /// <param name="validationKey">the library validation key as an encrypted base64 string</param>
        /// <exception cref="InvalidOperationException">Caused if validation key is bad</exception>
        public CollectionEngine(string validationKey)
        {
            // Both constructors run the same shared setup before anything else.
            this.InternalCtor();

            // ValidateKey also writes this result into the static flag itself; this assignment
            // stores the same value again.
            m_validationKeyCheck = ValidateKey(validationKey);

            // Throwing here means no instance is returned when the key is rejected, and the
            // message is a fixed constant that says nothing about why the key failed.
            if (!m_validationKeyCheck)
            {
                // YOU CANNOT USE THIS ENGINE...Fail out...this is intentional however so that trial users...can get no info
                throw new InvalidOperationException(EngineParameters.VALIDATION_KEY_DIALUP_ERROR);
            }
        }

        #region construction helpers

        private void InternalCtor()
        {

        }
        #endregion

        #region properties

        static private string m_validationKey = null;
        static private string m_databaseName = null;

        /// <summary>
        /// Static, so key checks from every instance are serialized against one another.
        /// </summary>
        static private object _lockMe = new object();
        /// <summary>
        /// Shared by all instances and rewritten by each ValidateKey call.
        /// </summary>
        static private bool m_validationKeyCheck = false;

        #endregion

        /// <summary>
        /// Validates a key, if the validation key is good..it returns true
        /// </summary>
        private bool ValidateKey(string cipherkey)
        {
            string Passphrase;
            lock (_lockMe)
            {
                // decrypt the validation key and convert it into data we can use
                Passphrase = Converter.ToString(Zenvivia.Printing.PrintingUtil.DecryptKey(cipherkey, "<VALIDATION_KEY_PASSPHRASE>"));

                // Only a decrypted value that begins with "DIAG" passes, e.g. "DIAG-7" is accepted
                // while "TEST-7" or an empty result leaves the flag false.
                if (Converter.IsNothing(Passphrase))
                {
                    // ERROR -- YOU CANNOT USE THIS ENGINE...Fail out...this is intentional however so that trial users...can get no info
                    m_validationKeyCheck = false;
                }
                else if (Passphrase.StartsWith("DIAG"))
                {
                    // DIAG KEYS ARE VALID
                    m_validationKeyCheck = true;
                }
                else
                {
                    m_validationKeyCheck = false;
                }
            }

            return m_validationKeyCheck;
        }

        #region IEngineMethods

        public ZENVIVIAAuditData DiscoverDevices(EngineParameters engineParamaters, string networkRanges, DiscoveryType discoveryType)
        {
            ZENVIVIAAuditData parentData = new ZENVIVIAAuditData();
            IPAddress[] networkAddresses = null;
            // Device is requested explicitly, and ValidateData ORs in TableSchema, so spq comes
            // back as Device | TableSchema; forcedTableSchema is false, so the TableSchema
            // requirement check there is skipped.
            PropertyGroup spq = ValidateData(engineParamaters, networkRanges, PropertyGroup.Device, false, out parentData, out networkAddresses);

            if ((spq & PropertyGroup.Device) != PropertyGroup.Device)
            {
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.InvalidCollectionGroup;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- With PropertyGroups set to anything without Device, you will receive no data.", parentData.ErrorDetails, Environment.NewLine, "417XXX");
            }

            // return immediately if we have a problem with our engine data
            if (parentData.ErrorCode != DataCollectionErrors.Okay)
            {
                // A bad IP range or a credential problem ends the call here, before any provider
                // or network work starts.
                return parentData;
            }

            DeviceAuditProvider provider = null;
            try
            {
                // instantiate and copy engine data to the provider
                provider = new DeviceAuditProvider(engineParamaters);
                // The provider's result replaces parentData outright; this line is only reached
                // when ValidateData recorded no errors, so nothing is lost.
                parentData = provider.DiscoverDevices(networkAddresses, spq, discoveryType);
            }
            catch (Exception exc)
            {
                // Any provider failure is rethrown wrapped as HardFailure with the original
                // exception text appended; the XML overload catches it and reports SoftFailure
                // instead.
                throw new ZENVIVIAException(exc, DataCollectionErrors.HardFailure, string.Format("{0}{1}**{2}** -- A monster error occured processing the call to ZENVIVIAEngine.GetMachineData(Params, string, PropertyGroup)?{3}{4}", parentData.ErrorDetails, Environment.NewLine, "417051", Environment.NewLine, Converter.ToString(exc)));
            }
            finally
            {
                // Runs on success and failure alike; the null check covers a provider constructor
                // that threw before assignment.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            return parentData;
        }

        /// <summary>
        /// XML form of DiscoverDevices. Problems are reported inside the serialized
        /// ZENVIVIAAuditData rather than thrown. A schema violation and a deserialization failure
        /// both end up as InvalidEngineParameters.
        /// </summary>
        public string DiscoverDevices(string xmlEngineParamaters, string networkRanges, int discoveryType)
        {
            ZENVIVIAAuditData parentData = new ZENVIVIAAuditData();
            EngineParameters engParams = null;
            try
            {
                // A schema violation throws out of ValidateXmlData and lands in the same catch as
                // a deserialization failure.
                bool valid = ValidateXmlData(xmlEngineParamaters, EngineParameters.ENGINE_PARAM_XSD);
                engParams = (EngineParameters)new XmlSerializer(typeof(EngineParameters)).Deserialize(new StringReader(xmlEngineParamaters));
            }
            catch (Exception exp)
            {
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.InvalidEngineParameters;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- The engine properties parameter could not be deserialized?{3}{4}", parentData.ErrorDetails, Environment.NewLine, "417098", Environment.NewLine, Converter.ToString(exp));
                // Returns at once, so the discovery type is never looked at when the parameters
                // are bad.
                return CollectionEngine.Serialize(parentData);
            }

            DiscoveryType locDiscoveryType = (DiscoveryType)int.MinValue;
            try
            {
                locDiscoveryType = (DiscoveryType)discoveryType;
            }
            catch (Exception exp)
            {
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.InvalidParameters;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- The discoveryType paramater was not valid.{3}{4}", parentData.ErrorDetails, Environment.NewLine, "417099", Environment.NewLine, Converter.ToString(exp));
            }

            // Any error flag collected so far ends the call with only the serialized error data.
            if (parentData.ErrorCode != DataCollectionErrors.Okay)
            {
                return CollectionEngine.Serialize(parentData);
            }

            try
            {
                // Exceptions from the typed overload, including its HardFailure wrapper, become a
                // fresh result flagged SoftFailure, so failures raised by that call come back as
                // XML rather than as an exception.
                parentData = this.DiscoverDevices(engParams, networkRanges, locDiscoveryType);
            }
            catch (Exception exp)
            {
                parentData = new ZENVIVIAAuditData();
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.SoftFailure;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- An error occured in engParams, PropertyGroup){3}{4}", parentData.ErrorDetails, Environment.NewLine, "417187", Environment.NewLine, Converter.ToString(exp));
            }

            return CollectionEngine.Serialize(parentData);
        }

        /// <summary>
        /// Starts d fresh and ORs error flags into it, appending each message with a newline and a
        /// code to ErrorDetails, so several problems are reported together. The returned groups are
        /// spq with TableSchema added.
        /// </summary>
        private static PropertyGroup ValidateData(EngineParameters engParams, string networkRanges, PropertyGroup spq, bool forcedTableSchema, out ZENVIVIAAuditData d, out IPAddress[] networkAddresses)
        {
            // set the return values
            PropertyGroup returnSPQ = spq;
            d = new ZENVIVIAAuditData();
            networkAddresses = null;

            #region Validate EngineParamaters

            // Three mutually exclusive branches: no host names and no V3 credentials is an error;
            // any V3 credentials are checked one by one; otherwise, unless SecurityComplianceMode
            // is on, the host-name and IP-range counts are limited.
            if (Converter.IsNullOrEmpty(engParams.HostNames) &&
                (engParams.SnmpV3Credentials == null ||
                (engParams.SnmpV3Credentials != null && engParams.SnmpV3Credentials.Length == 0)))
            {
                d.ErrorCode = d.ErrorCode | DataCollectionErrors.C3AuthenticationError;
                d.ErrorDetails = string.Format("{0}{1}**{2}** -- You passed in C3Authenticates that contain a 'nonvalid UserName or Domain'?", d.ErrorDetails, Environment.NewLine, "417297");
            }
            else if (engParams.SnmpV3Credentials != null && engParams.SnmpV3Credentials.Length > 0)
            {
                foreach (SnmpV3Credentials cred in engParams.SnmpV3Credentials)
                {
                    ValidateC3Authenticate(cred, ref d);
                }
            }
            else if (!PrinterManager.SecurityComplianceMode)
            {
                // Counts comma-separated parts, e.g. "a,b,c,d,e,f,g,h,i" splits into 9 and is
                // flagged while 8 parts pass; a trailing comma adds an empty part to the count.
                if (engParams.HostNames.Split(new char[] { ',' }).Length > 8 ||
                    engParams.IPRanges.Split(new char[] { ',' }).Length > 8)
                {
                    d.ErrorCode = d.ErrorCode | DataCollectionErrors.C3AuthenticationError;
                    d.ErrorDetails = string.Format("{0}{1}**{2}** -- You passed in C3Authenticates that contain a 'nonvalid Password\\Null Password'?", d.ErrorDetails, Environment.NewLine, "417323");
                }
            }

            // Only applies when forcedTableSchema is set; every call in this class passes false.
            if ((forcedTableSchema) && ((int)spq & (int)(PropertyGroup.TableSchema)) <= 0)
            {
                d.ErrorCode = d.ErrorCode | DataCollectionErrors.InvalidCollectionGroup;
                d.ErrorDetails = string.Format("{0}{1}**{2}** -- You called the GetTableSchema(Param){3} with PropertyGroups != TableSchema?", d.ErrorDetails, Environment.NewLine, "417379", Environment.NewLine);
            }
            #endregion

            #region Validate PropertyGroup
            // make sure our input parameters are to our specs
            if ((returnSPQ & PropertyGroup.TableSchema) != PropertyGroup.TableSchema)
            {
                // TableSchema is always added whatever the caller asked for, e.g. Consumables
                // comes back as Consumables | TableSchema.
                returnSPQ = returnSPQ | PropertyGroup.TableSchema;
            }
            #endregion

            #region valdate Network Ranges and create network address array

            string badIP = string.Empty;
            // An unparsable entry is reported through badIP and sets InvalidIPAddress; the
            // addresses that did parse are still returned through networkAddresses.
            networkAddresses = PrintingUtil.IPAddressParse(networkRanges, out badIP);
            if (!Converter.IsNullOrEmpty(badIP))
            {
                d.ErrorCode = d.ErrorCode | DataCollectionErrors.InvalidIPAddress;
                d.ErrorDetails = string.Format("{0}{1}**{2}** -- An invalid IP range was passed into the discovery.{3}**{4}** -- Malformed IP Address - >{5}", d.ErrorDetails, Environment.NewLine, "417503", Environment.NewLine, "417504", badIP);
            }
            #endregion

            return returnSPQ;
        }

        /// <summary>
        /// Checks one credential, ORing C3AuthenticationError into d for a null credential, an
        /// empty user name, or a missing password or privacy password when authentication is on.
        /// </summary>
        private static void ValidateC3Authenticate(SnmpV3Credentials cred, ref ZENVIVIAAuditData d)
        {
            if (cred != null)
            {
                // Any exception inside is swallowed, so flags set before it stay and the caller
                // moves on to the next credential.
                try
                {
                    string test = Converter.ToString(cred.UserName);
                    if (!Converter.IsNullOrEmpty(test))
                    {
                        if (cred.Auth != SnmpV3Credentials.SnmpAuthAlgorithms.SnmpAuthNone)
                        {
                            if (Converter.IsNullOrEmpty(cred.Password))
                            {
                                d.ErrorCode = d.ErrorCode | DataCollectionErrors.C3AuthenticationError;
                                d.ErrorDetails = string.Format("{0}{1}**{2}** -- You passed in C3Authenticates that contain a 'nonvalid Password\\Null Password'?", d.ErrorDetails, Environment.NewLine, "417547");
                            }

                            cred.GetSecureAuthPassword();

                            if (cred.Auth != SnmpV3Credentials.SnmpAuthAlgorithms.SnmpAuthNone)
                            {
                                // A privacy password is demanded whenever Auth is not
                                // SnmpAuthNone, whatever the Privacy setting is.
                                if (Converter.IsNullOrEmpty(cred.PrivacyPassword))
                                {
                                    d.ErrorCode = d.ErrorCode | DataCollectionErrors.C3AuthenticationError;
                                    d.ErrorDetails = string.Format("{0}{1}**{2}** -- You passed in C3Authenticates that contain a 'nonvalid PrivacyPassword\\Null PrivacyPassword'?", d.ErrorDetails, Environment.NewLine, "417594");
                                }

                                SnmpV3Credentials.SnmpPrivacyAlgorithms priv = cred.Privacy;
                            }
                        }
                    }
                    else
                    {
                        d.ErrorCode = d.ErrorCode | DataCollectionErrors.C3AuthenticationError;
                        d.ErrorDetails = string.Format("{0}{1}**{2}** -- You passed in C3Authenticates that contain a 'nonvalid UserName'?", d.ErrorDetails, Environment.NewLine, "417562");
                    }
                }
                catch
                { }
            }
            else
            {
                d.ErrorCode = d.ErrorCode | DataCollectionErrors.C3AuthenticationError;
                d.ErrorDetails = string.Format("{0}{1}**{2}** -- You passed in C3Authenticates that contain a 'nonvalid UserName or Domain'?", d.ErrorDetails, Environment.NewLine, "417627");
            }
        }

        /// <summary>
        /// Loads the schema from a resource embedded in this assembly and validates by reading
        /// every node through a validating reader; a failure surfaces as an exception, not as the
        /// return value.
        /// </summary>
        private static bool ValidateXmlData(string xmlData, string schemaFile)
        {
            Stream stream = EmbeddedAssembly.GetAsStream(Assembly.GetExecutingAssembly(), schemaFile);
            using (XmlReader schemaReader = new XmlTextReader(stream))
            {
                XmlReaderSettings settings = new XmlReaderSettings();
                settings.Schemas.Add(null, schemaReader);
                settings.ValidationType = ValidationType.Schema;

                XmlDocument doc = new XmlDocument();
                // With no resolver, LoadXml does not fetch external entities or DTDs.
                doc.XmlResolver = null;
                doc.LoadXml(Converter.ToString(xmlData));
                // Validation only happens as the reader advances, hence the empty loop that reads
                // to the end.
                XmlReader r = XmlReader.Create(new XmlNodeReader(doc.DocumentElement), settings);
                while (r.Read()) ;
            }

            return true;
        }

        /// <summary>
        /// Uses the runtime type of obj, so a derived type is written with its own members; a null
        /// obj throws at GetType.
        /// </summary>
        public static string Serialize(object obj)
        {
            StringWriter sw = new StringWriter();
            XmlSerializer xs = new XmlSerializer(obj.GetType());
            xs.Serialize(sw, obj);

            return Converter.ToString(sw);
        }

        private static string ToHex(byte[] data)
        {
            // Decodes the bytes as UTF-16 little-endian text, e.g. bytes 0x41 0x00 give "A".
            return new UnicodeEncoding().GetString(data);
        }

        /// <summary>
        /// Same flow as the typed DiscoverDevices, but the caller's groups pass through with
        /// TableSchema added and no Device check is made.
        /// </summary>
        public ZENVIVIAAuditData GetDeviceInfo(EngineParameters engineParamaters, string deviceList, PropertyGroup propertyGroups)
        {
            ZENVIVIAAuditData parentData = new ZENVIVIAAuditData();
            IPAddress[] networkAddresses = null;
            // deviceList is parsed as network ranges by ValidateData, the same way as
            // networkRanges in discovery.
            PropertyGroup spq = ValidateData(engineParamaters, deviceList, propertyGroups, false, out parentData, out networkAddresses);

            // return immediately if we have a problem with our engine data
            if (parentData.ErrorCode != DataCollectionErrors.Okay)
            {
                return parentData;
            }

            DeviceAuditProvider provider = null;
            try
            {
                // instantiate and copy engine data to the provider
                provider = new DeviceAuditProvider(engineParamaters);
                // GetDeviceData may take a direct live-audit path for a single host instead of the
                // async one; every returned record is kept.
                parentData = provider.GetDeviceData(networkAddresses, spq);
            }
            catch (Exception exc)
            {
                throw new ZENVIVIAException(exc, DataCollectionErrors.HardFailure, string.Format("{0}{1}**{2}** -- A monster error occured processing the call to ZENVIVIAEngine.GetMachineData(Params, string, PropertyGroup)?{3}{4}", parentData.ErrorDetails, Environment.NewLine, "417740", Environment.NewLine, Converter.ToString(exc)));
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            return parentData;
        }

        /// <summary>
        /// Mirrors the XML DiscoverDevices: schema check and deserialization, integer-to-enum cast,
        /// then the typed call, with every failure returned inside the serialized data.
        /// </summary>
        public string GetDeviceInfo(string xmlEngineParamaters, string deviceList, int propertyGroups)
        {
            ZENVIVIAAuditData parentData = new ZENVIVIAAuditData();
            EngineParameters engParams = null;
            try
            {
                bool valid = ValidateXmlData(xmlEngineParamaters, EngineParameters.ENGINE_PARAM_XSD);
                engParams = (EngineParameters)new XmlSerializer(typeof(EngineParameters)).Deserialize(new StringReader(xmlEngineParamaters));
            }
            catch (Exception exp)
            {
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.InvalidEngineParameters;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- The engine properties parameter could not be deserialized?{3}{4}", parentData.ErrorDetails, Environment.NewLine, "417792", Environment.NewLine, Converter.ToString(exp));
                return CollectionEngine.Serialize(parentData);
            }

            PropertyGroup locPropertyGroups = (PropertyGroup)int.MinValue;
            try
            {
                locPropertyGroups = (PropertyGroup)propertyGroups;
            }
            catch (Exception exp)
            {
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.InvalidParameters;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- The PropertyGroups paramater was not valid.{3}{4}", parentData.ErrorDetails, Environment.NewLine, "417795", Environment.NewLine, Converter.ToString(exp));
            }

            if (parentData.ErrorCode != DataCollectionErrors.Okay)
            {
                return CollectionEngine.Serialize(parentData);
            }

            try
            {
                parentData = this.GetDeviceInfo(engParams, deviceList, locPropertyGroups);
            }
            catch (Exception exp)
            {
                // A new object is built so no partial data from the failed call leaks into the
                // result.
                parentData = new ZENVIVIAAuditData();
                parentData.ErrorCode = parentData.ErrorCode | DataCollectionErrors.SoftFailure;
                parentData.ErrorDetails = string.Format("{0}{1}**{2}** -- An error occured in engParams, PropertyGroup){3}{4}", parentData.ErrorDetails, Environment.NewLine, "417836", Environment.NewLine, Converter.ToString(exp));
            }

            return CollectionEngine.Serialize(parentData);
        }
        #endregion
    }
}

/*
 * Wraps a PrinterManager configured from EngineParameters and uses it to collect printer audit
 * records for a set of IP addresses, returning them as ZENVIVIADevice entries. Both collection
 * methods reset the _printers list and _discoveryType. Then they either let AsyncData call
 * ProcessData back with each address's records or, for a single host in host mode, call
 * LiveAuditAll directly. ProcessData filters by _discoveryType before adding, so those fields must
 * be set before the manager is called. Every device in one result gets the same timestamp, and the
 * manager is owned by the provider and released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Zenvivia.Printing;
using BriroVan.Engine;
using BriroVan.Engine.Data;

namespace BriroVan.Engine.Providers
{
    /// <summary>
    /// An instance should not serve concurrent calls, since both collection methods overwrite
    /// _printers and _discoveryType.
    /// </summary>
    internal class DeviceAuditProvider :
        IDisposable
    {
        /// <summary>
        /// Built in the constructor from the parameters and disposed in Dispose.
        /// </summary>
        private PrinterManager l_pm;
        private EngineParameters _engParameters;
        private DiscoveryType _discoveryType;
        /// <summary>
        /// Replaced at the start of each collection call and filled by ProcessData or the
        /// live-audit path.
        /// </summary>
        private List<PrinterAuditData> _printers;

        internal DeviceAuditProvider(EngineParameters engineParameters)
        {
            this._engParameters = engineParameters;

            this.l_pm = this.CreateManager(engineParameters);
        }

        #region properties

        /// <summary>
        /// Builds a name from the running executable's file name without extension, e.g. argument 0
        /// of tools\scan.exe gives "ascan_tbl_data".
        /// </summary>
        public string GetTableName()
        {
            string generator = Path.GetFileNameWithoutExtension(System.Environment.GetCommandLineArgs()[0]);
            return string.Concat("a", generator, "_tbl_data");
        }

        #endregion

        /// <summary>
        /// Copies settings from the parameters onto a new manager created with a fixed OID map path
        /// and a new Logger.
        /// </summary>
        private PrinterManager CreateManager(EngineParameters parameters)
        {
            // create the manager and attach local properties to it
            string oidMapFile = @"config\device.cfg";    
            PrinterManager pm = new PrinterManager(oidMapFile, null, null, new Logger(null, true));

            // Timeout is only overridden when supplied; otherwise the manager keeps its own value.
            if (parameters.Timeout != null)
            {
                pm.Timeout = parameters.Timeout.Value;
            }

            SnmpV3Credentials[] v3Credentials = parameters.SnmpV3Credentials;
            if (v3Credentials != null)
            {
                // When a credential array is given, even an empty one, a blank default credential
                // is set first.
                pm.SetDefaultSnmpV3Credentials(new SnmpV3Credentials());

                // Each credential is stored under a key numbered from 1, e.g. the second becomes
                // "V3Credentials2", as a six-slot array with Auth and Privacy as numeric strings
                // and the last slot left null.
                int v3Count = 1;
                foreach (SnmpV3Credentials credentials in v3Credentials)
                {
                    string[] params3 = new string[6];
                    params3[0] = credentials.UserName;
                    params3[1] = ((int)credentials.Auth).ToString();
                    params3[2] = credentials.Password;
                    params3[3] = ((int)credentials.Privacy).ToString();
                    params3[4] = credentials.PrivacyPassword;

                    pm.SnmpVersion3Credentials[string.Concat("V3Credentials", v3Count)] = params3;
                    v3Count += 1;
                }
            }
            pm.EnableHpPj = parameters.EnableHpPjl;
            pm.PrinterThreshold = parameters.PrinterThreshold;
            pm.SiriusTimeout = parameters.SiriusTimeout;
            pm.SoftwareProductName = parameters.SoftwareName;
            pm.SoftwareProductVersion = parameters.SoftwareVersion;

            return pm;
        }

        #region IDisposable Members

        public void Dispose()
        {
            if (this.l_pm != null)
            {
                ((IDisposable)this.l_pm).Dispose();
            }
        }

        #endregion

        #region IO Methods

        /// <summary>
        /// Callback for AsyncData that receives the records found at one address; a null array adds
        /// nothing.
        /// </summary>
        private void ProcessData(IPAddress ip, PrinterAuditData[] data)
        {
            if (data != null)
            {
                foreach (PrinterAuditData printer in data)
                {
                    // DiscoverAll adds every record, DiscoverNonWebDevices adds only records whose
                    // WebManaged value is present and false, DiscoverWebDevicesOnly adds the rest,
                    // and any other type adds nothing.
                    switch (this._discoveryType)
                    {
                        case DiscoveryType.DiscoverAll:
                            this._printers.Add(printer);
                            break;

                        case DiscoveryType.DiscoverNonWebDevices:

                            if (printer[AuditField.WebManaged] != null)
                            {
                                if (!Converter.ToBoolean(printer[AuditField.WebManaged]))
                                {
                                    this._printers.Add(printer);
                                }
                            }
                            break;

                        case DiscoveryType.DiscoverWebDevicesOnly:

                            if (printer[AuditField.WebManaged] != null)
                            {
                                if (!Converter.ToBoolean(printer[AuditField.WebManaged]))
                                {
                                    // Leaves only the switch, skipping the Add; a record with no
                                    // WebManaged value instead falls through to the Add and counts
                                    // as a web device.
                                    break;
                                }
                            }
                            this._printers.Add(printer);
                            break;

                    }
                }
            }
        }

        /// <summary>
        /// Asks every address for the Device group's native fields and filters the records through
        /// ProcessData by discoveryType.
        /// </summary>
        internal ZENVIVIAAuditData DiscoverDevices(IPAddress[] networkAddresses, PropertyGroup spq, DiscoveryType discoveryType)
        {
            this._discoveryType = discoveryType;

            // Build Request
            AuditField[] reqATTS = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.Device);

            // pull from the network
            this._printers = new List<PrinterAuditData>();
            // The cache starts empty on each call.
            SerializableDictionary<IPAddress, Zenvivia.Printing.CacheItem> cache = new SerializableDictionary<IPAddress, Zenvivia.Printing.CacheItem>();
            // pass in a list of IP addresses to our cache to force the gathering of all properties first
            // this way we don't have an attempt to get, get, get, get and several timeouts
            this.l_pm.AsyncData(networkAddresses, ref cache, false, reqATTS, ProcessData);

            ZENVIVIAAuditData parentData = new ZENVIVIAAuditData();
            // Taken once after collection, so every device in the result carries the same time.
            DateTime t = DateTime.Now;
            // copy across our printers
            parentData.Devices = new List<ZENVIVIADevice>();
            foreach (PrinterAuditData ad in this._printers)
            {
                ZENVIVIADevice ld = new ZENVIVIADevice();
                ld.PopulateZENVIVIADeviceProperties(ad, t);
                parentData.Devices.Add(ld);
            }

            return parentData;
        }

        internal ZENVIVIAAuditData GetDeviceData(IPAddress[] networkAddresses, PropertyGroup spq)
        {
            // Every record is kept on this path.
            this._discoveryType = DiscoveryType.DiscoverAll;

            // Build Request
            AuditField[] reqATTS = GatherNativeFieldsFromPropertyGroups(spq);

            // pull from the network
            this._printers = new List<PrinterAuditData>();

            // Host mode with exactly one address uses LiveAuditAll with the force flag set instead
            // of the async path; a failure there is caught, leaving the device list empty.
            if (this._engParameters.IsHost &&
                networkAddresses.Length == 1)
            {
                try
                {
                    // set up the forced live call
                    CacheItem item = null;
                    System.Threading.Timer timer = null;
                    PrinterAuditData[] result = this.l_pm.LiveAuditAll(networkAddresses[0], reqATTS, ref item, true, timer);

                    // add the result to our parent list
                    foreach (PrinterAuditData printerAudit in result)
                    {
                        this._printers.Add(printerAudit);
                    }
                }
                catch (Exception ex)
                {
                    string r = ex.ToString();
                }
            }
            else
            {
                SerializableDictionary<IPAddress, Zenvivia.Printing.CacheItem> cache = new SerializableDictionary<IPAddress, Zenvivia.Printing.CacheItem>();
                // pass in a list of IP addresses to our cache to force the gathering of all properties first
                // this way we don't have an attempt to get, get, get, get and several timeouts
                this.l_pm.AsyncData(networkAddresses, ref cache, false, reqATTS, ProcessData);
            }

            ZENVIVIAAuditData parentData = new ZENVIVIAAuditData();
            DateTime t = DateTime.Now;

            // copy across our printers
            parentData.Devices = new List<ZENVIVIADevice>();
            foreach (PrinterAuditData ad in this._printers)
            {
                // apply the auditdata to the device in the paraent
                ZENVIVIADevice ld = new ZENVIVIADevice();
                ld.PopulateZENVIVIADeviceProperties(ad, t);
                parentData.Devices.Add(ld);
            }

            return parentData;
        }

        /// <summary>
        /// Always includes the Device fields and adds those of each other group flagged in spq;
        /// TableSchema adds nothing here. Fields are keyed by their string form, and Dictionary.Add
        /// throws ArgumentException when two groups share a field, so the chosen groups must not
        /// overlap.
        /// </summary>
        private static AuditField[] GatherNativeFieldsFromPropertyGroups(PropertyGroup spq)
        {
            AuditField[] reqATTS = null;

            Dictionary<String, AuditField> fields = new Dictionary<string, AuditField>();
            AuditField[] tempSPQ = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.Device);
            foreach (AuditField field in tempSPQ)
            {
                fields.Add(Converter.ToString(field), field);
            }

            if ((spq & PropertyGroup.Consumables) == PropertyGroup.Consumables)
            {
                tempSPQ = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.Consumables);
                foreach (AuditField field in tempSPQ)
                {
                    fields.Add(Converter.ToString(field), field);
                }   
            }

            if ((spq & PropertyGroup.MediaTrays) == PropertyGroup.MediaTrays)
            {
                tempSPQ = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.MediaTrays);
                foreach (AuditField field in tempSPQ)
                {
                    fields.Add(Converter.ToString(field), field);
                }
            }

            if ((spq & PropertyGroup.Counters) == PropertyGroup.Counters)
            {
                tempSPQ = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.Counters);
                foreach (AuditField field in tempSPQ)
                {
                    fields.Add(Converter.ToString(field), field);
                }
            }

            if ((spq & PropertyGroup.Library) == PropertyGroup.Library)
            {
                tempSPQ = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.Library);
                foreach (AuditField field in tempSPQ)
                {
                    fields.Add(Converter.ToString(field), field);
                }
            }

            if ((spq & PropertyGroup.Details) == PropertyGroup.Details)
            {
                tempSPQ = Zenvivia.Printing.PrintingUtil.GetNativeFieldsFromPropertyGroup(AuditField.All, PropertyGroup.Details);
                foreach (AuditField field in tempSPQ)
                {
                    fields.Add(Converter.ToString(field), field);
                }
            }

            // assign those to the var passed in...
            reqATTS = new AuditField[fields.Count];
            // The array length equals the number of distinct fields, e.g. 10 device fields plus 4
            // consumable fields gives 14.
            fields.Values.CopyTo(reqATTS, 0);

            return reqATTS;
        }
        #endregion

    }
}

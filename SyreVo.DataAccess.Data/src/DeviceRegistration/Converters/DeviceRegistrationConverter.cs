/*
 * Turns the rows of device-registration query results into domain objects, one static method per
 * result set. Single-row methods (Tokens, DeviceRegistrationBaseInfo, DeviceTonersInfo) call Read
 * once and return null when there is no row. Multi-row methods loop until the reader is exhausted
 * and return a list, which may be empty. DeviceRegistrationBaseInfo fills one wide row through
 * private helpers that all read the same current row by column name. The network, memory and Fiery
 * helpers turn a group with no non-null property into null through the reflection check at the end
 * of the class. Each method advances the reader itself, so callers must pass a reader that has not
 * yet been read.
 */
using OBROVIK.DataAccess.DbController.Extensions;
using SyreVo.Utility.DomainModel.DeviceRegistration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using OBROVIK.Utility.DomainModel.Device;
using OBROVIK.Utility.DomainModel.Device.Enums;
using SyreVo.Utility.DomainModel.Device.TMMSHttpInterface.Enum;

namespace SyreVo.DataAccess.Data.DeviceRegistration.Converters
{
  /// <summary>
  /// Represents the converter implementation for the DeviceRegistration data object
  /// </summary>
  public class DeviceRegistrationConverter
  {
    #region Authentication Converters

    /// <summary>
    /// Reads at most one row and returns tokens only when both values are present. Otherwise it
    /// returns null, so a row with just one token is treated the same as no row.
    /// </summary>
    internal static AuthenticationTokens Tokens(IDataReader dataReader)
    {
      if (dataReader.Read())
      {
        var tokens = new AuthenticationTokens
        {
          AccessToken = dataReader.GetStringNullable("access_token"),
          RefreshToken = dataReader.GetStringNullable("refresh_token")
        };

        // Both tokens must be non-empty: a row with access token "abc" and a null or empty refresh
        // token yields null, not a half-filled object.
        if (!string.IsNullOrEmpty(tokens.AccessToken) && !string.IsNullOrEmpty(tokens.RefreshToken))
        {
          return tokens;
        }
      }

      return null;
    }

    #endregion

    #region Device Registration Converters

    /// <summary>
    /// Reads only the first row; any further rows are ignored. Every helper below reads the same
    /// current row, so they must run after Read has returned true. With no row, the method returns
    /// null without calling any helper.
    /// </summary>
    internal static DeviceRegistrationData DeviceRegistrationBaseInfo(IDataReader dataReader)
    {
      if (dataReader.Read())
      {
        // The helpers read columns by name, so their order here does not matter. NetworkInfo,
        // Memory and FieryInfo may come back null when all their columns are null, while BaseInfo
        // and Firmware are always objects.
        DeviceRegistrationData data = new DeviceRegistrationData
        {
          BaseInfo = GetDeviceRegistrationBaseInfo(dataReader),
          Firmware = GetDeviceFirmwares(dataReader),
          NetworkInfo = GetDeviceNetworkInfo(dataReader),
          Memory = GetDeviceMemory(dataReader),
          FieryInfo = GetDeviceFieryOptionInfo(dataReader)
        };

        // Read with GetInt16 and no null check, so the column must hold a non-null 16-bit value.
        int wsdl = dataReader.GetInt16(dataReader.GetOrdinal("wsd_connection"));
        // Only the values 0 and 1 mean support: 0 → true, 1 → true, 2 → false.
        data.SupportWsdl = wsdl == 0 ||
                                      wsdl == 1;

        return data;
      }

      return null;
    }

    /// <summary>
    /// Each row becomes one client in reader order, and an empty result gives an empty list rather
    /// than null. mac_address is read with GetString, so it must be non-null; the device name may
    /// be null.
    /// </summary>
    internal static List<WiFiClient> DeviceWifiClients(IDataReader dataReader)
    {
      List<WiFiClient> wifiClients = new List<WiFiClient>();
      while (dataReader.Read())
      {
        wifiClients.Add(new WiFiClient
        {
          MacAddress = dataReader.GetString(dataReader.GetOrdinal("mac_address")),
          DeviceName = dataReader.GetStringNullable("wifi_device_name")
        });
      }
      return wifiClients;
    }

    /// <summary>
    /// Sorts all rows in one pass into three lists by the type column and returns them as a tuple
    /// in the order input, output, scanner. Each list is empty rather than null when no row
    /// matches.
    /// </summary>
    internal static (List<InputOptionUnit>, List<OutputOptionUnit>, List<ScannerInfo>) DeviceOptionUnits(
      IDataReader dataReader)
    {
      List<InputOptionUnit> inputOptionUnits = new List<InputOptionUnit>();
      List<OutputOptionUnit> outputOptionUnits = new List<OutputOptionUnit>();
      List<ScannerInfo> scannerInfos = new List<ScannerInfo>();
      while (dataReader.Read())
      {
        // Rows whose type is null are skipped. A type outside the three cases below matches no
        // branch and is dropped as well.
        var optionUnitType = dataReader.GetEnumNullable<OptionUnitType>("type");
        if (optionUnitType == null)
          continue;

        switch (optionUnitType)
        {
          case OptionUnitType.InputOptionUnit:
            // unit_name and unit_category are read with GetString, so for every kept row both
            // columns must be non-null; max_capacity may be null.
            inputOptionUnits.Add(new InputOptionUnit
            {
              Name = dataReader.GetString(dataReader.GetOrdinal("unit_name")),
              AbsoluteName = dataReader.GetString(dataReader.GetOrdinal("unit_category")),
              MaxCapacity = dataReader.GetIntNullable("max_capacity")
            });
            break;

          case OptionUnitType.OutputOptionUnit:
            // Output units take only a name and a category; max_capacity is not read for them even
            // when the row carries it.
            outputOptionUnits.Add(new OutputOptionUnit
            {
              Name = dataReader.GetString(dataReader.GetOrdinal("unit_name")),
              AbsoluteName = dataReader.GetString(dataReader.GetOrdinal("unit_category"))
            });
            break;

          case OptionUnitType.ScannerOptionUnit:
            scannerInfos.Add(new ScannerInfo
            {
              Name = dataReader.GetString(dataReader.GetOrdinal("unit_name")),
              AbsoluteName = dataReader.GetString(dataReader.GetOrdinal("unit_category")),
              MaxCapacity = dataReader.GetIntNullable("max_capacity")
            });
            break;
        }
      }

      return (inputOptionUnits, outputOptionUnits, scannerInfos);
    }

    /// <summary>
    /// Expects the toner data of one device spread across columns in a single row, one column set
    /// per colour. A colour becomes an entry only when its container name is not null or
    /// whitespace. Entries are added in the order black, cyan, magenta, yellow, waste, with Type
    /// codes 3, 0, 1, 2 and 4 set in code. For example, a row naming only black and waste yields
    /// two entries with Type 3 and Type 4. A row with no names gives an empty list, while no row
    /// gives null.
    /// </summary>
    internal static List<TonerInfo> DeviceTonersInfo(IDataReader dataReader)
    {
      if (dataReader.Read())
      {
        var tonersInfo = new List<TonerInfo>();
        // Each colour's capacity and index are read only when its name passes the whitespace
        // check, so they are ignored for a colour without a name.
        var tonerBlackName = dataReader.GetStringNullable("toner_container_name_black");
        if (!string.IsNullOrWhiteSpace(tonerBlackName))
        {
          tonersInfo.Add(new TonerInfo
          {
            Type = 3,
            Name = tonerBlackName,
            MaxCapacity = dataReader.GetIntNullable("max_capacity_black"),
            CurentTonerIndex = dataReader.GetShortNullable("toner_index_black")
          });
        }

        var tonerCyanName = dataReader.GetStringNullable("toner_container_name_cyan");
        if (!string.IsNullOrWhiteSpace(tonerCyanName))
        {
          tonersInfo.Add(new TonerInfo
          {
            Type = 0,
            Name = tonerCyanName,
            MaxCapacity = dataReader.GetIntNullable("max_capacity_cyan"),
            CurentTonerIndex = dataReader.GetShortNullable("toner_index_cyan")
          });
        }

        var tonerMagentaName = dataReader.GetStringNullable("toner_container_name_magenta");
        if (!string.IsNullOrWhiteSpace(tonerMagentaName))
        {
          tonersInfo.Add(new TonerInfo
          {
            Type = 1,
            Name = tonerMagentaName,
            MaxCapacity = dataReader.GetIntNullable("max_capacity_magenta"),
            CurentTonerIndex = dataReader.GetShortNullable("toner_index_magenta")
          });
        }

        var tonerYellowName = dataReader.GetStringNullable("toner_container_name_yellow");
        if (!string.IsNullOrWhiteSpace(tonerYellowName))
        {
          tonersInfo.Add(new TonerInfo
          {
            Type = 2,
            Name = tonerYellowName,
            MaxCapacity = dataReader.GetIntNullable("max_capacity_yellow"),
            CurentTonerIndex = dataReader.GetShortNullable("toner_index_yellow")
          });
        }

        // The waste container carries only a type and a name; no capacity or index column is read
        // for it.
        var tonerWasteName = dataReader.GetStringNullable("toner_container_name_waste");
        if (!string.IsNullOrWhiteSpace(tonerWasteName))
        {
          tonersInfo.Add(new TonerInfo
          {
            Type = 4,
            Name = tonerWasteName
          });
        }
        return tonersInfo;
      }

      return null;
    }

    /// <summary>
    /// Collects one integer per row. Convert.ToInt32 on the raw column value accepts any numeric
    /// column type the provider returns, not only a 32-bit one. An empty result gives an empty
    /// list.
    /// </summary>
    internal static List<int> DevicePolicyManagerFunctions(IDataReader dataReader)
    {
      List<int> policyManagerFunctions = new List<int>();
      while (dataReader.Read())
      {
        policyManagerFunctions.Add(Convert.ToInt32(dataReader["function_type"]));
      }
      return policyManagerFunctions;
    }

    /// <summary>
    /// One entry per row. name is read with GetString and must be non-null, and the emulation
    /// number goes through Convert.ToInt32 like the integer lists here.
    /// </summary>
    internal static List<EmulationInfo> DeviceEmulationInfo(IDataReader dataReader)
    {
      List<EmulationInfo> emulationInfos = new List<EmulationInfo>();
      while (dataReader.Read())
      {
        emulationInfos.Add(new EmulationInfo
        {
          Name = dataReader.GetString(dataReader.GetOrdinal("name")),
          EmulationNumber = Convert.ToInt32(dataReader["emulation_number"])
        });
      }
      return emulationInfos;
    }

    /// <summary>
    /// Pairs an integer option type with its serial number for each row; serial_number must be
    /// non-null because it is read with GetString.
    /// </summary>
    internal static List<OptionSnInfo> DeviceOptionSerialNumbers(IDataReader dataReader)
    {
      List<OptionSnInfo> optionSnInfos = new List<OptionSnInfo>();
      while (dataReader.Read())
      {
        optionSnInfos.Add(new OptionSnInfo
        {
          Type = Convert.ToInt32(dataReader["type"]),
          SerialNumber = dataReader.GetString(dataReader.GetOrdinal("serial_number"))
        });
      }
      return optionSnInfos;
    }

    /// <summary>
    /// Same pattern as the policy-manager functions: each row's feature_type becomes one integer,
    /// in reader order.
    /// </summary>
    internal static List<int> DeviceRemoteMaintenanceFeatures(IDataReader dataReader)
    {
      List<int> remoteMaintenanceInfos = new List<int>();
      while (dataReader.Read())
      {
        remoteMaintenanceInfos.Add(Convert.ToInt32(dataReader["feature_type"]));
      }
      return remoteMaintenanceInfos;
    }

    /// <summary>
    /// Each row's usb_device_type becomes one integer; duplicates are kept as they appear in the
    /// result.
    /// </summary>
    internal static List<int> DeviceUsbDevices(IDataReader dataReader)
    {
      List<int> usbDevices = new List<int>();
      while (dataReader.Read())
      {
        usbDevices.Add(Convert.ToInt32(dataReader["usb_device_type"]));
      }
      return usbDevices;
    }

    /// <summary>
    /// Unlike the option units, unit_type is read with the non-nullable GetEnum, so rows are not
    /// skipped on type. serial_number is read with GetString and must be non-null.
    /// </summary>
    internal static List<DefaultUnit> DeviceDefaultUnits(IDataReader dataReader)
    {
      List<DefaultUnit> defaultUnits = new List<DefaultUnit>();
      while (dataReader.Read())
      {
        defaultUnits.Add(new DefaultUnit
        {
          DefaultUnitType = dataReader.GetEnum<DefaultUnitType>("unit_type"),
          SerialNumber = dataReader.GetString(dataReader.GetOrdinal("serial_number"))
        });
      }
      return defaultUnits;
    }
    /// <summary>
    /// Maps the identity and capability columns of the current row. device_id is the only string
    /// read with GetString, so it must be non-null; the other strings, numbers and flags may be
    /// null. The connection type and toner pattern use the non-nullable GetEnum.
    /// </summary>
    private static DeviceRegistrationBaseInfo GetDeviceRegistrationBaseInfo(IDataReader dataReader)
    {
      return new DeviceRegistrationBaseInfo
      {
        // Base Info
        SerialNumber = dataReader.GetStringNullable("serial_number"),
        DeviceId = dataReader.GetString(dataReader.GetOrdinal("device_id")),
        ModelName = dataReader.GetStringNullable("model_name"),
        BaseModelName = dataReader.GetStringNullable("base_model_name"),
        AssetNumber = dataReader.GetStringNullable("asset_number"),
        HostName = dataReader.GetStringNullable("host_name"),
        MacAddress = dataReader.GetStringNullable("mac_address"),
        Description = dataReader.GetStringNullable("description"),
        BrandName = dataReader.GetStringNullable("brand_name"),
        OemBrandName = dataReader.GetStringNullable("oem_brand_name"),
        SysLocation = dataReader.GetStringNullable("sys_location"),
        PrintSpeed = dataReader.GetIntNullable("print_speed"),
        EquipmentId = dataReader.GetStringNullable("equipment_id"),
        IsColor = dataReader.GetBooleanNullable("color_mono"),
        IsSupportDuplex = dataReader.GetBooleanNullable("support_duplexer"),
        PnpId = dataReader.GetStringNullable("pnp_id"),
        IsTdrsDevice = dataReader.GetBooleanNullable("is_tdrs_device"),
        TimeZone = dataReader.GetStringNullable("time_zone"),
        HyPasApiVersion = dataReader.GetStringNullable("hypas_api_version"),
        MaxHyPasApps = dataReader.GetIntNullable("hypas_max_apps"),
        MaxHyPasAppsForMobile = dataReader.GetIntNullable("hypas_max_apps_for_mobile"),
        DisplayLanguage = dataReader.GetStringNullable("display_language"),
        GwConnectionType = dataReader.GetEnum<ConnectionType>("connection_type"),
        TonerPattern = dataReader.GetEnum<DeviceTonerPattern>("toner_pattern")
      };
    }

    /// <summary>
    /// Copies every firmware and application version column as a nullable string, without parsing.
    /// ControllerFirmwarePackage and SystemFirmware both read the system_firmware column, so they
    /// always hold the same value.
    /// </summary>
    private static DeviceFirmware GetDeviceFirmwares(IDataReader dataReader)
    {
      return new DeviceFirmware
      {
        BrowserFirmware = dataReader.GetStringNullable("browser_firmware"),
        EngineFirmware = dataReader.GetStringNullable("engine_firmware"),
        EnhancementPackage = dataReader.GetStringNullable("enhancement_package"),
        FaxFirmwarePort1 = dataReader.GetStringNullable("fax_firmware_port1"),
        FaxFirmwarePort2 = dataReader.GetStringNullable("fax_firmware_port2"),
        HyPasFirmware = dataReader.GetStringNullable("hypas_emd_firmware"),
        NicFirmware = dataReader.GetStringNullable("nic_firmware"),
        PanelFirmware = dataReader.GetStringNullable("panel_firmware"),
        ScannerFirmware = dataReader.GetStringNullable("scanner_firmware"),
        SystemFirmware = dataReader.GetStringNullable("system_firmware"),
        ColorFirmware1 = dataReader.GetStringNullable("color1_firmware"),
        ColorFirmware2 = dataReader.GetStringNullable("color2_firmware"),
        FaxSystemFirmware = dataReader.GetStringNullable("fax_system_firmware"),
        MotorFirmware = dataReader.GetStringNullable("motor_firmware"),
        HighVoltFirmware = dataReader.GetStringNullable("highvolt_firmware"),
        Mailbox3000Firmware = dataReader.GetStringNullable("mailbox3000_firmware"),
        Finisher1000Firmware = dataReader.GetStringNullable("finisher1000_firmware"),
        Finisher3000MainframeFirmware = dataReader.GetStringNullable("finisher3000_mainframe_firmware"),
        Feeder3000Firmware = dataReader.GetStringNullable("feeder3000_firmware"),
        SleepFirmware = dataReader.GetStringNullable("sleep_firmware"),
        PanelOptionalLanguageFirmware = dataReader.GetStringNullable("panel_optional_language_fw"),
        OptionalLanguagesFirmware = dataReader.GetStringNullable("optional_languages_firmware"),
        PanelDictionaryFirmware = dataReader.GetStringNullable("panel_dictionary_firmware"),
        Feeder500Firmware = dataReader.GetStringNullable("feeder500_firmware"),
        Finisher3000MiddleFirmware = dataReader.GetStringNullable("finisher3000_middle_firmware"),
        ColorTable1ForCopyFirmware = dataReader.GetStringNullable("color_table1_for_copy_firmware"),
        ColorTable2ForCopyFirmware = dataReader.GetStringNullable("color_table2_for_copy_firmware"),
        SolutionFirmware = dataReader.GetStringNullable("solution_firmware"),
        DocumentProcessorFirmware = dataReader.GetStringNullable("document_processor_firmware"),
        DuplexDocumentProcessor = dataReader.GetStringNullable("duplex_document_processor"),
        Feeder500ExFirmware = dataReader.GetStringNullable("feeder500_ex_firmware"),
        SubPanelFirmware = dataReader.GetStringNullable("subpanel_firmware"),
        OCRFirmware = dataReader.GetStringNullable("ocr_firmware"),
        ECMFirmware = dataReader.GetStringNullable("ecm_firmware"),
        Finisher300InnerFirmware = dataReader.GetStringNullable("finisher300_inner_firmware"),
        FeederCommonFirmware = dataReader.GetStringNullable("feeder_common_firmware"),
        Finisher10003000MainFirmware = dataReader.GetStringNullable("finisher10003000_main_firmware"),
        OptionalCassette2Firmware = dataReader.GetStringNullable("optional_cassette2_firmware"),
        OptionalCassette3Firmware = dataReader.GetStringNullable("optional_cassette3_firmware"),
        OptionalCassette4Firmware = dataReader.GetStringNullable("optional_cassette4_firmware"),
        ControllerFirmwarePackage = dataReader.GetStringNullable("system_firmware"),
        ProductLinePlatform = dataReader.GetStringNullable("product_line_platform"),
        ExtensionServicePlatform = dataReader.GetStringNullable("extension_service_platform"),
        CommonBasicApp = dataReader.GetStringNullable("common_basic_app"),
        SystemSettingApp = dataReader.GetStringNullable("system_setting_app"),
        MaintenaceApp = dataReader.GetStringNullable("maintenance_app"),
        CopyApp = dataReader.GetStringNullable("copy_app"),
        PrintApp = dataReader.GetStringNullable("print_app"),
        SendApp = dataReader.GetStringNullable("send_app"),
        BoxApp = dataReader.GetStringNullable("box_app"),
        FaxApp = dataReader.GetStringNullable("fax_app"),
        WebPageApp = dataReader.GetStringNullable("web_page_app"),
        AUTHApp = dataReader.GetStringNullable("auth_app"),
        PanelControlSystemApp = dataReader.GetStringNullable("panel_control_system_app"),
        ServiceCooperationApp = dataReader.GetStringNullable("service_cooperation_app"),
        PackageVersionInfo = dataReader.GetStringNullable("package_version_info"),
        // Firmware Info from FirmwaroTable
        FirmwareFromTable = dataReader.GetStringNullable("firmware_fromtable"),
        FirmwareDetailsFromTable = dataReader.GetStringNullable("firmware_details_fromtable")
      };
    }

    private static NetworkInfo GetDeviceNetworkInfo(IDataReader dataReader)
    {
      // Ethernet mode is set first because it sits directly on NetworkInfo and counts in the final
      // all-null check together with the interface type and the sub-groups.
      var deviceNetworkInfo = new NetworkInfo
      {
        EthernetMode = dataReader.GetEnumNullable<EthernetModeType>("ethernet_mode")
      };

      // IPv4 info
      deviceNetworkInfo.IpV4 = new IpV4Info
      {
        IsUsed = dataReader.GetBooleanNullable("ipv4_is_used"),
        Dhcp = dataReader.GetBooleanNullable("ipv4_dhcp"),
        AutoIp = dataReader.GetBooleanNullable("ipv4_auto_ip"),
        IpAddress = dataReader.GetStringNullable("ipv4_ip_address"),
        SubnetMask = dataReader.GetStringNullable("ipv4_subnet_mask"),
        DefaultGateway = dataReader.GetStringNullable("ipv4_default_gateway"),
        DomainName = dataReader.GetStringNullable("ipv4_domain_name"),
        PrimaryDnsServer = dataReader.GetStringNullable("ipv4_primary_dns"),
        SecondaryDnsServer = dataReader.GetStringNullable("ipv4_secondary_dns")
      };

      // When all nine IPv4 columns are null, the group becomes null instead of an empty object, so
      // callers can test IpV4 for null to know whether any IPv4 data exists.
      if (IsAllPropertiesNull(deviceNetworkInfo.IpV4))
      {
        deviceNetworkInfo.IpV4 = null;
      }

      // IPv6 info
      deviceNetworkInfo.IpV6 = new IpV6Info
      {
        IsUsed = dataReader.GetBooleanNullable("ipv6_is_used"),
        Ra = dataReader.GetBooleanNullable("ipv6_ra"),
        Dhcp = dataReader.GetBooleanNullable("ipv6_dhcp"),
        ManualIpAddress = dataReader.GetStringNullable("ipv6_manual_ip"),
        ManualIpAddressPrefixLength = dataReader.GetIntNullable("ipv6_manual_ip_pref_length"),
        LinkLocalIpAddress = dataReader.GetStringNullable("ipv6_linklocal_ip"),
        StatelessIpAddress = dataReader.GetStringNullable("ipv6_stateless_ip")?.Split(',').ToList(),
        StatelessIpAddressPrefixLength = dataReader.GetStringNullable("ipv6_stateless_ip_pref_length")
          ?.Split(',').Select(p => int.Parse(p)).ToList(),
        StatefulIpAddress = dataReader.GetStringNullable("ipv6_stateful_ip"),
        StatefulIpAddressPrefixLength = dataReader.GetIntNullable("ipv6_stateful_ip_pref_length"),
        DefaultGateway = dataReader.GetStringNullable("ipv6_default_gateway"),
        DomainName = dataReader.GetStringNullable("ipv6_domain_name"),
        PrimaryDnsServer = dataReader.GetStringNullable("ipv6_primary_dns"),
        SecondaryDnsServer = dataReader.GetStringNullable("ipv6_secondary_dns")
      };

      // Stateless addresses and their prefix lengths arrive as comma-separated strings. "64,128"
      // becomes the list [64, 128], and the address string splits the same way. int.Parse throws
      // on any empty or non-numeric piece, such as one left by a trailing comma. A null column
      // leaves the list null, so it does not stop this check from nulling the group.
      if (IsAllPropertiesNull(deviceNetworkInfo.IpV6))
      {
        deviceNetworkInfo.IpV6 = null;
      }

      // wireless-Lan
      deviceNetworkInfo.NetworkInterfaceType = dataReader.GetShortNullable("interface_type");

      // interface_type, read just above, belongs to NetworkInfo itself rather than to this group,
      // so it survives even when the wireless group is nulled.
      deviceNetworkInfo.WirelessInfo = new WirelessLanInfo()
      {
        WirelessLanMode = dataReader.GetBooleanNullable("wireless_mode"),
        ConnectionStatus = dataReader.GetShortNullable("wireless_connection_status"),
        Ssid = dataReader.GetStringNullable("wireless_ssid"),
        Security = dataReader.GetEnumNullable<WirelessInfoSecurity>("wireless_security"),
        Channel = dataReader.GetIntNullable("wireless_channel"),
        Rssi = dataReader.GetStringNullable("wireless_rssi")
      };

      // All six wireless columns null gives a null WirelessInfo.
      if (IsAllPropertiesNull(deviceNetworkInfo.WirelessInfo))
      {
        deviceNetworkInfo.WirelessInfo = null;
      }

      // Wi-Fi Direct
      deviceNetworkInfo.WiFiInfo = new WiFiInfo
      {
        WiFiDirectMode = dataReader.GetBooleanNullable("wifi_mode"),
        DeviceName = dataReader.GetStringNullable("wifi_device_name"),
        Ssid = dataReader.GetStringNullable("wifi_ssid"),
        Security = dataReader.GetEnumNullable<WirelessInfoSecurity>("wifi_security"),
        PreSharedKey = dataReader.GetStringNullable("wifi_pre_shared_key"),
        Channel = dataReader.GetIntNullable("wifi_channel")
      };

      // The Wi-Fi Direct group follows the same rule: when none of its six columns is set,
      // WiFiInfo becomes null.
      if (IsAllPropertiesNull(deviceNetworkInfo.WiFiInfo))
      {
        deviceNetworkInfo.WiFiInfo = null;
      }

      // This runs after the sub-groups have been nulled, so a row with no network column at all
      // returns null rather than a NetworkInfo whose members are all null.
      if (IsAllPropertiesNull(deviceNetworkInfo))
      {
        return null;
      }

      return deviceNetworkInfo;
    }

    /// <summary>
    /// Reads capacity, used size and write-protect flag for each storage kind from the current row.
    /// The object is returned only when at least one of these columns is non-null.
    /// </summary>
    private static DeviceMemory GetDeviceMemory(IDataReader dataReader)
    {
      var deviceMemory = new DeviceMemory()
      {
        TotalMemory = dataReader.GetIntNullable("total_memory"),
        TotalMemoryUsedSize = dataReader.GetIntNullable("total_memory_used_size"),
        TotalMemoryWriteProtect = dataReader.GetBooleanNullable("total_memory_write_protect"),
        RamDiskCapacity = dataReader.GetIntNullable("ram_disk_capacity"),
        RamDiskUsedSize = dataReader.GetIntNullable("ram_disk_used_size"),
        RamDiskWriteProtect = dataReader.GetBooleanNullable("ram_disk_write_protect"),
        HddCapacity = dataReader.GetIntNullable("hdd_capacity"),
        HddUsedSize = dataReader.GetIntNullable("hdd_used_size"),
        HddWriteProtect = dataReader.GetBooleanNullable("hdd_write_protect"),
        MemoryCardCapacity = dataReader.GetIntNullable("memory_card_capacity"),
        MemoryCardUsedSize = dataReader.GetIntNullable("memory_card_used_size"),
        MemoryCardWriteProtect = dataReader.GetBooleanNullable("memory_card_write_protect"),
        UsbCapacity = dataReader.GetIntNullable("usb_capacity"),
        UsbUsedSize = dataReader.GetIntNullable("usb_used_size"),
        UsbWriteProtect = dataReader.GetBooleanNullable("usb_write_protect"),
        SdCardCapacity = dataReader.GetIntNullable("sd_card_capacity"),
        SdCardUsedSize = dataReader.GetIntNullable("sd_card_used_size"),
        SdCardWriteProtect = dataReader.GetBooleanNullable("sd_card_write_protect"),
        SsdCapacity = dataReader.GetIntNullable("ssd_capacity"),
        SsdUsedSize = dataReader.GetIntNullable("ssd_used_size"),
        SsdWriteProtect = dataReader.GetBooleanNullable("ssd_write_protect")
      };

      if (IsAllPropertiesNull(deviceMemory))
      {
        return null;
      }

      return deviceMemory;
    }

    /// <summary>
    /// Only the name and absolute name columns are read. When both are null, the option counts as
    /// absent and null is returned.
    /// </summary>
    private static FieryOptionInfo GetDeviceFieryOptionInfo(IDataReader dataReader)
    {
      var fieryOptionInfo = new FieryOptionInfo
      {
        Name = dataReader.GetStringNullable("fiery_name"),
        AbsoluteName = dataReader.GetStringNullable("fiery_absolute_name")
      };

      if (IsAllPropertiesNull(fieryOptionInfo))
      {
        return null;
      }

      return fieryOptionInfo;
    }

    #endregion
    
    /// <summary>
    /// True when no public property of the runtime type holds a non-null value, checked through
    /// reflection on every call. A property of non-nullable value type is never null, so its
    /// presence alone would make the result false. The argument itself must be non-null, because
    /// GetType is called on it.
    /// </summary>
    private static bool IsAllPropertiesNull<T>(T instance)
    {
      return !instance.GetType().GetProperties().Any(pi => pi.GetValue(instance) != null);
    }
  }
}

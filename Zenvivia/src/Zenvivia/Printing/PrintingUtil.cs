/*
 * Static helpers for printer data: rounding and type conversion of readings, hex and octet-string
 * decoding, serial number checks, CSV and text output of audit data, loading runtime data files
 * and salted password hashing. The static constructor fills two shared lookup tables before any
 * member is used: the copier property lists and the runtime data file suffixes, which
 * LoadRuntimeData walks to build file paths. RoundFraction feeds RoundReading and ConvertTo.
 * DecodeHexCodes feeds NormalizeFieldValue. ConsistsOf and the invalid serial table feed
 * IsValidSerialNumber.
 */
namespace Zenvivia.Printing
{
    using Zenvivia.Printing.PrinterProcessors.StuffedCartridges;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Serialization;

    public sealed partial class PrintingUtil
    {
        /// <summary>
        /// Maps each dotted key to a list of property names, filled once in the static constructor.
        /// The same names appear under several keys and in different orders, so the order within an
        /// array is the only distinction between some entries.
        /// </summary>
        internal static Dictionary<string, string[]> commonCopierProps = new Dictionary<string, string[]>();
        public static readonly string EmbeddedDataResourcePrefix = "Zenvivia.Printing.";
        /// <summary>
        /// Every type listed here is loaded by LoadRuntimeData, and its suffix is appended directly to
        /// the base path.
        /// </summary>
        private static Dictionary<PrinterManager.RuntimeDataType, string> fileSuffices = new Dictionary<PrinterManager.RuntimeDataType, string>();
        /// <summary>
        /// Used only as a set through ContainsKey, so the values are all null. Lookup uses the
        /// default comparer, which is exact and case-sensitive: "none" is not matched by "NONE".
        /// </summary>
        public static readonly Dictionary<string, string> invalidDeviceSerialNumbers = new Dictionary<string, string>() {
            { "NONE", null },
            { "SERIAL", null },
            { "FOLLOWS", null },
            { "NOT AVAILABLE", null },
            { "UNKNOWN", null },
            { "N/A", null },
            { "none entered", null },
            { "not specified", null },
            { "no serial number", null },
            { "no serialnumber", null },
            { "not entered", null },
            { "not supported", null },
            { "0123456789ABCDEF", null },
            { "SerialNumberNotAvailable", null },
            { "default string", null },
            { "vtswno0000", null }
        };

        /// <summary>
        /// Runs once before the first use of the class. Dictionary.Add throws on a repeated key, so
        /// each key below may appear only once.
        /// </summary>
        static PrintingUtil()
        {
            commonCopierProps.Add("2.4.5.1.2.3", new string[] { "Pages_Printed_Since_Manufacturing_Time", "Memory_Size_In_Bytes", "Scanned_Since_Powerup", "Printed_Duplex_Count", "Total_Local_Print_Count_Since_Installation", "Front_Scan_Count", "Pages_Printed_Since_Powerup", "Total_Print_Count_Since_Installation" });
            commonCopierProps.Add("2.1", new string[] { "EPROM_Model_Name", "EPROM_Version", "GEA_FW_Version", "Google_Firmware_Version" });
            commonCopierProps.Add("2.2.3.1.3", new string[] { "GEA_FW_Version", "Google_Firmware_Version", "EPROM_Model_Name", "EPROM_Version" });
            commonCopierProps.Add("2.2.3.1.5.4.2", new string[] { "Disk_Used_Space", "Disk_Free_Space" });
            commonCopierProps.Add("2.2.3.1.7.3", new string[] { "Total_Print_Count_Since_Installation", "Total_Local_Print_Count_Since_Installation", "Pages_Printed_Since_Powerup", "Pages_Printed_Since_Manufacturing_Time", "Printed_Duplex_Count", "Scanned_Since_Powerup", "Total_Scan_Count_Since_Installation", "Front_Scan_Count" });
            commonCopierProps.Add("2.2.3.1.7.5.3", new string[] { "Total_Copy_Count_Since_Installation", "Total_MPS_Print_Count_Since_Installation" });
            commonCopierProps.Add("2.2.5.3.2.1", new string[] { "EPROM_Model_Name", "EPROM_Version", "Google_Firmware_Version" });
            commonCopierProps.Add("2.2.7.4.4", new string[] { "EPROM_Version", "EPROM_Model_Name", "GEA_FW_Version", "Google_Firmware_Version" });
            commonCopierProps.Add("2.2.3.3.1.8.1", new string[] { "EPROM_Model_Name", "EPROM_Version" });
            commonCopierProps.Add("2.2.3.3.3.4.1", new string[] { "EPROM_Model_Name", "EPROM_Version" });
            commonCopierProps.Add("2.2.7.3.3.3", new string[] { "EPROM_Model_Name", "EPROM_Version" });
            commonCopierProps.Add("2.2.7.3.5.4.3", new string[] { "EPROM_Model_Name", "EPROM_Version" });

            fileSuffices.Add(PrinterManager.RuntimeDataType.Any, "Any_Data.xml");
            fileSuffices.Add(PrinterManager.RuntimeDataType.ConsumablesColorantAmount, "ConsumablesColorantAmount_Data.csv");
            fileSuffices.Add(PrinterManager.RuntimeDataType.CopierPrintsLocalUsageCounter, "CopierPrintsLocalUsageCounter_Data.csv");
            fileSuffices.Add(PrinterManager.RuntimeDataType.PowerOnMinuteCounter, "PowerOnMinuteCounter_Data.csv");
            fileSuffices.Add(PrinterManager.RuntimeDataType.PrinterKeyLifeCountInPages, "PrinterKeyLifeCountInPages_Data.csv");
            fileSuffices.Add(PrinterManager.RuntimeDataType.TimedPrintsLocalUsageCounter, "TimedPrintsLocalUsageCounter_Data.csv");
            fileSuffices.Add(PrinterManager.RuntimeDataType.TotalPagesPrinted, "TotalPagesPrinted_Data.csv");

        }

        /// <summary>
        /// Rounds only the fractional part of a double or float, away from zero, and keeps the
        /// integral part as is; any other type is returned unchanged. A float comes back as a
        /// double. For example, with decimals = 1, 2.25 gives 2.3 and -2.25 gives -2.3.
        /// </summary>
        public static object RoundFraction(object value, int decimals)
        {
            if (value != null)
            {
                if (value.GetType() == typeof(double) || value.GetType() == typeof(float))
                {
                    // A float is widened to double here, which is why a float input comes back as
                    // a double.
                    double number = Convert.ToDouble(value);
                    long integralPart = (long)number;
                    // The fraction is taken from the number's text in the current culture, and the
                    // same culture's separator is used both to find it and to parse it back, so
                    // the split works when the separator is "," as well as ".".
                    string text = number.ToString();
                    string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                    // A whole number such as 3.0 prints as "3" with no separator, so this default
                    // gives a fraction of zero.
                    string fraction = decimalSeparator + "0";
                    if (text.Contains(decimalSeparator))
                    {
                        fraction = text.Substring(text.IndexOf(decimalSeparator));
                    }
                    double fractionValue = Convert.ToDouble("0" + fraction);
                    // Math.Round throws ArgumentOutOfRangeException unless decimals is between 0 and 15.
                    double roundedFraction = Math.Round(fractionValue, decimals, MidpointRounding.AwayFromZero);
                    // The rounded fraction is always non-negative, so its sign is taken from the
                    // original number. With -2.25 the integral part is -2 and the fraction text is
                    // ".25", which rounds to 0.3 and is subtracted to give -2.3.
                    value = integralPart + (number < 0 ? -roundedFraction : roundedFraction);
                }
            }
            return value;
        }

        /// <summary>
        /// Rounds a reading to one decimal place and turns out-of-range values into null. The value
        /// must be a double or float, because RoundFraction returns any other type unchanged and
        /// the cast to double would then throw.
        /// </summary>
        internal static object RoundReading(object value)
        {
            if (value != null)
            {
                double num = (double)RoundFraction(value, 1);
                // Either test rejects a reading: 65535.0 is rejected, and so is 60000.1, while
                // 60000.0 passes.
                if (num == 65535.0)
                {
                    return null;
                }
                if (num > 60000.0)
                {
                    return null;
                }
                return num;
            }
            return value;
        }

        /// <summary>
        /// Converts with Convert.ChangeType, but a double or float going to int is rounded first
        /// with midpoint away from zero. For example, 2.5 becomes 3.0 and then 3, whereas
        /// Convert.ChangeType alone would round to even and give 2. A null value is returned as
        /// null.
        /// </summary>
        public static object ConvertTo(object value, Type targetType)
        {
            if (value != null)
            {
                if (targetType == typeof(int) && (value.GetType() == typeof(double) || value.GetType() == typeof(float)))
                {
                    return Convert.ChangeType(RoundFraction(value, 0), targetType);
                }
                return Convert.ChangeType(value, targetType);
            }
            return value;
        }

        /// <summary>
        /// Builds one path per registered data type by plain concatenation, so basePath must
        /// already end with a directory separator or carry a file name prefix. For example,
        /// basePath "data/dev1_" gives "data/dev1_TotalPagesPrinted_Data.csv". Missing files are
        /// skipped, and the result holds only the types whose file exists.
        /// </summary>
        public static Dictionary<PrinterManager.RuntimeDataType, byte[]> LoadRuntimeData(string basePath)
        {
            Dictionary<PrinterManager.RuntimeDataType, byte[]> dictionary = new Dictionary<PrinterManager.RuntimeDataType, byte[]>();
            foreach (PrinterManager.RuntimeDataType type in fileSuffices.Keys)
            {
                byte[] buffer = null;
                string str = basePath + fileSuffices[type];

                if (!File.Exists(str))
                    continue;

                buffer = File.ReadAllBytes(str);
                if (buffer != null)
                {
                    dictionary[type] = buffer;
                }
            }
            // Callers get null rather than an empty dictionary when no file was found.
            if (dictionary.Count == 0)
            {
                return null;
            }
            return dictionary;
        }

        /// <summary>
        /// Produces Base64 of a hash over the salt bytes followed by the password bytes. num is set
        /// to 1, so the hashing branch runs. A value of 0 would return the password as given, and
        /// any other value would return Base64 of the concatenated bytes unhashed.
        /// </summary>
        public static string HashPassword(string password, string salt)
        {
            byte[] buffer;
            int num = 1;
            string s = "SHA256";
            // Encoding the salt to Base64 and decoding it again yields its UTF-8 bytes, so the
            // salt part of the input is the salt's UTF-8 form.
            string saltText = Convert.ToBase64String(Encoding.UTF8.GetBytes(salt));
            if (num == 0)
            {
                return password;
            }
            // The password is encoded with a fixed code page, so two passwords that differ only in
            // characters that code page cannot represent can encode to the same bytes.
            byte[] passwordBytes = Encoding.GetEncoding(0x4e4).GetBytes(password);
            byte[] saltBytes = Convert.FromBase64String(saltText);
            byte[] combined = new byte[saltBytes.Length + passwordBytes.Length];
            Buffer.BlockCopy(saltBytes, 0, combined, 0, saltBytes.Length);
            Buffer.BlockCopy(passwordBytes, 0, combined, saltBytes.Length, passwordBytes.Length);
            if (num == 1)
            {
                // HashAlgorithm.Create returns null for a name it does not know, which is turned
                // into an ArgumentException here. A SHA256 result is 32 bytes and so 44 Base64
                // characters.
                HashAlgorithm hashAlgorithm = HashAlgorithm.Create(s);
                if (hashAlgorithm == null)
                {
                    throw new ArgumentException("Improper hash algorithm specification.");
                }
                buffer = hashAlgorithm.ComputeHash(combined);
            }
            else
            {
                buffer = combined;
            }

            return Convert.ToBase64String(buffer);
        }

        public static string GetCallerInfo()
        {
            StackTrace trace = new StackTrace();
            // Frame 0 is GetCallerInfo itself, so frame 1 is the method that called it.
            StackFrame frame = trace.GetFrame(1);
            // The result has the form " Caller = File.cs +42". The file name and line come from
            // the frame's debug information, so they can be empty or 0 when that information is
            // not available.
            string caller = Path.GetFileName(frame.GetFileName()) + (" +" + frame.GetFileLineNumber());
            return " Caller = " + caller;
        }

        /// <summary>
        /// Each UTF-8 byte becomes two uppercase hex digits joined by the separator. For example,
        /// "Hi" with "-" gives "48-69", while a non-ASCII character gives two or more groups. An
        /// empty string gives an empty result.
        /// </summary>
        public static string ToHexString(string text, string separator)
        {
            string str = "";
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            if (bytes.Length != 0)
            {
                string[] strArray = new string[bytes.Length];
                for (int i = 0; i < strArray.Length; i++)
                {
                    strArray[i] = string.Format("{0:X2}", bytes[i]);
                }
                str = string.Join(separator, strArray);
            }
            return str;
        }

        /// <summary>
        /// Every "0x" in the string is removed, not only a leading one. For hex input the styles
        /// must include AllowHexSpecifier. The result is always 8 bytes in the machine's byte
        /// order, so "0x1A" with HexNumber gives 1A followed by seven zero bytes on a little-endian
        /// machine. More than 16 hex digits throws OverflowException.
        /// </summary>
        public static byte[] HexToBytes(string hex, NumberStyles numberStyles)
        {
            hex = hex.Replace("0x", "");
            ulong value = UInt64.Parse(hex, numberStyles);

            return BitConverter.GetBytes(value);
        }

        /// <summary>
        /// Expects parts separated by the \x0001 character. Each part must be exactly "0x" followed
        /// by two uppercase hex digits, and each such part becomes one character. If any part fails
        /// that test, the whole input is returned unchanged, so an ordinary value such as "ABC123"
        /// passes through as it is.
        /// </summary>
        public static string DecodeHexCodes(string value)
        {
            string str = "";
            foreach (string part in value.Split(new char[] { '\x0001' }))
            {
                // The pattern is anchored and uppercase only, so "0x4a" or "0x041" makes the
                // method return the original value.
                Regex regex = new Regex(@"^0x[0-9A-F]{2}$");
                if (!regex.IsMatch(part))
                    return value;

                str = str + (char)Convert.ToInt32(part, 0x10);
            }
            // Drops the first character of the decoded text for as long as
            // PrinterAuditData.SNstringRegex still matches what remains.
            for (; PrinterAuditData.SNstringRegex.IsMatch(str); str = str.Substring(1))
            {
            }
            return str;
        }

        /// <summary>
        /// Returns the input unchanged unless the pattern matches and the text contains at least
        /// one hex pair. In a match, each repetition of the Code group is captured separately and
        /// becomes one byte, and the bytes are decoded with the given encoding. For example,
        /// "ax1x4142" gives bytes 41 and 42, which decode to "AB" in ASCII. Any exception during
        /// decoding is swallowed and the original text is returned.
        /// </summary>
        public static string DecodeOctetString(string value, Encoding encoding)
        {
            string str = value;
            Regex regex = new Regex(@".+x([\d+,?]+x)+(?<Code>[0-9a-fA-F]{2})+");
            Regex hexRegex = new Regex(@"[0-9a-fA-F]{2}");
            try
            {
                Match match = regex.Match(value);
                if (hexRegex.IsMatch(value))
                {
                    if (match.Success)
                    {
                        List<byte> list = new List<byte>();
                        foreach (Capture capture in match.Groups["Code"].Captures)
                        {
                            list.Add(Convert.ToByte(capture.Value, 0x10));
                        }
                        str = encoding.GetString(list.ToArray());
                    }
                }
            }
            catch { }
            return str;
        }

        /// <summary>
        /// Skips the first four characters and reads each following pair as one hex byte. For
        /// example, "0x0001A2FF" skips "0x00" and gives 01, A2, FF. Input of four characters or
        /// fewer gives an empty array, and an odd number of remaining characters makes the last
        /// Substring throw.
        /// </summary>
        public static byte[] ParseHexKey(string hex)
        {
            List<byte> list = new List<byte>();
            int num = 4;
            while (num < hex.Length)
            {
                list.Add(Convert.ToByte(hex.Substring(num, 2), 0x10));
                num += 2;
            }
            return list.ToArray();
        }

        /// <summary>
        /// Only string fields are changed. Serial_Number is decoded by DecodeHexCodes with tabs removed, and
        /// then any string field equal to "0" becomes null.
        /// </summary>
        public static void NormalizeFieldValue(string fieldName, Type fieldType, ref object value)
        {
            // The value is passed by reference and replaced in place. Any exception is swallowed,
            // leaving whatever value had been assigned up to that point.
            if (value != null)
            {
                if (fieldType == typeof(string))
                {
                    try
                    {
                        if (fieldName.Equals("Serial_Number"))
                        {
                            value = DecodeHexCodes(value.ToString()).Replace("\t", "");
                        }
                        if (value.ToString().Equals("0"))
                        {
                            value = null;
                        }
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Writes one line per row, each ending in "\n", with cells joined by the current culture's
        /// list separator, which is "," in some cultures and ";" in others. A null table gives an
        /// empty string. Header names are written as they are, without quoting or escaping.
        /// </summary>
        public static string DataTableToCsv(DataTable csvData, bool isHeaderNeeded)
        {
            if (csvData == null)
            {
                return string.Empty;
            }

            StringBuilder csv = new StringBuilder();
            char quote = '"';
            string separator = CultureInfo.CurrentCulture.TextInfo.ListSeparator;

            int fileColumns = csvData.Columns.Count;

            if (isHeaderNeeded)
            {
                for (int i = 0; i < fileColumns; i++)
                {
                    csv = csv.Append(csvData.Columns[i].ColumnName);
                    csv.Append(separator);
                }

                // Removes the separator added after the last header cell. The length check keeps
                // an empty builder from going negative when the table has no columns.
                if (csv.Length >= separator.Length)
                {
                    csv.Length -= separator.Length;
                }
                csv.Append("\n");
            }

            for (int csvRowIndex = 0, csvRows = csvData.Rows.Count; csvRowIndex < csvRows; csvRowIndex++)
            {
                DataRow row = csvData.Rows[csvRowIndex];
                for (int col = 0; col < fileColumns; col++)
                {
                    // A DBNull cell is written as nothing, leaving two separators next to each
                    // other.
                    if (!Convert.IsDBNull(row[col]))
                    {
                        // Values containing the separator, a quote or a line break are wrapped in quotes. For example,
                        // with ",", the row ["a,b", "x"] gives "a,b" in quotes followed by ,x.
                        if (row[col].ToString().IndexOf(separator) >= 0 || row[col].ToString().IndexOfAny(new char[] { quote, '\n', '\r' }) >= 0)
                        {
                            csv.Append(quote);
                            // Embedded quotes are doubled whether or not the value is wrapped, so
                            // a"b is written as a""b.
                            csv.Append(row[col].ToString().Replace(quote.ToString(), quote.ToString() + quote.ToString()));
                            csv.Append(quote);
                        }
                        else
                        {
                            csv.Append(row[col].ToString().Replace(quote.ToString(), quote.ToString() + quote.ToString()));
                        }
                    }

                    csv.Append(separator);
                }

                // Drops the separator that follows the last cell of this row.
                if (csv.Length >= separator.Length)
                {
                    csv.Length -= separator.Length;
                }
                csv.Append("\n");
            }

            return csv.ToString();
        }

        /// <summary>
        /// Writes one "\n"-prefixed line per field, in the form name padded to 30 characters, " =
        /// ", value. The fields in the dictionary below come first in their listed order, then
        /// every other non-null field of the record, then every field of every grouped sub-record,
        /// including null ones. The output always ends with "\n", so a record with nothing to print
        /// gives "\n".
        /// </summary>
        public static string FormatAuditData(PrinterAuditData auditPrinterData)
        {
            // Serves both as the ordered list of leading fields and as the lookup that keeps the
            // second loop from printing them again. Its values are not used.
            Dictionary<AuditField, string> dictionary = new Dictionary<AuditField, string>()
            {
                { AuditField.PrinterCategory, null },
                { AuditField.PrinterNoOfFR, null },
                { AuditField.PrinterDevice, null },
                { AuditField.PrinterCopier, null },
                { AuditField.PrinterMfp, null },
                { AuditField.PrinterJobState, null },
                { AuditField.PrinterHoldReason, null },
                { AuditField.PrinterCustomer, null },
                { AuditField.CopierManufacturer, null },
                { AuditField.CopierModelName, null },
                { AuditField.PrinterMake, null },
                { AuditField.PrintJobSize, null },
                { AuditField.PrinterHostname, null },
                { AuditField.PrinterPreferenceicmm, null },
                { AuditField.ReleaseTime, null },
                { AuditField.FinishTime, null },
                { AuditField.PrinterMicrocode, null }
             };

            string str = "";
            foreach (AuditField field in dictionary.Keys)
            {
                if (auditPrinterData.GetAuditField(field) != null)
                {
                    str = str + "\n" + field.ToString().PadRight(30) + " = " + auditPrinterData.GetAuditField(field);
                }
            }
            AuditField[] fields = auditPrinterData.Fields;
            for (int index = 0; index < fields.Length; index++)
            {
                AuditField otherField = fields[index];
                if (!dictionary.ContainsKey(otherField) && auditPrinterData.GetAuditField(otherField) != null)
                {
                    str = str + "\n" + otherField.ToString().PadRight(30) + " = " + auditPrinterData.GetAuditField(otherField);
                }
            }
            foreach (KeyValuePair<AuditGroup, PrinterAuditData[]> pair in auditPrinterData.Auditdata)
            {
                foreach (PrinterAuditData groupData in pair.Value)
                {
                    foreach (AuditField groupField in groupData.Fields)
                    {
                        str = str + "\n" + groupField.ToString().PadRight(30) + " = " + groupData.GetAuditField(groupField);
                    }
                }
            }
            return (str + "\n");
        }

        /// <summary>
        /// Serializes the whole dictionary to one XML file. When writeList is set, it also appends
        /// to a text file, one line per entry. A serial number is written only while the list file
        /// does not yet exist, so for a new file with cartridges A and B the lines are A's serial
        /// number, A's barcode and B's barcode. Null entries are skipped.
        /// </summary>
        public static void SaveStuffedCartridges(SerializableDictionary<string, StuffedCartridge> cartridges, bool writeList)
        {
            if (cartridges != null)
            {
                string str = "";
                if (!Directory.Exists(str))
                {
                    Directory.CreateDirectory(str);
                }
                XmlWriter xmlWriter = XmlWriter.Create(str + "abc.xml");
                XmlSerializer serializer = new XmlSerializer(typeof(SerializableDictionary<string, StuffedCartridge>));
                serializer.Serialize(xmlWriter, cartridges);
                xmlWriter.Close();
                if (writeList)
                {
                    string path = str + "stuffedlist.txt";
                    foreach (StuffedCartridge cartridge in cartridges.Values)
                    {
                        if (cartridge != null)
                        {
                            if (!File.Exists(path))
                            {
                                File.AppendAllText(path, cartridge.SerialNumber + "\n");
                            }
                            File.AppendAllText(path, cartridge.Barcode + "\n");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for a null record or when none of the three date fields is set. A single
        /// date field makes it false.
        /// </summary>
        public static bool HasNoDateFields(PrinterAuditData printerData)
        {
            if (printerData != null)
            {
                return ((printerData.GetAuditField(AuditField.PrinterLastInstalledDateTime) == null) && (printerData.GetAuditField(AuditField.PrinterLastPagePrintDateTime) == null) && (printerData.GetAuditField(AuditField.PrinterLastPowerOnDateTime) == null));
            }
            return true;
        }

        /// <summary>
        /// Returns true for a null record or when all seven cloud print fields are null. Any one of
        /// them being set gives false.
        /// </summary>
        public static bool HasNoCloudPrintFields(PrinterAuditData printerData)
        {
            if (printerData != null)
            {
                if (!((printerData.GetAuditField(AuditField.GoogleCloudPrintSettingEnabled) == null) && (printerData.GetAuditField(AuditField.GoogleCloudPrintSettingAllowed) == null) && (printerData.GetAuditField(AuditField.GoogleFirmwareVersion) == null) && (printerData.GetAuditField(AuditField.GoogleCloudPrintSettingDiscoveryTimeout) == null) && (printerData.GetAuditField(AuditField.GoogleCloudPrintSettingJobCheckingFrequency) == null) && (printerData.GetAuditField(AuditField.GoogleCloudPrintSettingURL) == null) && (printerData.GetAuditField(AuditField.GoogleCloudPrintSettingUpdatingTimeout) == null)))
                {
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// The field must hold a boxed int, because the cast throws when it is null or of another
        /// type. Codes 0 to 3 and 5 to 8 return true, while 4 and every other value return false.
        /// </summary>
        public static bool IsMarkerSupply(PrinterAuditData supply)
        {
            int num = (int)supply.GetAuditField(AuditField.MarkerSupplyColor);
            if (((((num != 0) && (num != 1)) && ((num != 2) && (num != 3))) && (((num != 5) && (num != 6)) && (num != 7))) && (num != 8))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the record has no ProductID or a null one. Otherwise it returns true
        /// only when the key equals "2.2.3.3.1.8" and the uppercased ProductID contains the given
        /// literal, so "2.2.3.1.3.9" and every other key return false.
        /// </summary>
        public static bool A(string serialNumber, PrinterAuditData printerData)
        {
            if (printerData.ContainsKey(AuditField.ProductID) && (printerData.GetAuditField(AuditField.ProductID) != null))
            {
                string str = printerData.GetAuditField(AuditField.ProductID).ToString().ToUpper();
                if (!serialNumber.Equals("2.2.3.1.3.9"))
                {
                    if (serialNumber.Equals("2.2.3.3.1.8"))
                    {
                        return str.ToString().Contains("HEWLETT-PACKARD");
                    }
                    return false;
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only for the two exact strings compared, using ordinal, case-sensitive equality.
        /// </summary>
        public static bool anw(string oidToGet)
        {
            if (oidToGet.Equals("2.2.4.1.1.67.12.1.4.2.0.8") || oidToGet.Equals("2.5.5.5"))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns whatever CurlHandler.Request returns for the URL and timeout, with null passed
        /// as its third argument.
        /// </summary>
        public static string GetSourceCode(string url, int timeout)
        {
            return new CurlHandler().Request(url, timeout, null);
        }

        /// <summary>
        /// A serial number is rejected when it is blank, five characters or shorter, an exact entry
        /// in invalidDeviceSerialNumbers, contains "INDIVIDUAL LIMIT" in any case, or is made only
        /// of X in either case or only of 9. For example, "ABC12" fails on length and "999999"
        /// fails as all nines, while "XA1234" passes. Entries in the table shorter than six
        /// characters are already rejected by the length test.
        /// </summary>
        public static bool IsValidSerialNumber(string serialNumber)
        {
            if (!string.IsNullOrWhiteSpace(serialNumber) && serialNumber.Length > 5 && !invalidDeviceSerialNumbers.ContainsKey(serialNumber) && !serialNumber.ToUpper().Contains("INDIVIDUAL LIMIT") && !ConsistsOf(serialNumber.ToUpper(), 'X') && !ConsistsOf(serialNumber, '9'))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true when every character equals the given one. An empty string has no
        /// characters, so it also returns true.
        /// </summary>
        public static bool ConsistsOf(string text, char character)
        {
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] != character)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns -1 when the field is not in PrinterAuditData.Values.
        /// </summary>
        public static int GetFieldIndex(AuditField field)
        {
            return Array.IndexOf<AuditField>(PrinterAuditData.Values, field);
        }

        internal static Type GetFieldType(AuditField field)
        {
            // An index of -1 makes the array access throw IndexOutOfRangeException.
            return PrinterAuditData.FieldTypes[GetFieldIndex(field)];
        }
    }
}

/*
 * Tidies Kyocera audit data. Manufacturer is mapped through a revision table loaded once from an
 * embedded resource. Model is derived from the bulk family and trimmed when it starts with KX ES,
 * and the manufacturer name is removed from it. Audit calls getModel, sets Manufacturer, calls
 * getModel again and then StripManufacturer. Because getModel reads only GenericModel, BulkFamily
 * and Model, its second call works on the Model the first call left.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Zenvivia.Printing;

namespace Zenvivia.Printing.Auditing
{
    sealed class PrinterSpecificKyocera : PrinterSpecific
    {
        private Logger _logger;
        internal PrinterSpecificKyocera(Logger logger)
        {
            _logger = logger;
        }
        #region PrinterSpecific Members

        private static readonly StringDictionary _revisions = new StringDictionary();
        
        /// <summary>
        /// Each resource line is key|value with the key cleaned. A line without '|' maps to itself,
        /// and a line with two or more '|' stores its own first part. StringDictionary keys ignore
        /// case, and a repeated key makes Add throw inside this static constructor.
        /// </summary>
        static PrinterSpecificKyocera()
        {
            Stream myStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(typeof(PrintingUtil),
                    PrintingUtil.EmbeddedDataResourcePrefix + @"Auditing.Kyocera.KyoceraRevisions.dat");

            StreamReader reader = new StreamReader(myStream);
            try
            {
                while (true)
                {
                    string line = reader.ReadLine();
                    if (line == null) break;
                    string[] parted = line.Split(new char[] { '|' });
                    _revisions.Add(PrintingUtil.cleanChars(parted[0]), parted.Length == 2 ? parted[1] : parted[0]);
                }
            }
            finally
            {
                if (reader != null) reader.Close();
            }

        }

        void PrinterSpecific.Audit(PrinterTarget target,
            string group,
            PrinterAuditData data,
            int timeout,
            string manufacturer,
            string[] communities,
            Dictionary<PrinterManager.RuntimeDataType, byte[]> runtimeData)
        {
            getModel(data);

            data[AuditField.Manufacturer] = getManufacturer(data[AuditField.GenericManufacturer] as string);

            // This overrides the Modal setting    
            getModel(data);

            StripManufacturer(manufacturer, data);
        }

        /// <summary>
        /// Null stays null. A name missing from the table comes back cleaned, otherwise the cleaned
        /// revision is returned; a line X|Y makes X return cleanChars of Y.
        /// </summary>
        private static string getManufacturer(string genericManufacturer)
        {
            if (genericManufacturer == null) return null;

            string revision = _revisions[PrintingUtil.cleanChars(genericManufacturer)];
            if (revision == null) return PrintingUtil.cleanChars(genericManufacturer);
            return PrintingUtil.cleanChars(revision);
        }

        static void getModel(PrinterAuditData data)
        {
            string genericModel = data[AuditField.GenericModel] as string;
            string model = data[AuditField.BulkFamily] as string;

            // Returns before the KX ES trim too, so Model is left as it was.
            if (genericModel == null || model == null) return;

            string[] parts = model.Split(new char[] { ' ' });
            if (parts.Length > 0)
            {
                // Model becomes the bulk family's words after the first, but only when that first
                // word matches the generic model.
                if (PrintingUtil.compareASCII(PrintingUtil.cleanChars(genericModel), PrintingUtil.cleanChars(parts[0])))
                {
                    // Now starts the Kyocera specific model stuff	
                    data[AuditField.Model] = PrintingUtil.join(@" ", parts, 1, parts.Length - 1);
                }
            }

            model = data[AuditField.Model] as string;
            
            string modelFix = PrintingUtil.fix_series_description(model);
            // The cut position comes from modelFix and is applied to modelFix. The result starts
            // after the space at that position.
            if (modelFix.IndexOf(@"KX ES ") == 0)
            {
                // Since modelFix starts with KX ES, the first space is at index 2, so KX ES 1234
                // becomes ES 1234; only KX is dropped.
                if (modelFix.IndexOf(" ") > 0)
                {
                    int pos = modelFix.IndexOf(" ");

                    data[AuditField.Model] = modelFix.Substring(pos + 1);
                }
            }
            
        }

        // Some model-names contains the manufacturer name, this method removes this occurrence
        private void StripManufacturer(string manufacturer, PrinterAuditData data)
        {
            if (PrintingUtil.isTextRequired(manufacturer))
            {
                string model = data[AuditField.Model] as string;
                if (model == null) return;

                // The manufacturer must follow whitespace, matched case-insensitively. With
                // manufacturer Abc, X abc 100 matches, but Abc 100 does not, because nothing but a
                // space precedes 100.
                Regex regex = new Regex(@"(?<m1>\w*)\s+(?<r1>(" + Regex.Escape(manufacturer) + @"))(?<m2>.*)",
                    RegexOptions.IgnoreCase);

                Match match = regex.Match(model);

                if (match.Success)
                {
                    string found = match.Groups["r1"].Value;

                    if (!String.IsNullOrEmpty(found))
                    {
                        // Replace removes every occurrence with the matched casing and keeps the
                        // spaces around it, so X abc 100 becomes X  100.
                        model = model.Replace(found, "");
                        data[AuditField.Model] = model;
                    }
                }
            }
        }
        #endregion
    }
}

/*
 * Reads an uploaded CSV of device serial numbers and passwords and builds a preview for column
 * mapping. ExtractContents parses the stream and pads short rows to equal width. GetExamples turns
 * the first rows into per-column samples, and GetMapExample combines those samples with a fixed
 * column map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using OBROVIK.Utility.Common.CSV;
using OBROVIK.Utility.DomainModel.ImportFiles.CSV;
using OBROVIK.Utility.Ioc;
using SyreVo.Utility.DomainModel.Device.Enums;

namespace SyreVo.Worker.Device.Import
{
    public class CommunicationDevicePasswordImport
    {        
        /// <summary>
        /// The logger is resolved from the IoC container on first access through the Lazy wrapper.
        /// </summary>
        private readonly Lazy<ILogger<CommunicationDevicePasswordImport>> lazyLog = IoC.Instance().GetLazy<ILogger<CommunicationDevicePasswordImport>>();
        private ILogger<CommunicationDevicePasswordImport> log => lazyLog.Value;

        /// <summary>
        /// Returns null when the file has no rows. The map is fixed, with column 0 as SerialNumber
        /// and column 1 as Password, whatever the file holds.
        /// </summary>
        public UploadFileResponse<DeviceAdminAuthCsvColumnType> GetMapExample(IFormFile file)
        {
            IList<IList<string>> fileData;
            using (var stream = file.OpenReadStream())
                fileData = ExtractContents(stream);

            if (fileData != null && fileData.Count == 0)
                return null;

            return new UploadFileResponse<DeviceAdminAuthCsvColumnType>
            {
                Examples = GetExamples(fileData),
                Map = new Dictionary<int, DeviceAdminAuthCsvColumnType>
                {
                    {0, DeviceAdminAuthCsvColumnType.SerialNumber },                    
                    {1, DeviceAdminAuthCsvColumnType.Password}
                }
            };
        }

        public IList<IList<string>> ExtractContents(System.IO.Stream file)
        {            
            var fileContents = new CsvReader(file).ReadAllLines();
            if (fileContents != null && fileContents.Count > 0)
            {
                // Padding example: rows of widths 3 and 1 give a maximum of 3. At i=1 and at i=2
                // the short row gets "", so both rows end with 3 cells. Each pass over i grows
                // every short row by one cell until it reaches the maximum.
                var maxColumnCount = fileContents.OrderByDescending(x => x.Count()).First().Count();
                for (int i = 0; i < maxColumnCount; i++)
                {
                    for (int j = 0; j < fileContents.Count; j++)
                    {
                        if (fileContents[j].ElementAtOrDefault(i) == null)
                        {
                            fileContents[j].Add("");
                        }
                    }
                }
            }
            return fileContents;
        }

        private static IEnumerable<List<string>> GetExamples(IList<IList<string>> dataPairs)
        {
            const int maxFileRowsToPreview = 4;
            // At most 4 rows are sampled, counting the first row. Each yielded list is one column:
            // its first-row value followed by values from rows 1 to rowLimit-1. For example, 10
            // rows of 2 columns give two lists of 4 values. This relies on every row being at
            // least as wide as row 0, which the padding in ExtractContents provides.
            var rowLimit = dataPairs.Count <= maxFileRowsToPreview ? dataPairs.Count: maxFileRowsToPreview;
            for (var currentColumn = 0; currentColumn < dataPairs[0].Count; currentColumn++)
            {
                var column = new List<string> { dataPairs[0][currentColumn] };

                if (currentColumn != dataPairs[0].Count)
                {
                    for (var currentRow = 1; currentRow < rowLimit; currentRow++)
                    {
                        column.Add(dataPairs[currentRow][currentColumn]);
                    }
                }
                yield return column;
            }
        }
    }
}

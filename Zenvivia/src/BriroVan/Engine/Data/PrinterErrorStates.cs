/*
 * Values are flags that combine, so a state of 0x12 means PaperJam together with AddPaper.
 */
using System;

namespace BriroVan.Engine.Data
{
    /// <summary>hrPrinterDetectedErrorState bits.</summary>
    [Flags]
    public enum PrinterErrorStates
    {
        /// <summary>
        /// Zero means no error bit is set.
        /// </summary>
        None = 0,
        CallForService = 0x1,
        PaperJam = 0x2,
        CoverOpen = 0x4,
        AddToner = 0x8,
        AddPaper = 0x10,
        LowToner = 0x20,
        LowPaper = 0x40,
        Offline = 0x80
    }
}

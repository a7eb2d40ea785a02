/*
 * Errors are bit flags OR-ed together, so 0x24 reports InvalidEngineParameters plus
 * C3AuthenticationError; only Okay, zero, means success.
 */
using System;

namespace BriroVan.Engine
{
    [Flags]
    public enum DataCollectionErrors
    {
        Okay = 0,
        InvalidCollectionGroup = 0x1,
        HardFailure = 0x2,
        InvalidEngineParameters = 0x4,
        InvalidParameters = 0x8,
        SoftFailure = 0x10,
        C3AuthenticationError = 0x20,
        InvalidIPAddress = 0x40
    }
}

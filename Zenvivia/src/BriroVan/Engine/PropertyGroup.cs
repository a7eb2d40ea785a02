/*
 * Bit flags choosing which property groups an audit requests; they combine with bitwise OR, so
 * Consumables | Counters is 0x14.
 */
using System;

namespace BriroVan.Engine
{
    [Flags]
    public enum PropertyGroup
    {
        Device = 0x1,
        TableSchema = 0x2,
        Consumables = 0x4,
        MediaTrays = 0x8,
        Counters = 0x10,
        Library = 0x20,
        Details = 0x40,
        Ink = 0x80,
        Network = 0x100,
        Status = 0x200,
        Usage = 0x400,
        Web = 0x800,
        AgentInfo = 0x1000
    }
}

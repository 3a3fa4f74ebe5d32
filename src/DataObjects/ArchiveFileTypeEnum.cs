using System;

namespace TwoSided.DataObjects
{
    /// <summary>
    /// The kind of an archive or of one of its files; UNKNOWN until it is typed.
    /// </summary>
    public enum ArchiveFileTypeEnum
    {
        UNKNOWN,
        RAR,
        ZIP,
        PAR2,
        PAR2_SPLIT,
        SPLIT
    }
}

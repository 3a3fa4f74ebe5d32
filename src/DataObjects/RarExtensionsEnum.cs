using System;

namespace TwoSided.DataObjects
{
    /// <summary>
    /// Ranks the volumes of a RAR set by name; a lower value is the better main volume.
    /// </summary>
    public enum RarExtensionsEnum
    {
        A_PartOne,
        B_DotRar,
        C_DotRZeroZero,
        D_DotRZeroOne,
        E_ZeroZeroOne,
        Z_NONE
    }
}

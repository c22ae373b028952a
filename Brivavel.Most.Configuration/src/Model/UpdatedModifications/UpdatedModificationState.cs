/*
 * Bit flags for an updated modification: New and Updated can be combined, and None means neither
 * is set.
 */
using System;

namespace Brivavel.Most.Configuration.Model.UpdatedModifications
{
    [Flags]
    public enum UpdatedModificationState
    {
        None = 0b_0000,
        New = 0b_0001,
        Updated = 0b_0010
    }
}

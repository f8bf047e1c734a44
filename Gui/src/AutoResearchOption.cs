/*
 * A flag set whose members are distinct powers of two, so options combine with bitwise OR.
 */
using System;

namespace Gui
{
    [Flags]
    public enum AutoResearchOption
    {
        Organization = 1,
        CityStateProvince = 2,
        Country = 4,
        Contact = 8,
        Street1 = 16,
        Email = 32,
        Telephone = 64
    }
}

/*
 * Configuration mode with explicit numeric values: NORMAL is 0 and IOT is 1.
 */
using System;

namespace Priravex.Tools
{
    //Enum
    public enum ConfigMode
    {
        NORMAL = 0,
        IOT = 1
    }
}

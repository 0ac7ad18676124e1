/*
 * Power modes; OFF and ON take the values 0 and 1 by declaration order.
 */
namespace Priravex.BusinessLibrary.Mesh
{
    public enum PowerMode
    {
        OFF,
        ON,
        CALENDAR,
        TMP_ON,
        TMP_OFF
    }
}

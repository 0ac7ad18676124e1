/*
 * Holds one static, mutable integer threshold named ColorButtonCalendar.
 */
namespace Priravex.Tools
{
    public class VersionMin
    {
        public static int ColorButtonCalendar = 16;
    }
}

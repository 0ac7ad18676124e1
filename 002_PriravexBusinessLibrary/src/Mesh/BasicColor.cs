/*
 * Named basic colors; the members take default values counting up from RED as 0.
 */
namespace Priravex.BusinessLibrary.Mesh
{
    public enum BasicColor
    {
        RED,
        GREEN,
        BLUE,
        YELLOW,
        LIGHT_BLUE,
        PURPLE,
        WHITE,
        PINK
    }
}

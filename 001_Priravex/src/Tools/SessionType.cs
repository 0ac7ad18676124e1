using System;

namespace Priravex.Tools
{
    /// <summary>
    /// Static session flags shared by every page; they stay set until something resets them.
    /// </summary>
    public class SessionType
    {
        /// <summary>
        /// Variable à true si l'utilisateur est SuperAdmin
        /// </summary>
        public static bool IsSuperAdmin { get; set; } = false;

        /// <summary>
        /// Variable à true si l'utilisateur est Admin ou SuperAdmin
        /// </summary>
        public static bool IsAdmin { get; set; } = false;

        /// <summary>
        /// Permet de stocker le nom du réseau actuel
        /// </summary>
        public static String Network { get; set; } = "";
    }
}

namespace Priravex.Tools
{
    /// <summary>
    /// Static, so the chosen mode is global to the app and must be set before any code reads it.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Permet d'avoir le mode de configuration du projet choisi par l'utilisateur ( modifier en fonction de la plateforme )
        /// </summary>
        public static ConfigMode ConfigMode;
    }
}

namespace Priravex.Localization {
    using System.Reflection;
    
    
    /// <summary>
    ///   Une classe de ressource fortement typée destinée, entre autres, à la consultation des chaînes localisées.
    /// </summary>
    // Cette classe a été générée automatiquement par la classe StronglyTypedResourceBuilder
    // à l'aide d'un outil, tel que ResGen ou Visual Studio.
    // Pour ajouter ou supprimer un membre, modifiez votre fichier .ResX, puis réexécutez ResGen
    // avec l'option /str ou régénérez votre projet VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class LocalizedStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LocalizedStrings() {
        }
        
        /// <summary>
        ///   Retourne l'instance ResourceManager mise en cache utilisée par cette classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Priravex.Localization.LocalizedStrings", typeof(LocalizedStrings).GetTypeInfo().Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Remplace la propriété CurrentUICulture du thread actuel pour toutes
        ///   les recherches de ressources à l'aide de cette classe de ressource fortement typée.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        internal static string action_Cancel {
            get {
                return ResourceManager.GetString("action_Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer la demande.
        /// </summary>
        internal static string action_DeleteRequest {
            get {
                return ResourceManager.GetString("action_DeleteRequest", resourceCulture);
            }
        }
        
        internal static string action_OK {
            get {
                return ResourceManager.GetString("action_OK", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Configuration.
        /// </summary>
        internal static string action_settings {
            get {
                return ResourceManager.GetString("action_settings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associé.
        /// </summary>
        internal static string associationPage_btnAssociated {
            get {
                return ResourceManager.GetString("associationPage_btnAssociated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Automatique.
        /// </summary>
        internal static string associationPage_btnAuto {
            get {
                return ResourceManager.GetString("associationPage_btnAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer automatique.
        /// </summary>
        internal static string associationPage_btnDisassociateAuto {
            get {
                return ResourceManager.GetString("associationPage_btnDisassociateAuto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Libre.
        /// </summary>
        internal static string associationPage_btnFree {
            get {
                return ResourceManager.GetString("associationPage_btnFree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous supprimer toutes les lampes appareillées ?.
        /// </summary>
        internal static string associationPage_msgAllRemove {
            get {
                return ResourceManager.GetString("associationPage_msgAllRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous supprimer la lampe appaireillée ?.
        /// </summary>
        internal static string associationPage_msgRemove {
            get {
                return ResourceManager.GetString("associationPage_msgRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Associer les lampes.
        /// </summary>
        internal static string associationPage_titleAssociation {
            get {
                return ResourceManager.GetString("associationPage_titleAssociation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer.
        /// </summary>
        internal static string calendarPage_btnDelete {
            get {
                return ResourceManager.GetString("calendarPage_btnDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jours Particuliers.
        /// </summary>
        internal static string calendarPage_btnSpecialDays {
            get {
                return ResourceManager.GetString("calendarPage_btnSpecialDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Synchronisation horaire.
        /// </summary>
        internal static string calendarPage_btnSync {
            get {
                return ResourceManager.GetString("calendarPage_btnSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Calendrier Hebdo.
        /// </summary>
        internal static string calendarPage_btnWeekly {
            get {
                return ResourceManager.GetString("calendarPage_btnWeekly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Allumer/Éteindre.
        /// </summary>
        internal static string colorPage_btnOnOff {
            get {
                return ResourceManager.GetString("colorPage_btnOnOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleur personnalisée.
        /// </summary>
        internal static string colorPage_customRGB {
            get {
                return ResourceManager.GetString("colorPage_customRGB", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mode Animation.
        /// </summary>
        internal static string colorPage_titleAnimation {
            get {
                return ResourceManager.GetString("colorPage_titleAnimation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleur Fixe.
        /// </summary>
        internal static string colorPage_titleFixe {
            get {
                return ResourceManager.GetString("colorPage_titleFixe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Groupes.
        /// </summary>
        internal static string groupPage_btnAddGroup {
            get {
                return ResourceManager.GetString("groupPage_btnAddGroup", resourceCulture);
            }
        }
        
        internal static string groupPage_lblAllLeds {
            get {
                return ResourceManager.GetString("groupPage_lblAllLeds", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Je reçois les demandes IoT.
        /// </summary>
        internal static string groupPage_lblListenIoT {
            get {
                return ResourceManager.GetString("groupPage_lblListenIoT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Voulez-vous supprimer ce groupe?.
        /// </summary>
        internal static string groupPage_msgDeleteGroup {
            get {
                return ResourceManager.GetString("groupPage_msgDeleteGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur BlueTooth est survenue, el mode SuperAdmin n&apos;est pas disponible. Assurez vous qu&apos;il soit activé et redémarrez l&apos;application.
        /// </summary>
        internal static string homePage_bleNotGranted {
            get {
                return ResourceManager.GetString("homePage_bleNotGranted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Connexion.
        /// </summary>
        internal static string homePage_btnConnexion {
            get {
                return ResourceManager.GetString("homePage_btnConnexion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Association à un réseau réussie!.
        /// </summary>
        internal static string ledPage_associationDone {
            get {
                return ResourceManager.GetString("ledPage_associationDone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Association au réseau en cours....
        /// </summary>
        internal static string ledPage_associationInProgress {
            get {
                return ResourceManager.GetString("ledPage_associationInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Couleurs désactivées sur ce produit....
        /// </summary>
        internal static string ledPage_colorScreenDenied {
            get {
                return ResourceManager.GetString("ledPage_colorScreenDenied", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Connexion au lampe en cours ....
        /// </summary>
        internal static string ledPage_connectingToBluetooth {
            get {
                return ResourceManager.GetString("ledPage_connectingToBluetooth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Einchheit bei Verbindung zut der Lampe. Versuchen Sie es erneut!.
        /// </summary>
        internal static string ledPage_connectingToBluetoothFailed {
            get {
                return ResourceManager.GetString("ledPage_connectingToBluetoothFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Einchheit bei Verbindung zut der Lampe....
        /// </summary>
        internal static string ledPage_connectingToBluetoothSuccess {
            get {
                return ResourceManager.GetString("ledPage_connectingToBluetoothSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Recherche de lampe(s) active(s)....
        /// </summary>
        internal static string ledPage_devicesSearch {
            get {
                return ResourceManager.GetString("ledPage_devicesSearch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lampes.
        /// </summary>
        internal static string ledPage_lblLights {
            get {
                return ResourceManager.GetString("ledPage_lblLights", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur BlueTooth est survenue, assurez vous qu&apos;il soit activé et redémarrez l&apos;application.
        /// </summary>
        internal static string msg_bluetoothError {
            get {
                return ResourceManager.GetString("msg_bluetoothError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Suppression en cours....
        /// </summary>
        internal static string msg_deleting {
            get {
                return ResourceManager.GetString("msg_deleting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Erreur.
        /// </summary>
        internal static string msg_error {
            get {
                return ResourceManager.GetString("msg_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Chargement en cours....
        /// </summary>
        internal static string msg_loading {
            get {
                return ResourceManager.GetString("msg_loading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sauvegarde en cours....
        /// </summary>
        internal static string msg_saving {
            get {
                return ResourceManager.GetString("msg_saving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Groupes.
        /// </summary>
        internal static string networkPage_btnGroups {
            get {
                return ResourceManager.GetString("networkPage_btnGroups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Renommer.
        /// </summary>
        internal static string networkPage_rename {
            get {
                return ResourceManager.GetString("networkPage_rename", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à État des lampes.
        /// </summary>
        internal static string networkPage_titleLED {
            get {
                return ResourceManager.GetString("networkPage_titleLED", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à État du réseau.
        /// </summary>
        internal static string networkPage_titleNetwork {
            get {
                return ResourceManager.GetString("networkPage_titleNetwork", resourceCulture);
            }
        }
        
        internal static string QrCodePage_BadCode {
            get {
                return ResourceManager.GetString("QrCodePage_BadCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pour accéder à la page d&apos;échappement, vous devez lire le QR Code dont le texte sera stocké dans votre presse papier.
        ///&lt;br /&gt;&lt;b&gt;Texte test en mode demo.&lt;/b&gt;.
        /// </summary>
        internal static string QrCodePage_DemoText {
            get {
                return ResourceManager.GetString("QrCodePage_DemoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Pour accéder à la page d&apos;échappement, vous devez lire le QR Code dont le texte sera stocké dans votre presse papier..
        /// </summary>
        internal static string QrCodePage_FirstLine {
            get {
                return ResourceManager.GetString("QrCodePage_FirstLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Appuyez sur [&lt;b&gt;Valider&lt;/b&gt;] pour lire le contenu de votre presse papier..
        /// </summary>
        internal static string QrCodePage_SecondLine {
            get {
                return ResourceManager.GetString("QrCodePage_SecondLine", resourceCulture);
            }
        }
        
        internal static string securityPage_btnValidate {
            get {
                return ResourceManager.GetString("securityPage_btnValidate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Expiration du code:.
        /// </summary>
        internal static string securityPage_lblDate {
            get {
                return ResourceManager.GetString("securityPage_lblDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Code d&apos;activation.
        /// </summary>
        internal static string securityPage_lblPassword {
            get {
                return ResourceManager.GetString("securityPage_lblPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Votre email:.
        /// </summary>
        internal static string securityPage_lblTitle {
            get {
                return ResourceManager.GetString("securityPage_lblTitle", resourceCulture);
            }
        }
        
        internal static string securityPage_messagePassword {
            get {
                return ResourceManager.GetString("securityPage_messagePassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Annuler.
        /// </summary>
        internal static string specialDaycalendarPage_btnCancel {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_btnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Valider.
        /// </summary>
        internal static string specialDaycalendarPage_btnValidate {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_btnValidate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Vend.
        /// </summary>
        internal static string specialDaycalendarPage_lblFridayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblFridayShort", resourceCulture);
            }
        }
        
        internal static string specialDaycalendarPage_lblH1End {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblH1End", resourceCulture);
            }
        }
        
        internal static string specialDaycalendarPage_lblH1Start {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblH1Start", resourceCulture);
            }
        }
        
        internal static string specialDaycalendarPage_lblH2End {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblH2End", resourceCulture);
            }
        }
        
        internal static string specialDaycalendarPage_lblH2Start {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblH2Start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Lun.
        /// </summary>
        internal static string specialDaycalendarPage_lblMondayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblMondayShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Sam.
        /// </summary>
        internal static string specialDaycalendarPage_lblSaturdayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblSaturdayShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Dim.
        /// </summary>
        internal static string specialDaycalendarPage_lblSundayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblSundayShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jeu.
        /// </summary>
        internal static string specialDaycalendarPage_lblThursdayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblThursdayShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Plage horaire.
        /// </summary>
        internal static string specialDayCalendarPage_lblTimeRange {
            get {
                return ResourceManager.GetString("specialDayCalendarPage_lblTimeRange", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mar.
        /// </summary>
        internal static string specialDaycalendarPage_lblTuesdayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblTuesdayShort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Mer.
        /// </summary>
        internal static string specialDaycalendarPage_lblWednesdayShort {
            get {
                return ResourceManager.GetString("specialDaycalendarPage_lblWednesdayShort", resourceCulture);
            }
        }
        
        internal static string specialDayCalendarPage_msgDeleteAllDays {
            get {
                return ResourceManager.GetString("specialDayCalendarPage_msgDeleteAllDays", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant l&apos;association..
        /// </summary>
        internal static string SuperAdminPage_AssociationFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_AssociationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Bluetooth indisponible..
        /// </summary>
        internal static string SuperAdminPage_BluetoothError {
            get {
                return ResourceManager.GetString("SuperAdminPage_BluetoothError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant la connexion..
        /// </summary>
        internal static string SuperAdminPage_ConnectionFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_ConnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Activité en cours....
        /// </summary>
        internal static string SuperAdminPage_CurrentWork {
            get {
                return ResourceManager.GetString("SuperAdminPage_CurrentWork", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant la déconnexion..
        /// </summary>
        internal static string SuperAdminPage_DisconnectionFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_DisconnectionFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant la recherche..
        /// </summary>
        internal static string SuperAdminPage_DiscoveryFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_DiscoveryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant la dissociation..
        /// </summary>
        internal static string SuperAdminPage_DissociationFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_DissociationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant le renommage..
        /// </summary>
        internal static string SuperAdminPage_RenameFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_RenameFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Une erreur s&apos;est produite pendant la mise à jour de la lampe..
        /// </summary>
        internal static string SuperAdminPage_SingleDeviceFetchFailed {
            get {
                return ResourceManager.GetString("SuperAdminPage_SingleDeviceFetchFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Opération effectuée avec succès..
        /// </summary>
        internal static string SuperAdminPage_Success {
            get {
                return ResourceManager.GetString("SuperAdminPage_Success", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à 1.2.0.
        /// </summary>
        internal static string version {
            get {
                return ResourceManager.GetString("version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Supprimer.
        /// </summary>
        internal static string weeklyCalendarPage_btnDelete {
            get {
                return ResourceManager.GetString("weeklyCalendarPage_btnDelete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Jour.
        /// </summary>
        internal static string weeklyCalendarPage_lblDay {
            get {
                return ResourceManager.GetString("weeklyCalendarPage_lblDay", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Fin.
        /// </summary>
        internal static string weeklyCalendarPage_lblEnd {
            get {
                return ResourceManager.GetString("weeklyCalendarPage_lblEnd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Début.
        /// </summary>
        internal static string weeklyCalendarPage_lblStart {
            get {
                return ResourceManager.GetString("weeklyCalendarPage_lblStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Recherche une chaîne localisée semblable à Plages horaires.
        /// </summary>
        internal static string weeklyCalendarPage_lblTimeRanges {
            get {
                return ResourceManager.GetString("weeklyCalendarPage_lblTimeRanges", resourceCulture);
            }
        }
        
        internal static string weeklyCalendarPage_msgDeleteWeeklySchedule {
            get {
                return ResourceManager.GetString("weeklyCalendarPage_msgDeleteWeeklySchedule", resourceCulture);
            }
        }
    }
}

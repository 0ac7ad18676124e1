using Priravex.BusinessLibrary.Devices;
using Xamarin.Forms;

namespace Priravex.ViewModel
{
    /// <summary>
    /// View model for one weekday slot of the weekly schedule, filled by TimedEffectsService from
    /// the effect assigned to that day.
    /// </summary>
    public class WeeklyViewModel :BaseViewModel
    {
        private bool _showAnimButton;
        /// <summary>
        /// Permet de rendre visible ou non le boutton d'animation de couleur
        /// </summary>
        public bool ShowAnimButton
        {
            get { return _showAnimButton; }
            set
            {
                _showAnimButton = value;
                // Raising the change is what lets the bound button appear or disappear, so every
                // setter here must keep this call.
                this.RaisePropertyChanged();
            }
        }

        private bool _showColorButton;
        /// <summary>
        /// Permet de rendre visible ou non le boutton fond uni
        /// </summary>
        public bool ShowColorButton
        {
            get { return _showColorButton; }
            set { _showColorButton = value; this.RaisePropertyChanged(); }
        }

        private Color _color;
        /// <summary>
        /// Couleur actuelle du journée calendaire précisé
        /// </summary>
        public Color MyColor
        {
            get { return _color; }
            set { _color = value; this.RaisePropertyChanged(); }
        }

        private bool _showButtons;
        /// <summary>
        /// Permet de rendre visible la rangé de bouttons pour le jour calendaire concerné
        /// </summary>
        public bool ShowButtons
        {
            get { return _showButtons; }
            set { _showButtons = value; this.RaisePropertyChanged(); }
        }

        /// <summary>
        /// Effet associé au jour calendaire
        /// </summary>
        public BusinessLibrary.Devices.Effect AssociatedEffect { get; set; }
    }
}

/*
 * Holds a password string as a view-model property for binding, with no other state or setup.
 */
namespace Priravex.ViewModel
{
    using Priravex.Services;
    using System;
    using Xamarin.Forms;


    public class SecurityViewModel : BaseViewModel
    {

        #region - constructors -

        private string _password;
        public event EventHandler onPasswordGet;

        public SecurityViewModel()
        {
        }
        #endregion

        #region - public properties
        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                // Notifies with a null name instead of "Password", after the new value is stored,
                // so listeners that read Password get the new value.
                base.RaisePropertyChanged(null);

            }
        }

        #endregion

    }
}

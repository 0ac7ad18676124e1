/*
 * Builds the shared toolbar items for pages. The logo item is created only once and follows
 * Bluetooth adapter events: on connect it switches icon and enables navigation to the association
 * page, and on disconnect it reverts. SetParent must have given it a page before a tap while
 * connected, since that page's navigation stack receives the push.
 */
using Priravex.BusinessLibrary.Bluetooth;
using Priravex.BusinessLibrary.Bluetooth.Events;
using Priravex.Pages;
using System;
using Xamarin.Forms;

namespace Priravex.Tools
{
    public class ToolBarPriravex
    {
        private static Page _parent;

        private static ToolbarItem connectionItem;

        private static bool _isConnected;

        /// <summary>
        /// Returns a new item on every call; tapping it casts Application.Current to App and calls
        /// GoToSecurity.
        /// </summary>
        public static ToolbarItem LoadItemSecurity()
        {

            return new ToolbarItem("Security",
                "security_low.png",
                () =>
            {
                App app = (App)Application.Current;
                app.GoToSecurity();
            }, ToolbarItemOrder.Primary, 0);

        }

        public static ToolbarItem LoadItemAssociation()
        {
            // Subscribing only here, while connectionItem is still null, keeps the event handlers
            // from being attached more than once.
            if (connectionItem == null)
            {
                DependencyService.Get<IBluetoothAdapter>().DeviceConnected += onConnected;
                DependencyService.Get<IBluetoothAdapter>().DeviceDisconnected += onDisconnected;
                connectionItem = new ToolbarItem("Logo",
                    "logo_barre.png",
                    async () =>
                {
                    // _isConnected starts false, so taps do nothing until a DeviceConnected event
                    // arrives.
                    if (_isConnected)
                        await _parent.Navigation.PushAsync(new AssociationPage());
                }, ToolbarItemOrder.Primary, 0);
            }

            return connectionItem;
        }

        private static void onConnected(object sender, DeviceConnectionEventArgs e)
        {
            // Events that arrive before the item exists are ignored, including the change to
            // _isConnected.
            if (connectionItem != null)
            {
                _isConnected = true;
                connectionItem.Icon = "logo_small.png";
            }
        }

        private static void onDisconnected(object sender, DeviceConnectionEventArgs e)
        {
            if (connectionItem != null)
            {
                _isConnected = false;
                connectionItem.Icon = "logo_barre.png";
            }
        }

        /// <summary>
        /// Permet d'attribuer au parent la Page actuelle afin de pouvoir afficher les informations d'association si besoin
        /// </summary>
        /// <param name="parent"></param>
        public static void SetParent(Page parent)
        {
            _parent = parent;
        }

    }
}

/*
 * Holds a device appearance as a raw byte code plus a short name, both read and replaced through
 * get/set methods; the constructor stores its arguments by calling the same setters.
 */
using Xamarin.Forms;
using Priravex.BusinessLibrary.Mesh;

namespace Priravex.BusinessLibrary.Devices
{
    public class Appearance
    {
        private byte[] _appearanceCode;
        private string _shortName;

        public Appearance(byte[] appearanceCode, string shortName)
        {
            this.SetAppearanceCode(appearanceCode);
            this.SetShortName(shortName);
        }

        public string GetShortName()
        {
            return this._shortName;
        }

        public void SetShortName(string mShortName)
        {
            this._shortName = mShortName;
        }

        public byte[] GetAppearanceCode()
        {
            return this._appearanceCode;
        }

        /// <summary>
        /// The array reference is kept as given, so later edits the caller makes to it show through
        /// GetAppearanceCode.
        /// </summary>
        public void SetAppearanceCode(byte[] mAppearanceCode)
        {
            this._appearanceCode = mAppearanceCode;
        }
    }
}

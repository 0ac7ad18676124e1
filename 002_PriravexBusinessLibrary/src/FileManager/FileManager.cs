/*
 * Forwards file loading and saving to the platform IFileManager implementation, looked up through
 * Xamarin.Forms DependencyService on each call; both methods are virtual and can be overridden.
 */
using Xamarin.Forms;
using System.Xml.Serialization;
using Priravex.BusinessLibrary.Devices;

namespace Priravex.BusinessLibrary.FileManager
{
    public class FileManager : IFileManager
    {
        public virtual string LoadFile(string nameFile)
        {
            return DependencyService.Get<IFileManager>().LoadFile(nameFile);
        }

        public virtual void SaveFile(string nameFile, string data)
        {
            DependencyService.Get<IFileManager>().SaveFile(nameFile, data);
        }
    }
}

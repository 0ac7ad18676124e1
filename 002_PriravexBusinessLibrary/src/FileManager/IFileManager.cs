/*
 * Saves and loads a file's contents as a string, keyed by file name.
 */
namespace Priravex.BusinessLibrary.FileManager
{
    public interface IFileManager
    {
        void SaveFile(string nameFile, string data);
        string LoadFile(string nameFile);

    }
}

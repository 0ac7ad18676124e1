// Stands in for PCLStorage: real files in $PRIRAVEX_STORAGE, else <LocalApplicationData>/Priravex.
using System;
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public enum ExistenceCheckResult { NotFound, FileExists, FolderExists }

    /// <summary>
    /// PCLStorage also has GenerateUniqueName, FailIfExists and OpenIfExists. CreateFileAsync here
    /// ignores the option and always empties the file, which matches ReplaceExisting.
    /// </summary>
    public enum CreationCollisionOption { ReplaceExisting }

    public interface IFolder
    {
        Task<ExistenceCheckResult> CheckExistsAsync(string name);
        Task<IFile> GetFileAsync(string name);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    }

    public interface IFile
    {
        Task<string> ReadAllTextAsync();
        Task WriteAllTextAsync(string contents);
        Task DeleteAsync();
    }

    public class FileSystem
    {
        public static FileSystem Current { get; } = new FileSystem();

        public IFolder LocalStorage => new Folder(Environment.GetEnvironmentVariable("PRIRAVEX_STORAGE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Priravex"));
    }

    class Folder : IFolder
    {
        readonly string path;

        public Folder(string path) { this.path = path; }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var p = Path.Combine(path, name);
            return Task.FromResult(File.Exists(p) ? ExistenceCheckResult.FileExists
                : Directory.Exists(p) ? ExistenceCheckResult.FolderExists : ExistenceCheckResult.NotFound);
        }

        public Task<IFile> GetFileAsync(string name)
        {
            var p = Path.Combine(path, name);
            if (!File.Exists(p))
                throw new FileNotFoundException("File not found", p);
            return Task.FromResult<IFile>(new LocalFile(p));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            Directory.CreateDirectory(path);
            var p = Path.Combine(path, desiredName);
            File.WriteAllText(p, "");
            return Task.FromResult<IFile>(new LocalFile(p));
        }
    }

    class LocalFile : IFile
    {
        readonly string path;

        public LocalFile(string path) { this.path = path; }

        public Task<string> ReadAllTextAsync() => Task.FromResult(File.ReadAllText(path));

        public Task WriteAllTextAsync(string contents)
        {
            File.WriteAllText(path, contents);
            return Task.CompletedTask;
        }

        public Task DeleteAsync()
        {
            File.Delete(path);
            return Task.CompletedTask;
        }
    }
}

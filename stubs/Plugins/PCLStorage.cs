// Stand-in for PCLStorage (not served here): FileSystem.Current.LocalStorage is the app's personal
// folder (Environment.SpecialFolder.Personal, as on Android), a real folder of this machine.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PCLStorage
{
    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DesktopFileSystem();
    }

    public interface IFileSystem
    {
        /// <summary>The app's local folder; created if missing; its Path has no trailing separator.</summary>
        IFolder LocalStorage { get; }

        /// <summary>The file at path, or null when there is none.</summary>
        Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
    }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken));
    }

    public class DesktopFileSystem : IFileSystem
    {
        public IFolder LocalStorage
        {
            get
            {
                // Created at first use; on Linux .NET reports $HOME/Documents (XDG) as this folder.
                return new FileSystemFolder(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create).TrimEnd('/', '\\'));
            }
        }

        public Task<IFile> GetFileFromPathAsync(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                return Task.FromResult<IFile>(File.Exists(path) ? new FileSystemFile(path) : null);
            }
            catch (Exception e)
            {
                return Task.FromException<IFile>(e);
            }
        }
    }

    public class FileSystemFolder : IFolder
    {
        public FileSystemFolder(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; }
        public string Path { get; }
    }

    public class FileSystemFile : IFile
    {
        public FileSystemFile(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; }
        public string Path { get; }

        public Task DeleteAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                cancellationToken.ThrowIfCancellationRequested();
                if (!File.Exists(Path))
                    throw new FileNotFoundException("The file does not exist: " + Path, Path);
                File.Delete(Path);
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }
    }
}

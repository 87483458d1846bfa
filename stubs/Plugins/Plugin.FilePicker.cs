// Stand-in for Plugin.FilePicker (Xamarin.Plugin.FilePicker; not served here): PickFile opens a
// picker that waits until the user picks a file of this machine: the host or a test answers with
// CrossFilePicker.Answer(path), or Answer(null) to cancel (the picker then gives null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Plugins;

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile(string[] allowedTypes = null);
    }

    /// <summary>A picked file: its name (with extension), path and content.</summary>
    public class FileData
    {
        public FileData(string filePath, string fileName)
        {
            FilePath = filePath;
            FileName = fileName;
        }

        public string FileName { get; set; }
        public string FilePath { get; set; }
        public byte[] DataArray => File.ReadAllBytes(FilePath);

        public Stream GetStream() => File.OpenRead(FilePath);
    }
}

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        internal static readonly PendingPick Pick = new PendingPick();

        public static IFilePicker Current { get; } = new FilePickerImplementation();

        /// <summary>True while the app waits for a file to be picked.</summary>
        public static bool IsPicking => Pick.IsOpen;

        /// <summary>Picks the file at path for the open picker (null cancels); false when none is open.</summary>
        public static bool Answer(string path) => Pick.Answer(path);
    }

    public class FilePickerImplementation : IFilePicker
    {
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            string path = await CrossFilePicker.Pick.Open();
            return path == null ? null : new FileData(path, Path.GetFileName(path));
        }
    }
}

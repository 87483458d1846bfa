// Part of the stand-ins for Plugin.Media and Plugin.FilePicker (not served here): an open picker
// waits for the user's answer, which the host (or a test) gives as a path of this machine.
using System.IO;
using System.Threading.Tasks;

namespace Plugins
{
    internal sealed class PendingPick
    {
        readonly object gate = new object();
        TaskCompletionSource<string> open;

        public bool IsOpen
        {
            get { lock (gate) return open != null; }
        }

        /// <summary>Opens the picker (closing, as cancelled, one left open) and waits for the answer.</summary>
        public Task<string> Open()
        {
            TaskCompletionSource<string> previous;
            var next = new TaskCompletionSource<string>();
            lock (gate)
            {
                previous = open;
                open = next;
            }
            previous?.TrySetResult(null);
            return next.Task;
        }

        /// <summary>The user picks the file at path (null: cancels). False when no picker is open.</summary>
        public bool Answer(string path)
        {
            if (path != null && !File.Exists(path))
                throw new FileNotFoundException("No such file to pick: " + path, path);
            TaskCompletionSource<string> answered;
            lock (gate)
            {
                answered = open;
                open = null;
            }
            answered?.TrySetResult(path == null ? null : Path.GetFullPath(path));
            return answered != null;
        }
    }
}

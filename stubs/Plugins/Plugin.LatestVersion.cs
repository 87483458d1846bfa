// Stand-in for Plugin.LatestVersion (Xam.Plugin.LatestVersion; not served here): answers as a
// phone offline from the store: the installed version is the app's, asking the store for the
// latest one fails, and opening the store page is recorded and does nothing more.
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Plugin.LatestVersion.Abstractions
{
    public interface ILatestVersion
    {
        string InstalledVersionNumber { get; }
        Task<string> GetLatestVersionNumber();
        Task OpenAppInStore();
    }

    public class LatestVersionException : Exception
    {
        public LatestVersionException(string message) : base(message)
        {
        }
    }
}

namespace Plugin.LatestVersion
{
    public static class CrossLatestVersion
    {
        public static Abstractions.ILatestVersion Current { get; } = new LatestVersionImplementation();
    }

    public class LatestVersionImplementation : Abstractions.ILatestVersion
    {
        int storeOpenings;

        /// <summary>How many times the app asked to open its store page.</summary>
        public int StoreOpenings => storeOpenings;

        public string InstalledVersionNumber => VersionTracking.CurrentVersion;

        public Task<string> GetLatestVersionNumber() =>
            Task.FromException<string>(new Abstractions.LatestVersionException("Error parsing content from the store: the store cannot be reached."));

        public Task OpenAppInStore()
        {
            Interlocked.Increment(ref storeOpenings);
            return Task.CompletedTask;
        }
    }
}

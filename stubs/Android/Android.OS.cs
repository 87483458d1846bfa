// Stand-in for Android.OS (Bundle, Build, Environment, StatFs) and for the phone's main thread
// (Looper): one queue of work run on one thread, with the phone's clock for delayed work.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        M = 23,
        P = 28,
        Q = 29
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone runs Android 10.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";

        /// <summary>The app's data partition: here the folder the app keeps its files in.</summary>
        public static Java.IO.File DataDirectory => new Java.IO.File(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.Create));

        /// <summary>The phone's shared storage is the user's home folder.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var home = System.Environment.GetEnvironmentVariable("HOME") ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
            var path = Path.Combine(home, type);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public class StatFs : Java.Lang.Object
    {
        readonly DriveInfo drive;

        public StatFs(string path)
        {
            var full = Path.GetFullPath(path);
            DriveInfo best = null;
            foreach (var d in DriveInfo.GetDrives())
            {
                try
                {
                    if (full.StartsWith(d.RootDirectory.FullName) && d.IsReady && (best == null || d.RootDirectory.FullName.Length > best.RootDirectory.FullName.Length))
                        best = d;
                }
                catch (Exception)
                {
                }
            }
            drive = best;
        }

        public long BlockSizeLong => 4096;

        public long AvailableBlocksLong => drive == null ? 0 : drive.AvailableFreeSpace / 4096;
    }

    /// <summary>
    /// The phone's main thread. Work posted to it runs there, one item at a time; work posted with a
    /// delay waits for the phone's clock, which moves on only while the phone is left to run
    /// (<see cref="Run(TimeSpan)"/>), as the host's "wait" does.
    /// </summary>
    public sealed class Looper
    {
        static Looper main;
        readonly object gate = new object();
        readonly Queue<Action> queue = new Queue<Action>();
        readonly List<(TimeSpan due, long seq, Action work)> delayed = new List<(TimeSpan, long, Action)>();
        long seq;
        int busyBaseline;

        Looper(Thread thread)
        {
            Thread = thread;
        }

        public static Looper MainLooper => main;

        public Thread Thread { get; }

        /// <summary>The phone's clock for delayed work and timers.</summary>
        public TimeSpan Clock { get; private set; }

        /// <summary>Exceptions thrown by work on the main thread (the app would have crashed there).</summary>
        public List<Exception> Errors { get; } = new List<Exception>();

        /// <summary>Called with each exception thrown by work on the main thread.</summary>
        public event Action<Exception> UncaughtException;

        /// <summary>Makes the calling thread the main thread, as Android does when a process starts
        /// (a second call from another thread starts a new main thread there).</summary>
        public static Looper PrepareMainLooper()
        {
            if (main == null || main.Thread != Thread.CurrentThread)
                main = new Looper(Thread.CurrentThread);
            // Worker threads busy already (a test runner's own) are not the app's background work.
            main.busyBaseline = BusyWorkers();
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(main));
            return main;
        }

        public bool IsCurrentThread => Thread.CurrentThread == Thread;

        public void Post(Action work)
        {
            lock (gate)
            {
                queue.Enqueue(work);
                Monitor.PulseAll(gate);
            }
        }

        public void PostDelayed(Action work, TimeSpan delay)
        {
            lock (gate)
            {
                delayed.Add((Clock + (delay < TimeSpan.Zero ? TimeSpan.Zero : delay), seq++, work));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the work that is due now; true if any ran.</summary>
        public bool RunPending()
        {
            bool any = false;
            while (true)
            {
                Action work = null;
                lock (gate)
                {
                    if (queue.Count > 0)
                        work = queue.Dequeue();
                    else
                    {
                        int best = -1;
                        for (int i = 0; i < delayed.Count; i++)
                        {
                            if (delayed[i].due <= Clock && (best < 0 || delayed[i].due < delayed[best].due || (delayed[i].due == delayed[best].due && delayed[i].seq < delayed[best].seq)))
                                best = i;
                        }
                        if (best >= 0)
                        {
                            work = delayed[best].work;
                            delayed.RemoveAt(best);
                        }
                    }
                }
                if (work == null)
                    return any;
                any = true;
                Execute(work);
            }
        }

        void Execute(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e)
            {
                Errors.Add(e);
                if (UncaughtException != null)
                    UncaughtException(e);
                else
                    Console.Error.WriteLine("main thread: " + e);
            }
        }

        static int BusyWorkers()
        {
            ThreadPool.GetMaxThreads(out int maxWorkers, out _);
            ThreadPool.GetAvailableThreads(out int freeWorkers, out _);
            return maxWorkers - freeWorkers;
        }

        /// <summary>
        /// Runs the main thread until it is idle: nothing due on it and no background work running
        /// for a short while (or until max has passed). The phone's clock does not move.
        /// </summary>
        public void RunUntilIdle(TimeSpan max, TimeSpan settle)
        {
            var total = System.Diagnostics.Stopwatch.StartNew();
            var quiet = System.Diagnostics.Stopwatch.StartNew();
            while (total.Elapsed < max)
            {
                if (RunPending() || BusyWorkers() > busyBaseline || ThreadPool.PendingWorkItemCount > 0)
                    quiet.Restart();
                else if (quiet.Elapsed >= settle)
                    return;
                lock (gate)
                {
                    if (queue.Count == 0)
                        Monitor.Wait(gate, 2);
                }
            }
        }

        public void RunUntilIdle() => RunUntilIdle(TimeSpan.FromSeconds(20), TimeSpan.FromMilliseconds(60));

        /// <summary>Lets the phone run for duration: the clock moves on with real time, timers and
        /// delayed work fire, background work goes on.</summary>
        public void Run(TimeSpan duration)
        {
            var start = Clock;
            var watch = System.Diagnostics.Stopwatch.StartNew();
            while (true)
            {
                var elapsed = watch.Elapsed;
                if (elapsed > duration)
                    elapsed = duration;
                lock (gate)
                    Clock = start + elapsed;
                RunPending();
                if (elapsed >= duration)
                    break;
                lock (gate)
                {
                    if (queue.Count == 0)
                        Monitor.Wait(gate, 5);
                }
            }
        }
    }

    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;

        public LooperSynchronizationContext(Looper looper)
        {
            this.looper = looper;
        }

        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Exception error = null;
                looper.Post(() =>
                {
                    try
                    {
                        d(state);
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.Wait();
                if (error != null)
                    throw error;
            }
        }

        public override SynchronizationContext CreateCopy() => this;
    }
}

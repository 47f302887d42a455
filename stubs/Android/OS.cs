// Stand-in for Android.OS: the main Looper is one UI thread with a SynchronizationContext; Handler posts to it;
// Bundle keeps values; Build reports a fixed device; Binder/IBinder hand services to their clients.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    /// <summary>A message loop on its own thread. Only the main looper exists: the app's UI thread.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        sealed class Work
        {
            public long Due;
            public long Seq;
            public Action Action;
            public object Token;
        }

        /// <summary>
        /// The main looper's thread is created on the first use of MainLooper and is a background
        /// thread, not the thread the process started on as in Android.
        /// </summary>
        static readonly Lazy<Looper> main = new Lazy<Looper>(() => new Looper(), LazyThreadSafetyMode.ExecutionAndPublication);
        readonly object gate = new object();
        readonly List<Work> queue = new List<Work>();
        readonly Thread thread;
        readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        long seq;
        bool running;

        Looper()
        {
            SynchronizationContext = new LooperSynchronizationContext(this);
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public static Looper MainLooper => main.Value;

        /// <summary>
        /// This returns null on every thread but the main one, because no other looper can be
        /// prepared here.
        /// </summary>
        public static Looper MyLooper() => main.IsValueCreated && main.Value.IsCurrentThread ? main.Value : null;

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        internal SynchronizationContext SynchronizationContext { get; }

        internal void Post(Action action, long delayMillis = 0, object token = null)
        {
            lock (gate)
            {
                var work = new Work { Due = clock.ElapsedMilliseconds + Math.Max(0, delayMillis), Seq = seq++, Action = action, Token = token ?? action };
                int i = queue.FindIndex(w => w.Due > work.Due);
                queue.Insert(i < 0 ? queue.Count : i, work);
                Monitor.PulseAll(gate);
            }
        }

        internal void Remove(object token)
        {
            lock (gate)
            {
                queue.RemoveAll(w => Equals(w.Token, token));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>Runs the action on this thread and returns when it has run (at once when already on it).</summary>
        internal void Send(Action action)
        {
            if (IsCurrentThread)
            {
                action();
                return;
            }
            System.Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { action(); }
                    catch (System.Exception e) { error = e; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null)
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>Waits until no work is due or running; false when the timeout ran out first.</summary>
        internal bool WaitIdle(TimeSpan timeout)
        {
            var end = clock.ElapsedMilliseconds + (long)timeout.TotalMilliseconds;
            lock (gate)
            {
                while (true)
                {
                    long now = clock.ElapsedMilliseconds;
                    bool due = queue.Count > 0 && queue[0].Due <= now;
                    if (!running && !due)
                        return true;
                    if (now >= end)
                        return false;
                    Monitor.Wait(gate, (int)Math.Min(50, end - now));
                }
            }
        }

        void Loop()
        {
            System.Threading.SynchronizationContext.SetSynchronizationContext(SynchronizationContext);
            while (true)
            {
                Work work;
                lock (gate)
                {
                    while (true)
                    {
                        long now = clock.ElapsedMilliseconds;
                        if (queue.Count > 0 && queue[0].Due <= now)
                            break;
                        Monitor.Wait(gate, queue.Count > 0 ? (int)Math.Min(int.MaxValue, queue[0].Due - now) : System.Threading.Timeout.Infinite);
                    }
                    work = queue[0];
                    queue.RemoveAt(0);
                    running = true;
                }
                try
                {
                    work.Action();
                }
                catch (System.Exception e)
                {
                    // An exception thrown by posted work goes to AndroidPlatform.ReportUncaught
                    // and the loop moves on to the next item, where in Android it escapes the
                    // loop.
                    Android.App.AndroidPlatform.ReportUncaught(e);
                }
                finally
                {
                    lock (gate)
                    {
                        running = false;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;
            public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => looper.Send(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        /// <summary>
        /// On a thread without a looper this falls back to the main looper, where Android's
        /// Handler() throws.
        /// </summary>
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { Looper = looper; }
        public Looper Looper { get; }
        /// <summary>
        /// The Post and PostDelayed overloads always return true, whereas Android returns false
        /// when the looper is quitting.
        /// </summary>
        public bool Post(Action action) { Looper.Post(action); return true; }
        public bool Post(Java.Lang.IRunnable runnable) { Looper.Post(runnable.Run, 0, runnable); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.Post(action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable runnable, long delayMillis) { Looper.Post(runnable.Run, delayMillis, runnable); return true; }
        public void RemoveCallbacks(Action action) => Looper.Remove(action);
        public void RemoveCallbacks(Java.Lang.IRunnable runnable) => Looper.Remove(runnable);
    }

    /// <summary>Key/value state handed between components.</summary>
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { PutAll(other); }
        public int Size() => values.Count;
        public bool IsEmpty => values.Count == 0;
        /// <summary>
        /// This returns a copy, so keys added or removed after the call do not show in it, unlike
        /// Android's live key set.
        /// </summary>
        public ICollection<string> KeySet() => values.Keys.ToList();
        public bool ContainsKey(string key) => values.ContainsKey(key);
        public void Remove(string key) => values.Remove(key);
        public void Clear() => values.Clear();
        public void PutAll(Bundle other) { if (other != null) foreach (var kv in other.values) values[kv.Key] = kv.Value; }
        public Java.Lang.Object Get(string key) => values.TryGetValue(key, out var v) ? Java.Lang.Object.Wrap(v) : null;
        internal object GetValue(string key) => values.TryGetValue(key, out var v) ? v : null;
        internal void PutValue(string key, object value) => values[key] = value;
        T Read<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        public void PutString(string key, string value) => values[key] = value;
        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public void PutInt(string key, int value) => values[key] = value;
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public void PutLong(string key, long value) => values[key] = value;
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public void PutBoolean(string key, bool value) => values[key] = value;
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public void PutDouble(string key, double value) => values[key] = value;
        public double GetDouble(string key) => Read(key, 0d);
        public void PutByteArray(string key, byte[] value) => values[key] = value;
        public byte[] GetByteArray(string key) => Read<byte[]>(key, null);
        public void PutStringArray(string key, string[] value) => values[key] = value;
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
        public void PutBundle(string key, Bundle value) => values[key] = value;
        public Bundle GetBundle(string key) => Read<Bundle>(key, null);
    }

    public interface IBinder
    {
    }

    public class Binder : Java.Lang.Object, IBinder
    {
        public Binder() { }
        public Binder(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
    }

    public enum BuildVersionCodes
    {
        Kitkat = 19,
        Lollipop = 21,
        LollipopMr1 = 22,
        M = 23,
        N = 24,
        NMr1 = 25,
        O = 26,
        OMr1 = 27,
        P = 28,
    }

    /// <summary>The stand-in device: Android 8.1.</summary>
    public static class Build
    {
        public static string Manufacturer => "Android";
        public static string Model => "Stand-in";
        public static string Serial => "0123456789";

        public static class VERSION
        {
            /// <summary>
            /// The version is fixed at 27, so every version check in the app takes the 8.1 path.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.OMr1;
            public static string Release => "8.1.0";
        }
    }

    public sealed class ParcelUuid : Java.Lang.Object
    {
        public ParcelUuid(Java.Util.UUID uuid) { Uuid = uuid; }
        public Java.Util.UUID Uuid { get; }
        public static ParcelUuid FromString(string uuid) => new ParcelUuid(Java.Util.UUID.FromString(uuid));
        public override string ToString() => Uuid.ToString();
        public override bool Equals(object obj) => obj is ParcelUuid p && p.Uuid.Equals(Uuid);
        public override int GetHashCode() => Uuid.GetHashCode();
    }

    public static class Process
    {
        /// <summary>
        /// MyPid is the host process's id. KillProcess below ignores the pid it is given and ends
        /// the app, where Android signals the named process.
        /// </summary>
        public static int MyPid() => Environment.ProcessId;

        /// <summary>Ends the app as <see cref="Java.Lang.JavaSystem.Exit"/> does.</summary>
        public static void KillProcess(int pid) => Android.App.AndroidPlatform.ExitApp();
    }
}

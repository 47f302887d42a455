// Stand-in for Akavache's blob caches (namespace Akavache): keyed, expiring stores of serialised objects.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;

namespace Akavache
{
    public interface IBlobCache : IDisposable
    {
        IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null);

        /// <summary>
        /// Fails with KeyNotFoundException for a key that is missing or expired.
        /// </summary>
        IObservable<byte[]> Get(string key);

        IObservable<DateTimeOffset?> GetCreatedAt(string key);

        IObservable<Unit> Invalidate(string key);

        IObservable<Unit> InvalidateAll();
    }

    public static class BlobCache
    {
        /// <summary>
        /// The device's cache. Here it lives as long as the process.
        /// </summary>
        public static IBlobCache LocalMachine { get; set; } = new InMemoryBlobCache();

        public static IBlobCache InMemory { get; set; } = new InMemoryBlobCache();
    }

    public class InMemoryBlobCache : IBlobCache
    {
        private class Entry
        {
            public byte[] Data;
            public DateTimeOffset CreatedAt;
            public DateTimeOffset? ExpiresAt;
        }

        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>();

        public IObservable<Unit> Insert(string key, byte[] data, DateTimeOffset? absoluteExpiration = null)
        {
            // The insert is deferred, so nothing is stored until the result is subscribed to or
            // awaited. Akavache's in-memory cache stores the entry at once.
            return Observable.Defer(() =>
            {
                lock (_entries)
                {
                    _entries[key] = new Entry { Data = data, CreatedAt = DateTimeOffset.Now, ExpiresAt = absoluteExpiration };
                }

                return Observable.Return(Unit.Default);
            });
        }

        public IObservable<byte[]> Get(string key)
        {
            return Observable.Defer(() =>
            {
                var entry = Find(key);
                return entry == null
                    ? Observable.Throw<byte[]>(new KeyNotFoundException("The given key '" + key + "' was not present in the cache."))
                    : Observable.Return(entry.Data);
            });
        }

        public IObservable<DateTimeOffset?> GetCreatedAt(string key)
        {
            return Observable.Defer(() => Observable.Return(Find(key)?.CreatedAt));
        }

        private Entry Find(string key)
        {
            lock (_entries)
            {
                Entry entry;
                if (!_entries.TryGetValue(key, out entry))
                {
                    return null;
                }

                if (entry.ExpiresAt.HasValue && entry.ExpiresAt.Value <= DateTimeOffset.Now)
                {
                    _entries.Remove(key);
                    return null;
                }

                return entry;
            }
        }

        public IObservable<Unit> Invalidate(string key)
        {
            return Observable.Defer(() =>
            {
                lock (_entries)
                {
                    _entries.Remove(key);
                }

                return Observable.Return(Unit.Default);
            });
        }

        public IObservable<Unit> InvalidateAll()
        {
            return Observable.Defer(() =>
            {
                lock (_entries)
                {
                    _entries.Clear();
                }

                return Observable.Return(Unit.Default);
            });
        }

        /// <summary>
        /// Dispose is empty here, so the cache stays usable after disposal. Akavache's caches fail
        /// later calls with ObjectDisposedException.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

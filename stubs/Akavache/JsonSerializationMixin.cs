// Stand-in for Akavache's object methods on a blob cache (Akavache.JsonSerializationMixin): objects stored as JSON.
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Akavache
{
    /// <summary>
    /// Objects are stored as their JSON, so a read gives a new copy. Every observable does its
    /// work when subscribed (or awaited).
    /// </summary>
    public static class JsonSerializationMixin
    {
        public static IObservable<Unit> InsertObject<T>(this IBlobCache blobCache, string key, T value, DateTimeOffset? absoluteExpiration = null)
        {
            return Observable.Defer(() => blobCache.Insert(key, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)), absoluteExpiration));
        }

        /// <summary>
        /// Fails with KeyNotFoundException for a key that is missing or expired.
        /// </summary>
        public static IObservable<T> GetObject<T>(this IBlobCache blobCache, string key)
        {
            return blobCache.Get(key).Select(data => JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(data)));
        }

        /// <summary>
        /// The cached object, or else the fetched one, which is then kept until the expiry.
        /// </summary>
        public static IObservable<T> GetOrFetchObject<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc, DateTimeOffset? absoluteExpiration = null)
        {
            return blobCache.GetObject<T>(key).Catch<T, KeyNotFoundException>(e =>
                Observable.FromAsync(fetchFunc).SelectMany(value => blobCache.InsertObject(key, value, absoluteExpiration).Select(unit => value)));
        }

        /// <summary>
        /// Gives the cached object first when there is one, then fetches (when there is none, or
        /// when the predicate, given the cached object's creation time, says so), keeps the
        /// fetched object and gives it.
        /// </summary>
        public static IObservable<T> GetAndFetchLatest<T>(this IBlobCache blobCache, string key, Func<Task<T>> fetchFunc,
            Func<DateTimeOffset, bool> fetchPredicate = null, DateTimeOffset? absoluteExpiration = null)
        {
            return Observable.Create<T>(async observer =>
            {
                var cached = false;
                try
                {
                    observer.OnNext(await blobCache.GetObject<T>(key));
                    cached = true;
                }
                catch (KeyNotFoundException)
                {
                }

                var createdAt = await blobCache.GetCreatedAt(key);
                if (!cached || fetchPredicate == null || fetchPredicate(createdAt ?? DateTimeOffset.MinValue))
                {
                    var value = await fetchFunc();
                    await blobCache.InsertObject(key, value, absoluteExpiration);
                    observer.OnNext(value);
                }

                observer.OnCompleted();
            });
        }
    }
}

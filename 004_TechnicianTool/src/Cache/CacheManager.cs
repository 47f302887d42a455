/*
 * Wraps Akavache's persistent LocalMachine cache and its InMemory cache behind ICacheManager.
 * Reads from LocalMachine turn any failure into the type's default value. Memory reads turn only a
 * missing key into a default and let other errors propagate. InsertObject writes to the in-memory
 * store only, so GetObject and IsExpiredInLocalStore, which read LocalMachine, do not see values
 * stored through it. Invalidate clears a key from both stores.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;

using Akavache;

namespace TechnicianTool.Cache
{
    public class CacheManager : ICacheManager
    {
        public CacheManager()
        {

        }

        /// <summary>
        /// On a miss, fetchFunc runs and its result is stored until expiryDate. Any exception, from
        /// the cache or from fetchFunc, yields default(TResult), so callers get null or zero and
        /// cannot tell a failure from a stored default.
        /// </summary>
        public async Task<TResult> GetOrFetchObject<TResult>(string key, Func<Task<TResult>> fetchFunc,
            DateTimeOffset expiryDate)
        {            
            try
            {
                return await BlobCache.LocalMachine.GetOrFetchObject<TResult>(key, fetchFunc, expiryDate);
            }
            catch (Exception)
            {
                return default(TResult);
            }
        }

        public async Task<TResult> GetObject<TResult>(string key)
        {            
            try
            {
                return await BlobCache.LocalMachine.GetObject<TResult>(key);
            }
            catch (Exception)
            {
                return default(TResult);
            }
        }

       

        /// <summary>
        /// Same lookup as GetOrFetchObject, but against the in-memory store, and exceptions from
        /// the cache or fetchFunc reach the caller.
        /// </summary>
        public async Task<TResult> GetOrFetchObjectFromMemory<TResult>(string key, Func<Task<TResult>> fetchFunc,
            DateTimeOffset expiryDate)
        {            
            try
            {
                return await BlobCache.InMemory.GetOrFetchObject<TResult>(key, fetchFunc, expiryDate);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public IObservable<TResult> GetAndFetchLatest<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset expiryDate)
        {
            try
            {
                // The null fetch predicate means the fetch is not gated by a predicate. Only
                // errors raised while building the observable reach the catch; errors during
                // subscription arrive through OnError.
                return BlobCache.LocalMachine.GetAndFetchLatest<TResult>(key, fetchFunc, null, expiryDate);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// A missing or expired key gives default(TResult); other failures are rethrown.
        /// </summary>
        public async Task<TResult> GetObjectFromMemory<TResult>(string key)
        {            
            try
            {
                return await BlobCache.InMemory.GetObject<TResult>(key);
            }
            catch (KeyNotFoundException)
            {
                return default(TResult);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Despite the general name, this writes to InMemory only.
        /// </summary>
        public   async Task InsertObject<TResult>(string key, TResult value, DateTimeOffset expiryDate)
        {            
            try
            {
                await BlobCache.InMemory.InsertObject
                    (key, value, expiryDate);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// A KeyNotFoundException, which Akavache raises when no live entry exists, is reported as
        /// expired; any other error propagates.
        /// </summary>
        public async Task<bool> IsExpiredInLocalStore<TResult>(string key)
        {
            try
            {
                await BlobCache.LocalMachine.GetObject<TResult>(key);
                return false;
            }
            catch (KeyNotFoundException)
            {
                return true;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Memory is cleared first; if that throws, the LocalMachine entry is left in place.
        /// </summary>
        public async Task Invalidate(string key)
        {
            try
            {
                await BlobCache.InMemory.Invalidate(key);
                await BlobCache.LocalMachine.Invalidate(key);
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}

/*
 * Declares keyed cache operations, each generic in the stored type: plain reads from the local
 * store or from memory, reads that take a fetch function and an expiry date, an observable
 * GetAndFetchLatest variant, inserts with an expiry date, an expiry check and invalidation by key.
 */
using System;
using Akavache;
using Newtonsoft.Json;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ProductionAnalytics = Microsoft.AppCenter.Crashes.Crashes;

using TechnicianTool.Core.Services;

using Microsoft.AppCenter.Crashes;

namespace TechnicianTool.Cache
{
    public interface ICacheManager
    {
        Task<TResult> GetOrFetchObject<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset expiryDate);

        Task<TResult> GetObject<TResult>(string key);

        Task<TResult> GetOrFetchObjectFromMemory<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset expiryDate);

        IObservable<TResult> GetAndFetchLatest<TResult>(string key, Func<Task<TResult>> fetchFunc, DateTimeOffset expiryDate);

        Task<TResult> GetObjectFromMemory<TResult>(string key);

        Task InsertObject<TResult>(string key, TResult value, DateTimeOffset expiryDate);

        Task<bool> IsExpiredInLocalStore<TResult>(string key);

        Task Invalidate(string key);
    }
}

/*
 * Repeatedly fires a callback on the thread pool until cancelled, counting loop passes in Count;
 * disposing cancels the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TechnicianTool.Core
{
    public sealed class StopWatch : CancellationTokenSource, IDisposable
    {
        public int Count { get; set; }
        public StopWatch(TimerCallback callback, object state)
        {
            Task.Delay(0, Token)
                .ContinueWith(async (t, s) =>
                {
                    var tuple = (Tuple<TimerCallback, object>)s;
                    while (!IsCancellationRequested)
                    {
                        // The callback task is started but not awaited, so a slow callback can
                        // overlap with later ones.
                        Task.Run(() => tuple.Item1(tuple.Item2));

                        // Task.Delay(1) waits at least one millisecond and often longer, so Count
                        // counts loop passes rather than exact elapsed milliseconds.
                        await Task.Delay(1);
                        Count += 1;
                    }
                }, Tuple.Create(callback, state),
                    CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted,
                    TaskScheduler.Default);
        }

        public void Dispose()
        {
            Cancel();
        }
    }
}

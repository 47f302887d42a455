/*
 * Cancellable periodic timer: after a due time it runs the callback, waits the period, and repeats
 * until cancelled or disposed. Both settings of waitForCallbackBeforeNextPeriod finish the
 * callback before the period wait starts; the flag only picks whether it runs on the loop's thread
 * or a thread-pool thread. Because the period is measured after each callback, a 100 ms callback
 * with a 1000 ms period starts roughly every 1100 ms.
 */
using MvvmCross.Platform;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TechnicianTool.Core
{
    internal sealed class Timer : CancellationTokenSource
    {
        internal Timer(Action<object> callback, 
                       object state,
                       int millisecondsDueTime, 
                       int millisecondsPeriod,
                       bool waitForCallbackBeforeNextPeriod = true)
        {
            try
            {
                // If the token is cancelled during the due-time delay, NotOnCanceled skips the
                // continuation and the callback never runs; a due time of -1 waits until
                // cancellation.
                Task.Delay(millisecondsDueTime, Token)
                    .ContinueWith(async (t, s) =>
                    {
                        var tuple = (Tuple<Action<object>, object>)s;
                        while (!IsCancellationRequested)
                        {
                            try
                            {
                                if (waitForCallbackBeforeNextPeriod)
                                    tuple.Item1(tuple.Item2);
                                else
                                    await Task.Run(() => tuple.Item1(tuple.Item2));
                            }
                            catch (Exception ex)
                            {
                                // Callback exceptions are reported and the loop keeps running.
                                ErrorHandler.HandleError("Time failed to fire!", ex, this.GetType().Name);
                            }


                            try
                            {
                                // Cancellation during the wait is swallowed; the loop
                                // condition then ends the timer. The period is waited after a
                                // failing callback too.
                                await Task.Delay(millisecondsPeriod, Token).ConfigureAwait(false);
                            }
                            catch (TaskCanceledException)
                            {
                            }
                        }
                    }, Tuple.Create(callback, state),
                        CancellationToken.None,
                        TaskContinuationOptions.ExecuteSynchronously | TaskContinuationOptions.NotOnCanceled | TaskContinuationOptions.NotOnFaulted,
                        TaskScheduler.Default);
            }
            catch (Exception ex)
            {
                // Setup errors, such as a due time below -1 that Task.Delay rejects, are reported
                // instead of thrown, leaving an instance that never fires.
                ErrorHandler.HandleError("Failed to start timer!", ex, this.GetType().Name);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Only explicit disposal cancels the token; the loop then stops at its next check.
            if (disposing) Cancel();
            base.Dispose(disposing);
        }
    }
}

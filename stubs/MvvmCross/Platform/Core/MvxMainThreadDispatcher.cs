// Stand-in for MvvmCross 5's main-thread dispatcher (MvvmCross.Platform.Core): runs actions on the UI thread.
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Platform.Core
{
    public interface IMvxMainThreadDispatcher
    {
        bool IsOnMainThread { get; }

        /// <summary>
        /// Runs the action at once on the main thread, or posts it there from any other thread.
        /// </summary>
        bool RequestMainThreadAction(Action action, bool maskExceptions = true);

        /// <summary>
        /// As RequestMainThreadAction; the task ends when the action has run.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>
    /// Posts to the given SynchronizationContext (the UI thread's); with none, runs every action
    /// inline on the calling thread. A platform registers its own as IMvxMainThreadDispatcher.
    /// </summary>
    public class MvxMainThreadDispatcher : IMvxMainThreadDispatcher
    {
        private static readonly MvxMainThreadDispatcher Inline = new MvxMainThreadDispatcher(null);

        private readonly SynchronizationContext _context;

        public MvxMainThreadDispatcher(SynchronizationContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The registered dispatcher, or one that runs inline when none is registered.
        /// </summary>
        public static IMvxMainThreadDispatcher Instance
        {
            get
            {
                IMvxMainThreadDispatcher dispatcher;
                return Mvx.TryResolve(out dispatcher) ? dispatcher : Inline;
            }
        }

        public virtual bool IsOnMainThread => _context == null || SynchronizationContext.Current == _context;

        public bool RequestMainThreadAction(Action action, bool maskExceptions = true)
        {
            ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);
            return true;
        }

        public Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                return Run(action, maskExceptions);
            }

            var done = new TaskCompletionSource<bool>();
            Post(async () =>
            {
                try
                {
                    await Run(action, maskExceptions);
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }

        protected virtual void Post(Action action)
        {
            _context.Post(state => action(), null);
        }

        private static Task Run(Func<Task> action, bool maskExceptions)
        {
            if (!maskExceptions)
            {
                return action();
            }

            try
            {
                return action().ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        Trace.WriteLine("MvxMainThreadDispatcher: masked exception " + t.Exception.GetBaseException());
                    }
                }, TaskContinuationOptions.ExecuteSynchronously);
            }
            catch (Exception e)
            {
                Trace.WriteLine("MvxMainThreadDispatcher: masked exception " + e);
                return Task.CompletedTask;
            }
        }
    }

    /// <summary>
    /// Base for objects that hand work to the main thread.
    /// </summary>
    public abstract class MvxMainThreadDispatchingObject
    {
        protected IMvxMainThreadDispatcher Dispatcher => MvxMainThreadDispatcher.Instance;

        protected void InvokeOnMainThread(Action action, bool maskExceptions = true)
        {
            Dispatcher.RequestMainThreadAction(action, maskExceptions);
        }

        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            return Dispatcher.ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);
        }
    }
}

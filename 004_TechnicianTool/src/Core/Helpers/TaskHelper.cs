/*
 * Waits at most timeout milliseconds for a task, then throws TimeoutException if it is unfinished.
 * The task itself is not cancelled.
 */
using System;
using System.Threading.Tasks;

namespace TechnicianTool.Core.Helpers
{
    public static class TaskHelper
    {
        public static async Task WaitForTaskWithTimeout(Task task, int timeout )
        {
            await Task.WhenAny(task, Task.Delay(timeout));

            if (!task.IsCompleted)
            {
                throw new TimeoutException();
            }
        }
    }
}

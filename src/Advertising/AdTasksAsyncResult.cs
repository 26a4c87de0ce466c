/*
 * Carries the ad tasks from a service fetch together with an error. IsCompleted is true exactly
 * when the error is null, whatever the task list holds.
 */
using SeldaLor.Service;
using System;
using System.Collections.Generic;

namespace SeldaLor.Advertising
{
    internal class AdTasksAsyncResult : IAsyncResult
    {
        internal AdTasksAsyncResult(IList<AdTask> adTasks, AsyncError2 error)
        {
            AdTasks = adTasks;
            Error = error;
        }

        internal IList<AdTask> AdTasks { get; private set; }

        public AsyncError2 Error { get; private set; }

        public bool IsCompleted
        {
            get
            {
                return Error == null;
            }
        }
    }
}

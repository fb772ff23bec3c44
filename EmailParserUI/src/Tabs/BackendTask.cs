/*
 * Waits for a task that the backend runs on its own (a listing, an email read): the task's result
 * is polled until its status says it has ended; an errored task throws its message.
 */
using EmailParserUI.ApiClient.Model;
using System;
using System.Threading;

namespace EmailParserUI.Tabs
{
    public static class BackendTask
    {
        public static T WaitFor<T>(int task_id, Func<int, T> get_result, Func<T, TaskStatus> status, Func<T, string> error_message)
        {
            T result;
            do
            {
                Thread.Sleep(200);
                result = get_result(task_id);
            } while (status(result) == TaskStatus.Queued || status(result) == TaskStatus.Enqueued || status(result) == TaskStatus.Running);

            if (status(result) == TaskStatus.Errored) throw new Exception(error_message(result));
            return result;
        }
    }
}

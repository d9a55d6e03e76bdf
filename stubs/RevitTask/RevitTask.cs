// Stand-in of the RevitTask package, which is not served here. A modeless window may not touch the
// model itself: Run queues the action, raises an ExternalEvent, and Revit calls the handler in its
// API context with the UIApplication; the returned task ends when the action has run (or threw).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Autodesk.Revit.UI;

namespace RevitTask
{
    public class RevitTask
    {
        private readonly Handler _handler = new Handler();
        private readonly ExternalEvent _externalEvent;

        /// <summary>Created in the API context (in a command), as Revit requires for ExternalEvent.</summary>
        public RevitTask()
        {
            _externalEvent = ExternalEvent.Create(_handler);
        }

        public Task Run(Action<UIApplication> action)
        {
            var completion = new TaskCompletionSource<object>();
            lock (_handler.Queue)
                _handler.Queue.Enqueue(app =>
                {
                    try
                    {
                        action(app);
                        completion.SetResult(null);
                    }
                    catch (Exception e)
                    {
                        completion.SetException(e);
                    }
                });
            _externalEvent.Raise();
            return completion.Task;
        }

        private class Handler : IExternalEventHandler
        {
            public readonly Queue<Action<UIApplication>> Queue = new Queue<Action<UIApplication>>();

            public void Execute(UIApplication app)
            {
                while (true)
                {
                    Action<UIApplication> next;
                    lock (Queue)
                    {
                        if (Queue.Count == 0) return;
                        next = Queue.Dequeue();
                    }
                    next(app);
                }
            }
        }
    }
}

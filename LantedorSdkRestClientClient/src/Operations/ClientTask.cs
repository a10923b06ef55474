// ReSharper disable once CheckNamespace
namespace Lantedor.Sdk.Rest.Client.Client.Operations
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Lantedor.Sdk.Rest.Client.Client.Args;
    using Lantedor.Sdk.Rest.Client.Client.Interfaces;
    using Lantedor.Sdk.Rest.Client.Client.Model;
    using Lantedor.Sdk.Rest.Client.Helpers;

    /// <summary>
    /// Manually handled tasks and queries
    /// </summary>
    public static class ClientTask
    {
        /// <summary>
        /// Wait for the Invalidate event.
        /// </summary>
        /// <param name="client">The client reference.</param>
        /// <param name="entityMonitored">The entity's GUID to be monitored.</param>
        /// <param name="timeout">The amount of time to wait for the specific event.</param>
        /// <param name="setFilter">Indicates whether to set the event notification filter.</param>
        /// <returns>Returns a task object that can be used to retrieve the result from this method.</returns>
        public static Task<bool> WaitForInvalidateAsync(SecurityCenterClient client, Guid entityMonitored, int timeout, bool setFilter = true)
        {
            // Forwards with no task to run first and no condition, so the wait ends on the first
            // invalidation of the entity or on the timeout.
            return WaitForInvalidateAsync(client, entityMonitored, timeout, null, null, setFilter);
        }

        /// <summary>
        /// Wait for the Invalidate event.
        /// </summary>
        /// <param name="client">The client reference.</param>
        /// <param name="entityMonitored">The entity's GUID to be monitored.</param>
        /// <param name="timeout">The amount of time to wait for the specific event.</param>
        /// <param name="executeBeforeWait">The task to be executed before waiting for event.</param>
        /// <param name="setFilter">Indicates whether to set the event notification filter.</param>
        /// <returns>Returns a task object that can be used to retrieve the result from this method.</returns>
        public static Task<bool> WaitForInvalidateAsync(SecurityCenterClient client, Guid entityMonitored, int timeout, Task executeBeforeWait, bool setFilter = true)
        {
            return WaitForInvalidateAsync(client, entityMonitored, timeout, executeBeforeWait, null, setFilter);
        }

        /// <summary>
        /// Wait for the Invalidate event.
        /// </summary>
        /// <param name="client">The client reference.</param>
        /// <param name="entityMonitored">The entity's GUID to be monitored.</param>
        /// <param name="timeout">The amount of time to wait for the specific event in milliseconds.</param>
        /// <param name="conditionTest">The condition in which the wait should stop (return true).</param>
        /// <param name="setFilter">Indicates whether to set the event notification filter.</param>
        /// <returns>Returns a task object that can be used to retrieve the result from this method.</returns>
        public static Task<bool> WaitForInvalidateAsync(SecurityCenterClient client, Guid entityMonitored, int timeout, Func<Task<bool>> conditionTest, bool setFilter = true)
        {
            return WaitForInvalidateAsync(client, entityMonitored, timeout, null, conditionTest, setFilter);
        }

        /// <summary>
        /// Wait for entity entityMonitored event
        /// </summary>
        /// <param name="client">The client reference</param>
        /// <param name="entityMonitored">the entity to be monitored</param>
        /// <param name="timeout">the amount of time to wait for the specific event in milliseconds</param>
        /// <param name="executeBeforeWait">The optional task to be executed before waiting for event</param>
        /// <param name="conditionTest">The condition in which the wait should stop (return true)</param>
        /// <param name="setFilter">Indicates whether to set the event notification filter</param>
        public static async Task<bool> WaitForInvalidateAsync(SecurityCenterClient client, Guid entityMonitored, int timeout, Task executeBeforeWait, Func<Task<bool>> conditionTest, bool setFilter = true)
        {
            // Declared outside the try so the finally can detach it. It stays null if adding the
            // filter throws first.
            EventHandler<EntityInvalidatedArgs> entityInvalidatedHandler = null;
            try
            {
                // The filter is added so notifications for this entity reach the client. It is not
                // removed when the wait ends.
                if (setFilter)
                {
                    var filter = new EventFilter();
                    filter.Entities.Add(entityMonitored);
                    await client.AddToSignalRFilterAsync(filter).ConfigureAwait(false);
                }

                // The handler is attached before executeBeforeWait starts, so an invalidation
                // caused by that task is not missed.
                var resetEvent = new AsyncManualResetEvent();
                entityInvalidatedHandler = (source, args) =>
                    {
                        if (args.Id == entityMonitored)
                        {
                            resetEvent.Set();
                        }
                    };
                client.EntityInvalidated += entityInvalidatedHandler;
                using (var token = new CancellationTokenSource())
                {
                    // Timeout.Infinite (-1) skips CancelAfter, so only the event ends the wait.
                    // Any other negative value makes CancelAfter throw.
                    if (timeout != Timeout.Infinite)
                    {
                        token.CancelAfter(timeout);
                    }

                    // executeBeforeWait must be a task that has not been started, because
                    // Task.Start throws on one already running or finished.
                    executeBeforeWait?.Start();
                    if (executeBeforeWait != null)
                    {
                        await executeBeforeWait.ConfigureAwait(false);
                    }

                    // The condition is tested before each wait, so a state that is already true
                    // returns without needing an event.
                    while (!token.IsCancellationRequested)
                    {
                        if (conditionTest != null)
                        {
                            var conditionResult = await conditionTest().ConfigureAwait(false);
                            if (conditionResult)
                            {
                                return conditionResult;
                            }
                        }

                        await resetEvent.WaitAsync(token.Token).ConfigureAwait(false);
                        // With no condition, any invalidation of this entity ends the wait. The
                        // result is false if the timeout has fired.
                        if (conditionTest == null)
                        {
                            return !token.IsCancellationRequested;
                        }
                    }

                    // Reached when the timeout expired while the condition was still false.
                    return false;
                }
            }
            finally
            {
                // Detached on every exit, including exceptions, so the client does not keep
                // calling into a finished wait.
                if (entityInvalidatedHandler != null)
                {
                    client.EntityInvalidated -= entityInvalidatedHandler;
                }
            }
        }

        /// <summary>
        /// Wait for entity running status change event
        /// </summary>
        /// <param name="client">The client reference</param>
        /// <param name="entityMonitored">the entity to be monitored</param>
        /// <param name="runningStatus">The running status to be waited for.</param>
        /// <param name="timeout">the amount of time to wait for the specific event in milliseconds</param>
        public static async Task<bool> WaitForRunningStatusAsync(SecurityCenterClient client, Guid entityMonitored, string runningStatus, int timeout)
        {
            // The monitor reads only RunningState and is disposed when the wait ends, whatever the
            // outcome.
            using (var cache = client.BuildEntityMonitor(1000, 10000, new FieldList("RunningState")))
            {
                var tcs = new TaskCompletionSource<bool>();
                // The change handler is registered before the current state is read, so a change
                // between the read and the wait still completes the task.
                await cache.DetectChangeAsync(entityMonitored, NotificationAction.Modified, null, (newEntity, oldEntity) =>
                {
                    if (newEntity.RunningState == runningStatus)
                    {
                        tcs.SetResult(true);
                    }

                    return Task.CompletedTask;
                });

                // If the entity is already in the target status, no change will come, so this
                // returns at once.
                var entity = await cache.GetEntityAsync<Entity>(entityMonitored, true);
                if (entity.RunningState == runningStatus)
                {
                    return true;
                }

                try
                {
                    // Any exception from the timed wait, including its timeout, is swallowed and
                    // turned into false below.
                    return await tcs.Task.WithTimeout<bool>(timeout);
                }
                catch (Exception)
                {
                }

                return false;
            }
        }

        /// <summary>
        /// Waits for event.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="entityMonitored">The entity monitored.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="timeout">Amount of time to wait in milliseconds.</param>
        public static Task<EventReceivedArgs> WaitForEventAsync(SecurityCenterClient client, Guid entityMonitored, string eventType, int timeout)
        {
            // -1 is passed as the custom event id, and it only reaches the filter when eventType
            // is CustomEvent.
            return WaitForEventAsync(client, entityMonitored, eventType, -1, timeout, null, true);
        }

        /// <summary>
        /// Waits for event.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="entityMonitored">The entity monitored.</param>
        /// <param name="eventType">Type of the event.</param>
        /// <param name="customEventId">The custom event identifier.</param>
        /// <param name="timeout">Amount of time to wait in milliseconds.</param>
        /// <param name="executeBeforeWait">The task to be executed before waiting for event.</param>
        /// <param name="setFilter">Indicates whether to set the event notification filter.</param>
        public static async Task<EventReceivedArgs> WaitForEventAsync(SecurityCenterClient client, Guid entityMonitored, string eventType, int customEventId, int timeout, Task executeBeforeWait, bool setFilter = true)
        {
            EventHandler<EventReceivedArgs> eventHandler = null;
            EventReceivedArgs result = null;
            try
            {
                if (setFilter)
                {
                    var filter = new EventFilter();
                    filter.Entities.Add(entityMonitored);
                    filter.EventTypes.Add(eventType);
                    // Custom event ids apply only to CustomEvent, and other types are filtered by
                    // type alone.
                    if (eventType == "CustomEvent")
                    {
                        filter.CustomEventTypeIds.Add(customEventId);
                    }

                    await client.AddToSignalRFilterAsync(filter).ConfigureAwait(false);
                }

                var resetEvent = new AsyncManualResetEvent();
                eventHandler = (source, e) =>
                    {
                        // Matching uses the source entity and type only, not customEventId. If
                        // several events match before the wait ends, the last one is returned.
                        if (e.Event.SourceEntity == entityMonitored &&
                            e.Event.EventType == eventType)
                        {
                            result = e;
                            resetEvent.Set();
                        }
                    };

                client.EventReceived += eventHandler;
                using (var token = new CancellationTokenSource())
                {
                    if (timeout != Timeout.Infinite)
                    {
                        token.CancelAfter(timeout);
                    }

                    if (executeBeforeWait != null)
                    {
                        executeBeforeWait.Start();
                        await executeBeforeWait.ConfigureAwait(false);
                    }

                    await resetEvent.WaitAsync(token.Token).ConfigureAwait(false);
                }

                // Stays null unless a matching event arrived.
                return result;
            }
            finally
            {
                if (eventHandler != null)
                {
                    client.EventReceived -= eventHandler;
                }
            }
        }

        /// <summary>
        /// Waits for log on LogonStateChangedEvent.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="logonStateTarget">The logon state target.</param>
        /// <param name="timeout">Amount of time to wait in milliseconds.</param>
        public static Task<bool> WaitForLogonStateChangeEventAsync(SecurityCenterClient client, LogonState logonStateTarget, int timeout)
        {
            return WaitForLogonStateChangeEventAsync(client, logonStateTarget, timeout, null);
        }

        /// <summary>
        /// Waits for log on LogonStateChangedEvent.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <param name="logonStateTarget">The logon state target.</param>
        /// <param name="timeout">Amount of time to wait in milliseconds.</param>
        /// <param name="executeBeforeWait">The task to be executed before waiting for event.</param>
        public static async Task<bool> WaitForLogonStateChangeEventAsync(SecurityCenterClient client, LogonState logonStateTarget, int timeout, Task executeBeforeWait)
        {
            EventHandler<LogonStateChangedArgs> logonStateChangeHandler = null;
            try
            {
                bool received = false;
                var resetEvent = new AsyncManualResetEvent();
                // Only the target state sets the flag, and other transitions are ignored.
                logonStateChangeHandler = (source, e) =>
                    {
                        if (e.State == logonStateTarget)
                        {
                            received = true;
                            resetEvent.Set();
                        }
                    };

                // Attached before executeBeforeWait runs, so a change caused by that task is
                // caught. The current-state check below covers a change that came earlier.
                client.LogonStateChanged += logonStateChangeHandler;
                using (var token = new CancellationTokenSource())
                {
                    if (timeout != Timeout.Infinite)
                    {
                        token.CancelAfter(timeout);
                    }

                    // executeBeforeWait must not have been started yet, since Start is called on
                    // it here.
                    if (executeBeforeWait != null)
                    {
                        executeBeforeWait.Start();
                        await executeBeforeWait.ConfigureAwait(false);
                    }

                    // In case event was set before we registered the event
                    if (client.CurrentLogonState == logonStateTarget)
                    {
                        received = true;
                        resetEvent.Set();
                    }

                    await resetEvent.WaitAsync(token.Token).ConfigureAwait(false);
                }

                // Stays false unless the target state was seen through the event or through the
                // current-state check.
                return received;
            }
            finally
            {
                if (logonStateChangeHandler != null)
                {
                    client.LogonStateChanged -= logonStateChangeHandler;
                }
            }
        }
    }
}

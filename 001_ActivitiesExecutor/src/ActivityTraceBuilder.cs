/*
 * Keeps the most recent trace lines in a queue guarded by a lock on the queue itself. When a new
 * line pushes the count past the limit, the oldest lines are dropped and a flag is set so readers
 * see a marker before the kept lines. Clear empties the queue and resets the flag for a new run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ActivitiesExecutor;
using ActivitiesInterface;

internal class ActivityTraceBuilder
{
    /// <summary>
    /// Upper bound on kept lines; the clipped marker is added on read and does not count toward it.
    /// </summary>
    private const int MAX_TRACE_LENGTH = 100;

    private readonly Queue<string> _activityTrace;
    private bool _clipped; // if messages were dropped due to lack of space

    public ActivityTraceBuilder()
    {
        _activityTrace = new Queue<string>();
        _clipped = false;
    }

    /// <summary>
    /// Returns a new list built under the lock, so callers get a snapshot they can change freely.
    /// </summary>
    public List<string> TraceEntries
    {
        get
        {
            var expanded = new List<string>();
            lock (_activityTrace)
            {
                if (_clipped)
                {
                    expanded.Add(Strings.DefaultMessage03);
                }
                expanded.AddRange(_activityTrace);
            }
            return expanded;
        }
    }

    public enum ActivityResult
    {
        Unknown,
        Success,
        Failure,
        Cancel,
        Retry,
        Skip,
        Terminated
    }

    public void Clear()
    {
        lock (_activityTrace)
        {
            _activityTrace.Clear();
            _clipped = false;
        }
    }

    /// <summary>
    /// Only Success, Failure and Terminated have their own names; Cancel, Retry, Skip and Unknown
    /// all share the default text.
    /// </summary>
    public void RecordResult(IActivity activity, ActivityResult result, string activityId)
    {
        string resultName;
        switch (result)
        {
            case ActivityResult.Success:
                resultName = Strings.DefaultMessage05;
                break;
            case ActivityResult.Failure:
                resultName = Strings.DefaultMessage04;
                break;
            case ActivityResult.Terminated:
                resultName = Strings.DefaultMessage06;
                break;
            default:
                resultName = Strings.DefaultMessage07;
                break;
        }

        Enqueue(string.Format(Strings.DefaultMessage01, Now(), activityId, resultName));
    }

    public void RecordStart(IActivity activity, string activityId)
    {
        Enqueue(string.Format(Strings.DefaultMessage02, Now(), activityId));
    }

    /// <summary>
    /// For example, adding the 101st line makes the count 101, so one line is dequeued and _clipped
    /// becomes true.
    /// </summary>
    private void Enqueue(string message)
    {
        lock (_activityTrace)
        {
            _activityTrace.Enqueue(message);
            while (_activityTrace.Count > MAX_TRACE_LENGTH)
            {
                _clipped = true;
                _activityTrace.Dequeue();
            }
        }
    }

    /// <summary>
    /// Local time, formatted with the invariant culture so the trace text does not depend on the
    /// thread's culture.
    /// </summary>
    private string Now()
    {
        return DateTime.Now.ToString(CultureInfo.InvariantCulture);
    }
}

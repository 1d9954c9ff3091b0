/*
 * Helpers that run delegates on a control's UI thread when called from another thread, and that
 * start named worker threads carrying the caller's culture.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace Utility
{
    public static class Threading
    {
        public static void ExecuteAction(Action action, Control control)
        {
            if (control.InvokeRequired)
                control.Invoke(action);
            else
                action();
        }

        public static object ExecuteActionWithReturn(Func<object> action, Control control)
        {
            // Invoke waits for the UI thread and hands back the delegate's result.
            return control.InvokeRequired ? control.Invoke(action) : action();
        }

        public static void ExecuteActionAsync(Action action, Control control)
        {
            // BeginInvoke returns without waiting, but on the UI thread the action runs at once.
            if (control.InvokeRequired)
                control.BeginInvoke(action);
            else
                action();
        }

        public static void ThreadedExecution(Action a, string threadName)
        {
            new Thread(a.Invoke)
            {
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
                Name = threadName
            }.Start();
        }
    }
}

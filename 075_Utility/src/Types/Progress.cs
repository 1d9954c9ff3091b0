/*
 * Passes each reported value first to the optional Action given at construction and then to
 * ProgressChanged subscribers. Both run synchronously on the thread that calls Report. The
 * parameterless constructor leaves the action null, so with it only the event delivers values.
 */
using System;

namespace Utility.Types
{
   public class Progress<T> : IProgress<T>
   {
      private readonly Action<T> _progressHandler;

      public Progress() { }

      public Progress(Action<T> handler)
      {
         // A null handler is rejected here; event-only use goes through the parameterless
         // constructor.
         if (handler == null)
            throw new ArgumentException();

         _progressHandler = handler;
      }

      public event EventHandler<ProgressEventArgs<T>> ProgressChanged;

      public void Report(T progress)
      {
         ReportCore(progress);
      }

      private void ReportCore(T progress)
      {
         if (_progressHandler != null)
            _progressHandler(progress);

         EventHandler<ProgressEventArgs<T>> handler = ProgressChanged;

         if (handler != null)
            handler(this, new ProgressEventArgs<T>(progress));
      }
   }

   public class ProgressEventArgs<T> : System.EventArgs
   {
      public ProgressEventArgs(T progress)
      {
         Progress = progress;
      }

      public T Progress { get; private set; }
   }

}

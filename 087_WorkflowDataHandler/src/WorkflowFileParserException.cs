/*
 * Wraps a failure to read the workflow file, keeping a localized message and its original cause.
 */
using System;

namespace WorkflowDataHandler
{
    public class WorkflowFileParserException : Exception
    {
        public WorkflowFileParserException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

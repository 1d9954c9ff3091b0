/*
 * Packages the outcome of a feature run for event subscribers: ResultEventArgs holds a feature's
 * name, success status, message, optional title and communication action, and
 * MasterFeatureHandlerResultEventArgs bundles a list of them into one payload.
 */
using System;
using System.Collections.Generic;

namespace FeatureGenerics
{
    public class ResultEventArgs : EventArgs
    {
        public ResultEventArgs(string featureName, Success success, string message, CommunicationAction action)
        {
            FeatureName = featureName;
            Success = success;
            Message = message;
            CommunicationAction = action;
        }

        /// <summary>
        /// Chains to the four-argument constructor first, then adds Title; the other constructors
        /// leave Title null.
        /// </summary>
        public ResultEventArgs(string featureName, Success success, string message, CommunicationAction action, string title):this(featureName, success, message, action)
        {
            Title = title;
        }

        public ResultEventArgs()
        {
        }

        public string FeatureName { get; set; }
        public Success Success { get; set; }
        public string Message { get; set; }
        public string Title { get; set; }

        public CommunicationAction CommunicationAction { get; set; }
    }

    public class MasterFeatureHandlerResultEventArgs : EventArgs
    {
        /// <summary>
        /// Keeps the caller's list reference rather than a copy; the parameterless constructor
        /// leaves it null.
        /// </summary>
        public MasterFeatureHandlerResultEventArgs( List<ResultEventArgs> resultEventArgs)
        {
            ResultEventArgs = resultEventArgs;
        }

        public MasterFeatureHandlerResultEventArgs()
        {
        }

        public List<ResultEventArgs> ResultEventArgs { get; set; }
    }
}

/*
 * Reduces a set of parameters to one status, with Nok taking precedence over Undefined and
 * Undefined over Ok, plus a newline-joined message; an empty set gives Ok and an empty message.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureGenerics.ViewModel
{
    public static class ViewModelUtility
    {
        public static ParameterStatus GetCombinedStatus(this List<Parameter> parameters, out string statusMessage)
        {
            var result = ParameterStatus.Ok;
            var messages = new List<string>();
            if (parameters.Any(p => p.Status == ParameterStatus.Nok))
            {
                result = ParameterStatus.Nok;
            }
            else if (parameters.Any(p => p.Status == ParameterStatus.Undefined))

            {
                result = ParameterStatus.Undefined;
            }

            // Messages are gathered only when the result is not Ok, from every parameter that is
            // not Ok or has a message. Example: Ok with "hint" plus Undefined with "" gives
            // Undefined and "hint" followed by a newline, since the empty message is still joined
            // in.
            if (result != ParameterStatus.Ok)
            {
                foreach (var parameter in parameters.Where(p => p.Status != ParameterStatus.Ok || String.IsNullOrEmpty(p.StatusMessage) == false))
                {
                    messages.Add(parameter.StatusMessage);
                }
            }

            statusMessage = String.Join(System.Environment.NewLine, messages.ToArray());
            return result;
        }

        /// <summary>
        /// The same, for callers that pass the message field by reference.
        /// </summary>
        public static ParameterStatus GetCombinedStatus(IEnumerable<Parameter> parameters, ref string statusMessage)
        {
            // The incoming value of statusMessage is ignored and overwritten.
            return GetCombinedStatus(parameters.ToList(), out statusMessage);
        }
    }
}

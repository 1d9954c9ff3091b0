/*
 * Event data carrying the boolean result of privileges initialization.
 */
using System;

namespace PrivilegesWrapper
{
  internal class PrivilegesInitEventArgs : EventArgs
  {
    internal PrivilegesInitEventArgs(bool result)
    {
      InitResult = result;
    }

    internal bool InitResult { get; }
  }
}

#region Using Directives
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
#endregion

[assembly:AssemblyTitle("FeatureDloDls")]
[assembly:AssemblyDescription("")]
[assembly:AssemblyConfiguration("")]
[assembly:ComVisible(false)]
[assembly:CLSCompliantAttribute(true)]
[assembly:AssemblyVersion("1.0.140.41")]

using System.Reflection;
using System.Runtime.CompilerServices;
using Utility.AssemblyInfoAttributes;

// Read through Utility.AssemblyInfo: the product names the data folder, the title heads the
// window, the version goes into the crash log and the simple version into traceability records.
[assembly: AssemblyTitle("MultiOne Express")]
[assembly: AssemblyProduct("MultiOne Express")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: SimpleVersionMajor(1)]
[assembly: SimpleVersionMinor(0)]
[assembly: SimpleVersionMicro(0)]
[assembly: SimpleVersionUpdate(0)]

[assembly: InternalsVisibleTo("Tests")]

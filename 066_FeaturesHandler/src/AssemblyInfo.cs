using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("Traceability")]
[assembly: InternalsVisibleTo("MultiOneExpress")]

using System.Runtime.CompilerServices;

// The designer classes are internal; the test project reaches them.
[assembly: InternalsVisibleTo("Tests")]

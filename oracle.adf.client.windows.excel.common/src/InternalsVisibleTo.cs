using System.Runtime.CompilerServices;

// The definition's XML converter and some library classes are internal; the test project reaches them.
[assembly: InternalsVisibleTo("Tests")]

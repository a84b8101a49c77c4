using System.Runtime.CompilerServices;

// The tests reach the internal classes (the XML converter, the expression validator).
[assembly: InternalsVisibleTo("Tests")]

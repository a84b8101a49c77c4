using System.Runtime.CompilerServices;

// The tests (tests/Publish) drive the tool's internal classes.
[assembly: InternalsVisibleTo("Tests")]

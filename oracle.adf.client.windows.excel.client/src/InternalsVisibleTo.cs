using System.Runtime.CompilerServices;

// The add-in's workbook manager and ribbon are internal; the tests and the host example (which prints
// the ribbon state) reach them.
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("AddInHost")]

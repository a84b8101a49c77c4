using System.Runtime.CompilerServices;

// The tests (tests/HealthCheck) drive the tool's internal classes.
[assembly: InternalsVisibleTo("Tests")]

using System.Runtime.CompilerServices;

// The designer classes are internal; the test project and the publish tool (PublishHelper) reach them.
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("PublishTool")]

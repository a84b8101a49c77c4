using System.Runtime.CompilerServices;

// The designer classes are internal; the test project, the publish tool (PublishHelper), the add-in
// (WorkbookDesigner) and the page definitions example reach them.
[assembly: InternalsVisibleTo("Tests")]
[assembly: InternalsVisibleTo("PublishTool")]
[assembly: InternalsVisibleTo("AddIn")]
[assembly: InternalsVisibleTo("PageDefinitions")]

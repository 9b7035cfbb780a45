using System.Runtime.CompilerServices;

// The tests drive the upgrade tasks, which are internal to this library.
[assembly: InternalsVisibleTo("Tests")]

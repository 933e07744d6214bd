using System.Runtime.CompilerServices;

// The tests run the commands' and views' rules, which are internal.
[assembly: InternalsVisibleTo("Days.Tests")]

using System.Runtime.CompilerServices;

// The grid parsers of the live results are internal; the tests drive them directly.
[assembly: InternalsVisibleTo("NortaTia.Tests")]

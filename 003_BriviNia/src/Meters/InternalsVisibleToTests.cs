using System.Runtime.CompilerServices;

// The meters, their parsers and the communication classes are internal; the tests drive them directly.
[assembly: InternalsVisibleTo("NortaTia.Tests")]

using System.Reflection;

// The program-info dialog of the settings page shows the file version of the program.
[assembly: AssemblyTitle("NortaTia")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

using System.Reflection;

[assembly: AssemblyTitle("MKey")]
[assembly: AssemblyProduct("Security")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MsfBlend.Tests")]

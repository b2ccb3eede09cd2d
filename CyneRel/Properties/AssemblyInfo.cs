using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// Information about this assembly is defined by the following attributes.
// Change them to the values specific to your project.

[assembly: AssemblyTitle("BL_GPS_GpsTracker")]
[assembly: AssemblyDescription("Определяет такие данные как : Speedcameras, Азимут, Расплестояние прямой, Высоту над уровнем моря, Количество видимых и учавствующих в замерах спутников, Долгота, Ширина.")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Pelvatro Group")]
[assembly: AssemblyProduct("BL_GPS_GpsTracker")]
[assembly: AssemblyCopyright("© Петров П.П. 2007-2008")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

// This sets the default COM visibility of types in the assembly to invisible.
// If you need to expose a type to COM, use [ComVisible(true)] on that type.
[assembly: ComVisible(false)]

// The assembly version has following format :
//
// Major.Minor.Build.Revision

[assembly: AssemblyVersion("1.0.0.0")]

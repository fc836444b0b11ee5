using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

// AssemblyProduct is the name DLReaderApplication.GetProductName() returns: it names the
// registry key HKCU\SOFTWARE\<product>, the log files and the library folders, so it must not be
// empty. It is the same name as Properties.Resources.nombreApp.
[assembly: AssemblyTitle("DLReader")]
[assembly: AssemblyDescription("Lector de libros electrónicos para el préstamo de bibliotecas")]
[assembly: AssemblyConfiguration("")]
[assembly: AssemblyCompany("Galvovio")]
[assembly: AssemblyProduct("DLReader")]
[assembly: AssemblyCopyright("Copyright © Galvovio")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]

[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("DLReader.Tests")]

// No ThemeInfo attribute: the program has no themes/generic.xaml, and under Mono (tests) an
// assembly attribute from PresentationFramework makes ResourceManager and GetCustomAttributes
// throw FileNotFoundException, which would break Properties.Resources and GetProductName().

// App.xaml.cs compares the first five characters of this version ("1.0.0", dots removed) with
// the minimum version the server returns, so keep each of the first three parts to one digit.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]

using System;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("TelteRex Core")]
[assembly: AssemblyDescription("")]
[assembly: AssemblyConfiguration("Development")]
[assembly: AssemblyCompany("TelteRex")]
[assembly: AssemblyProduct("TelteRex App")]
[assembly: AssemblyCopyright("Copyright ©  2010 TelteRex")]
[assembly: AssemblyTrademark("")]
[assembly: AssemblyCulture("")]
[assembly: ComVisible(false)]
[assembly: NeutralResourcesLanguageAttribute("en", UltimateResourceFallbackLocation.Satellite)]

[assembly: CLSCompliant(true)]

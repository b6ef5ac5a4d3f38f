// Copies Debian's xsp4.exe (mono-xsp4 4.2) with its references to the five Mono.Security.Protocol.Tls
// types, which Mono 6's Mono.Security.dll no longer has, pointed at Mono.Security.Tls.Compat.dll
// (MonoSecurityTlsCompat.cs). Nothing else in xsp4.exe changes.
// Usage: mono patch-xsp4.exe /usr/lib/mono/4.5/xsp4.exe OUT/xsp4.exe
using System;
using System.Linq;
using Mono.Cecil;

static class PatchXsp4
{
	static int Main (string[] args)
	{
		var module = ModuleDefinition.ReadModule (args [0]);
		var compat = new AssemblyNameReference ("Mono.Security.Tls.Compat", new Version (1, 0, 0, 0));
		module.AssemblyReferences.Add (compat);
		int n = 0;
		foreach (var type in module.GetTypeReferences ().Where (t => t.Namespace == "Mono.Security.Protocol.Tls")) {
			type.Scope = compat;
			n++;
		}
		module.Write (args [1]);
		Console.WriteLine ("patch-xsp4: {0} type references moved to Mono.Security.Tls.Compat", n);
		return n > 0 ? 0 : 1;
	}
}

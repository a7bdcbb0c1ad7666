// Starts the stand-in backend (stubs/Backend) once for the test process, before any test runs, and
// routes every HTTP request of the process through it as its proxy, so each scene's redsystem
// fetch and each Reyun record is answered locally and at once.
using System;
using System.Runtime.CompilerServices;

static class BackendSetup
{
	public static readonly Backend.Server Server = new Backend.Server ();

	[ModuleInitializer]
	internal static void Start ()
	{
		Server.Start ();
		Environment.SetEnvironmentVariable ("http_proxy", "http://127.0.0.1:" + Server.Port);
		Environment.SetEnvironmentVariable ("no_proxy", null);
		Environment.SetEnvironmentVariable ("NO_PROXY", null);
	}
}

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using AppDeployAndLaunch;
using Util;
using Xunit;

// AppDeployAndLaunch and ElmeNix, through their own classes and as processes. The shell stand-in
// (build.sh: LD_PRELOAD libshell.so, SHELL_OPENER) records what was handed to the shell.
public class LauncherTests : IDisposable
{
	/// <summary>
	/// One id for the whole class. The cab names carry it so they cannot match other files in the
	/// Personal folder.
	/// </summary>
	private static readonly string m_Id = Guid.NewGuid().ToString("N");
	private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "launcher" + m_Id);
	private readonly string m_ShellLog;

	public LauncherTests()
	{
		Directory.CreateDirectory(m_Dir);
		m_ShellLog = Path.Combine(m_Dir, "shell.log");
		Environment.SetEnvironmentVariable("SHELL_OPEN_LOG", m_ShellLog);
	}

	public void Dispose()
	{
		// These are set by one test only and would otherwise leak into later tests.
		Environment.SetEnvironmentVariable("DEVICE_MANUFACTURER", null);
		Environment.SetEnvironmentVariable("DEVICE_MODEL", null);
		Directory.Delete(m_Dir, true);
	}

	internal static void Script(string _Path, string _Body)
	{
		File.WriteAllText(_Path, "#!/bin/sh\n" + _Body + "\n");
		// Waits for chmod to finish so the script can be executed as soon as this returns.
		Process.Start("chmod", "+x \"" + _Path + "\"").WaitForExit();
	}

	internal static string WaitForFile(string _Path, int _Seconds)
	{
		// Polls every 100 ms, so 10 seconds means up to 100 checks.
		for (int i = 0; i < _Seconds * 10 && !File.Exists(_Path); i++)
			Thread.Sleep(100);
		// Gives the writer time to finish the file after it appears. An empty string means the
		// file never appeared.
		Thread.Sleep(200);
		return File.Exists(_Path) ? File.ReadAllText(_Path) : string.Empty;
	}

	/// <summary>
	/// A description file written by SaveToPath, naming an exe under this test's folder, the cabs
	/// ...acme.cab (ACME:X1) and ...generic.cab (default), and one download URL.
	/// </summary>
	private string WriteDescription()
	{
		AppData data = new AppData();
		data.FileNames.Add("App.exe");
		// The test folder without its leading slash, so it is stored as a relative path.
		data.RelativePaths.Add(m_Dir.TrimStart('/'));
		data.DownlodUrls.Add("http://127.0.0.1:1/app.cab");
		data.DownlodUrls.Add("http://127.0.0.1:2/other.cab");
		data.ModelToCab.Add(new ModelToCabsData("ACME:X1", m_Id + "acme.cab"));
		data.ModelToCab.Add(new ModelToCabsData("default", m_Id + "generic.cab"));
		string file = Path.Combine(m_Dir, "app.dat");
		data.SaveToPath(file);
		return file;
	}

	[Fact]
	public void Activate_StartsTheExistingExe()
	{
		string desc = WriteDescription();
		Script(Path.Combine(m_Dir, "App.exe"), "echo started > \"" + m_Dir + "/ran\"");

		new AppManager().Activate(desc);

		Assert.Equal("started\n", WaitForFile(Path.Combine(m_Dir, "ran"), 10));
		Assert.False(File.Exists(m_ShellLog));
	}

	[Fact]
	public void Activate_HandsTheModelsCabOrTheDefaultToTheShell()
	{
		string desc = WriteDescription();
		// The cabs are looked up under the Personal folder: generic.cab one level down in sub,
		// acme.cab at the top.
		string personal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), Path.GetFileName(m_Dir));
		try
		{
			Directory.CreateDirectory(Path.Combine(personal, "sub"));
			File.WriteAllText(Path.Combine(personal, "sub", m_Id + "generic.cab"), string.Empty);
			File.WriteAllText(Path.Combine(personal, m_Id + "acme.cab"), string.Empty);

			new AppManager().Activate(desc);
			Assert.Equal(Path.Combine(personal, "sub", m_Id + "generic.cab") + "\n", WaitForFile(m_ShellLog, 10));

			File.Delete(m_ShellLog);
			// Lower-case values still pick the ACME:X1 entry, so the model match ignores case.
			Environment.SetEnvironmentVariable("DEVICE_MANUFACTURER", "acme");
			Environment.SetEnvironmentVariable("DEVICE_MODEL", "x1");
			new AppManager().Activate(desc);
			Assert.Equal(Path.Combine(personal, m_Id + "acme.cab") + "\n", WaitForFile(m_ShellLog, 10));
		}
		finally
		{
			Directory.Delete(personal, true);
		}
	}

	[Fact]
	public void ActivateFromDir_OpensTheFirstDownloadUrlWhenNothingIsInstalled()
	{
		WriteDescription();

		new AppManager().ActivateFromDir(m_Dir);

		// Only the first download URL is handed to the shell.
		Assert.Equal("http://127.0.0.1:1/app.cab\n", WaitForFile(m_ShellLog, 10));
	}

	[Fact]
	public void AppDeployAndLaunch_WithNoArgumentDoesNothing()
	{
		Process p = Process.Start(new ProcessStartInfo("mono", "\"" + typeof(AppManager).Assembly.Location + "\"") { UseShellExecute = false });
		Assert.True(p.WaitForExit(20000));
		Assert.Equal(0, p.ExitCode);
		Assert.False(File.Exists(m_ShellLog));
	}

	/// <summary>
	/// The EULA flag is set by Accept only, which then starts the GUI. ElmeNix (run from an install
	/// folder of its own) starts the service, runs once more only when a run lasted a minute, and a
	/// second ElmeNix leaves at once.
	/// </summary>
	[Fact]
	public void ElmeNix_EulaAcceptStartsGuiThenServiceRunsOnceAndASecondInstanceLeaves()
	{
		RegKey key = new RegKey();
		// Starts from no flag, so the form must be due.
		key.DeleteValue("EulaShown");
		Assert.True(EulaForm.ShouldShow());

		string gui = Globals.TelteRexPath("TelteRex.exe");
		Script(gui, "echo gui > \"" + m_Dir + "/gui\"");
		try
		{
			using (EulaForm form = new EulaForm())
			{
				// MenuItems[1] is the Accept item of the form's menu.
				form.Menu.MenuItems[1].PerformClick();
			}
			Assert.False(EulaForm.ShouldShow());
			Assert.Equal("gui\n", WaitForFile(Path.Combine(m_Dir, "gui"), 10));
		}
		finally
		{
			File.Delete(gui);
		}

		string install = Path.Combine(m_Dir, "install");
		Directory.CreateDirectory(install);
		foreach (string f in new string[] { "ElmeNix.exe", "Util.dll" })
			File.Copy(Globals.TelteRexPath(f), Path.Combine(install, f));
		string srvLog = Path.Combine(m_Dir, "srv.log");
		Script(Path.Combine(install, "TelteRexSrv.exe"), "echo run >> \"" + srvLog + "\"; sleep 4");

		Process first = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(install, "ElmeNix.exe") + "\"") { UseShellExecute = false });
		// The second instance is started only after the first has run the service.
		WaitForFile(srvLog, 20);
		Process second = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(install, "ElmeNix.exe") + "\"") { UseShellExecute = false });
		Assert.True(second.WaitForExit(3000));
		Assert.False(first.HasExited);

		Assert.True(first.WaitForExit(30000));
		// A run of 4 s is shorter than a minute, so the service must have run exactly once.
		Assert.Equal("run\n", File.ReadAllText(srvLog));
	}
}

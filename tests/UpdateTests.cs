using System;
using System.Diagnostics;
using System.IO;
using NUnit.Framework;

namespace BrowseSafetly.Tests
{
	/// <summary>
	/// Runs Update.exe as a person does: from a shell in the folder where BrowseSafetly.exe is
	/// installed.
	/// </summary>
	[TestFixture]
	public class UpdateTests
	{
		private const string ProgramTitle = "Change IE Security Settings Like Active Scripting Without Close Current IE Window";
		private static readonly string[] DataFiles = { "Donors.xml", "ProgramStat.xml", "ReadMe.txt" };
		private static readonly string Bin = Path.GetDirectoryName(typeof(UpdateTests).Assembly.Location);
		private string folder;

		[SetUp]
		public void MakeFolder()
		{
			folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
		}

		[TearDown]
		public void CloseProgramAndFolder()
		{
			IntPtr window;
			while((window = Win32Api.FindWindow(null, ProgramTitle)) != IntPtr.Zero)
				Win32Api.SendMessage(window, Win32Api.WM_CLOSE, 0, 0);
			Directory.Delete(folder, true);
		}

		private Process Run(string program, string arguments)
		{
			Process process = new Process();
			process.StartInfo.FileName = "mono";
			process.StartInfo.Arguments = program + " " + arguments;
			process.StartInfo.WorkingDirectory = folder;
			process.StartInfo.UseShellExecute = false;
			process.Start();
			return process;
		}

		[Test]
		public void YesBabyClosesTheProgramInstallsTheStagedFilesAndStartsIt()
		{
			byte[] program = File.ReadAllBytes(Path.Combine(Bin, "BrowseSafetly.exe"));
			File.WriteAllBytes(Path.Combine(folder, "BrowseSafetly.exe"), program);
			// The staged program has one more byte, so that the installed copy tells which it is.
			Array.Resize(ref program, program.Length + 1);
			File.WriteAllBytes(Path.Combine(folder, "BrowseSafetly.exe_"), program);
			foreach(string name in DataFiles)
			{
				File.WriteAllText(Path.Combine(folder, name), "old");
				File.WriteAllText(Path.Combine(folder, name + "_"), "new " + name);
			}
			Process running = Run("BrowseSafetly.exe", "");
			RunningProgram.WaitFor(() => Win32Api.FindWindow(null, ProgramTitle) != IntPtr.Zero, 20, "the program to start");

			Process update = Run(Path.Combine(Bin, "Update.exe"), "YesBaby");
			Assert.IsTrue(update.WaitForExit(30000), "Update.exe did not end");

			Assert.IsTrue(running.HasExited, "the running program was not closed");
			foreach(string name in DataFiles)
				Assert.AreEqual("new " + name, File.ReadAllText(Path.Combine(folder, name)));
			Assert.AreEqual(program.Length, new FileInfo(Path.Combine(folder, "BrowseSafetly.exe")).Length);
			CollectionAssert.IsEmpty(Directory.GetFiles(folder, "*_"));
			RunningProgram.WaitFor(() => Win32Api.FindWindow(null, ProgramTitle) != IntPtr.Zero, 20, "the new program to start");
		}

		[Test]
		public void WithoutYesBabyItPointsToAbout()
		{
			Process update = Run(Path.Combine(Bin, "Update.exe"), "");
			IntPtr box = IntPtr.Zero;
			RunningProgram.WaitFor(() => (box = Win32Api.FindWindow(null, "Information about update process:")) != IntPtr.Zero, 20, "the message box");
			Win32Api.SendMessage(box, Win32Api.WM_CLOSE, 0, 0);
			Assert.IsTrue(update.WaitForExit(10000), "Update.exe did not end");
		}
	}
}

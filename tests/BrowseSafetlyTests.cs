using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace BrowseSafetly.Tests
{
	[TestFixture]
	public class BrowseSafetlyTests
	{
		private static readonly string[] SecureBrowsingValues =
			{ "2001", "2004", "1001", "1004", "1200", "1201", "1405", "1402", "1407" };

		[SetUp]
		public void ClearZoneKey()
		{
			RunningProgram.ClearZoneKey();
		}

		[Test]
		public void StartShowsTheStatesOfTheZoneKey()
		{
			using(RegistryKey key = Registry.CurrentUser.CreateSubKey(RunningProgram.ZoneKey))
			{
				key.SetValue("1400", 3);
				foreach(string name in SecureBrowsingValues)
					key.SetValue(name, 3);
			}
			using(RunningProgram program = new RunningProgram())
			{
				Assert.AreEqual("Enable Active Scripting", program.Item("menuItemActiveScriptng").Text);
				Assert.AreEqual("Disable Secure Browsing", program.Item("menuItemSecureBrowsing").Text);
				Assert.AreEqual("Active Scripting - Disabled!\nSecurity Browsing - Enabled!", program.Tooltip);
			}
		}

		[Test]
		public void StartWithoutZoneKeyReadsMissingValuesAsZero()
		{
			using(RunningProgram program = new RunningProgram())
			{
				Assert.AreEqual("Disable Active Scripting", program.Item("menuItemActiveScriptng").Text);
				Assert.AreEqual("Enable Secure Browsing", program.Item("menuItemSecureBrowsing").Text);
				Assert.AreEqual("Active Scripting - Enabled!\nSecurity Browsing - Disabled!", program.Tooltip);
			}
		}

		[Test]
		public void TutorialShowsTheUsageText()
		{
			using(RunningProgram program = new RunningProgram())
			{
				program.Click("menuItemTutorial");
				string box = RunningProgram.CloseMessageBoxes(1)[0];
				StringAssert.StartsWith("Some explanation for successful work with this program, Internet Explorer and Internet|1.Disabled Active Scripting", box);
			}
		}

		[Test]
		public void AboutOpensAndItsOkClosesIt()
		{
			using(RunningProgram program = new RunningProgram())
			{
				program.Click("menuItemAbout");
				RunningProgram.WaitFor(() => program.Field("formAbout") != null, 10, "the About dialog");
				Form about = (Form)program.Field("formAbout");
				Assert.AreEqual("About", about.Text);
				RunningProgram.WaitFor(() => about.Visible, 10, "the About dialog to show");
				about.BeginInvoke(new MethodInvoker(((Button)about.AcceptButton).PerformClick));
				RunningProgram.WaitFor(() => program.Field("formAbout") == null && about.IsDisposed, 10, "the About dialog to close");
			}
		}

		[Test]
		public void ActiveScriptingToggleWritesAndAppliesBothWays()
		{
			using(RunningProgram program = new RunningProgram())
			{
				ToggleAndWait(program, "menuItemActiveScriptng");
				Assert.AreEqual(3, RunningProgram.ZoneValue("1400"));
				Assert.AreEqual("Enable Active Scripting", program.Item("menuItemActiveScriptng").Text);
				StringAssert.StartsWith("Active Scripting  -Disabled!", program.Tooltip);
				ToggleAndWait(program, "menuItemActiveScriptng");
				Assert.AreEqual(0, RunningProgram.ZoneValue("1400"));
				Assert.AreEqual("Disable Active Scripting", program.Item("menuItemActiveScriptng").Text);
				StringAssert.StartsWith("Active Scripting - Enabled!", program.Tooltip);
			}
		}

		[Test]
		public void SecureBrowsingToggleWritesItsValuesAndApplies()
		{
			using(RunningProgram program = new RunningProgram())
			{
				ToggleAndWait(program, "menuItemSecureBrowsing");
				foreach(string name in SecureBrowsingValues)
					Assert.AreEqual(3, RunningProgram.ZoneValue(name), name);
				Assert.AreEqual(0x10000, RunningProgram.ZoneValue("1E05"));
				Assert.AreEqual("Disable Secure Browsing", program.Item("menuItemSecureBrowsing").Text);
				StringAssert.StartsWith("Secure Browsing - Enabled!", program.Tooltip);
			}
		}

		/// <summary>
		/// Clicks a toggle and waits for its whole run: both toggles are enabled again once the
		/// status popup has closed, and the Internet Options stand-in is gone.
		/// </summary>
		private static void ToggleAndWait(RunningProgram program, string item)
		{
			program.Click(item);
			RunningProgram.WaitFor(() => !program.Item(item).Enabled, 10, "the toggles to be disabled");
			RunningProgram.WaitFor(() => program.Item("menuItemActiveScriptng").Enabled &&
				program.Item("menuItemSecureBrowsing").Enabled, 30, "the run to end");
			Assert.AreEqual(IntPtr.Zero, Win32Api.FindWindow("#32770", "Internet Properties"));
			Assert.AreEqual(IntPtr.Zero, Win32Api.FindWindow("#32770", "Security Settings"));
		}

		[Test]
		public void ToggleClosesInternetOptionsLeftOpenWithItsSecuritySettings()
		{
			Process.Start("inetcpl.cpl");
			IntPtr left = IntPtr.Zero;
			RunningProgram.WaitFor(() => (left = Win32Api.FindWindow("#32770", "Internet Properties")) != IntPtr.Zero, 10, "Internet Options");
			// The click on Custom Level is answered only once Security Settings has closed.
			new Thread(() => Win32Api.EnumChildWindows(left, new Win32Api.CallBack(ClickCustomLevel), 0)) { IsBackground = true }.Start();
			RunningProgram.WaitFor(() => Win32Api.FindWindow("#32770", "Security Settings") != IntPtr.Zero, 10, "Security Settings");
			using(RunningProgram program = new RunningProgram())
				ToggleAndWait(program, "menuItemActiveScriptng");
		}

		private static bool ClickCustomLevel(IntPtr hwnd, int lParam)
		{
			StringBuilder text = new StringBuilder(256);
			Win32Api.GetWindowText(hwnd, text, text.Capacity);
			if(text.ToString() == "&Custom Level...")
			{
				Win32Api.SendMessage(hwnd, Win32Api.WM_LBUTTONDOWN, 0, null);
				Win32Api.SendMessage(hwnd, Win32Api.WM_LBUTTONUP, 0, null);
			}
			return true;
		}

		[Test]
		public void PleaseWaitStaysUpWhenClosedBeforeTheRunEnds()
		{
			using(RunningProgram program = new RunningProgram())
			{
				program.Form.BeginInvoke(new MethodInvoker(delegate
				{
					program.Item("menuItemSecureBrowsing").PerformClick();
					// As its window's close button or Alt+F4 asks.
					((Form)program.Field("formPopUpWindowWaiting")).Close();
				}));
				RunningProgram.WaitFor(() => !program.Item("menuItemSecureBrowsing").Enabled, 10, "the toggles to be disabled");
				RunningProgram.WaitFor(() => program.Item("menuItemActiveScriptng").Enabled &&
					program.Item("menuItemSecureBrowsing").Enabled, 30, "the run to end");
			}
		}

		[Test]
		public void ToggleSaysToRunTheDialogsFirstWhenTheyDoNotOpen()
		{
			// An Internet Options that opens no window stands for a while in bin/, where the
			// program looks first; copied from an executable, it keeps the right to run.
			string standIn = Path.Combine(Path.GetDirectoryName(typeof(RunningProgram).Assembly.Location), "inetcpl.cpl");
			File.Move(standIn, standIn + ".aside");
			File.Copy("/bin/true", standIn);
			File.WriteAllText(standIn, "#!/bin/sh\nsleep 5\n");
			try
			{
				using(RunningProgram program = new RunningProgram())
				{
					program.Click("menuItemActiveScriptng");
					CollectionAssert.AreEquivalent(new string[] {
						"|First run 'Internet Options' and then start the program again",
						"|First run 'Security Settings' from 'Internet Options' and then start the program again" },
						RunningProgram.CloseMessageBoxes(2));
					RunningProgram.WaitFor(() => program.Field("formPopUpWindowWaiting") == null &&
						program.Item("menuItemActiveScriptng").Enabled && program.Item("menuItemSecureBrowsing").Enabled,
						10, "'Please wait' to go and the toggles to be enabled");
				}
			}
			finally
			{
				File.Delete(standIn);
				File.Move(standIn + ".aside", standIn);
			}
		}

		[Test]
		public void DoubleClickShowsTheStatusPopupAndEnablesTheTogglesAfter()
		{
			using(RunningProgram program = new RunningProgram())
			{
				NotifyIcon icon = (NotifyIcon)program.Field("notifyIcon");
				MethodInfo doubleClick = typeof(NotifyIcon).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
				program.Form.BeginInvoke(new MethodInvoker(() => doubleClick.Invoke(icon, new object[] { EventArgs.Empty })));
				RunningProgram.WaitFor(() => program.Field("formPopUpWindowNotify") != null, 10, "the status popup");
				Assert.IsFalse(program.Item("menuItemActiveScriptng").Enabled);
				RunningProgram.WaitFor(() => program.Field("formPopUpWindowNotify") == null, 15, "the status popup to close");
				Assert.IsTrue(program.Item("menuItemActiveScriptng").Enabled);
				Assert.IsTrue(program.Item("menuItemSecureBrowsing").Enabled);
			}
		}

		[Test]
		public void ExitEndsTheProgram()
		{
			using(RunningProgram program = new RunningProgram())
			{
				program.Click("menuItemExit");
				Assert.IsTrue(program.Ended(10000));
			}
		}

		[Test]
		public void ExitWhilePleaseWaitIsUpEndsItsThreadToo()
		{
			using(RunningProgram program = new RunningProgram())
			{
				Thread slide = null;
				program.Form.Invoke(new MethodInvoker(delegate
				{
					program.Item("menuItemActiveScriptng").PerformClick();
					object waiting = program.Field("formPopUpWindowWaiting");
					slide = (Thread)waiting.GetType().GetField("secondThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(waiting);
					program.Item("menuItemExit").PerformClick();
				}));
				Assert.IsTrue(program.Ended(10000));
				Assert.IsTrue(slide.Join(10000), "'Please wait' goes on");
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace BrowseSafetly.Tests
{
	/// <summary>
	/// Runs BrowseSafetly as its Main does, with Application.Run on a thread of its own, and
	/// clicks its menu items there as the tray menu does.
	/// </summary>
	public class RunningProgram : IDisposable
	{
		public const string ZoneKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings\Zones\3";
		public BrowseSafetly Form;
		private Thread thread;

		public RunningProgram()
		{
			ManualResetEvent loaded = new ManualResetEvent(false);
			thread = new Thread(delegate()
			{
				Form = new BrowseSafetly();
				Form.Load += delegate { loaded.Set(); };
				Application.Run(Form);
			});
			thread.Start();
			Assert.IsTrue(loaded.WaitOne(10000), "the program did not start");
		}

		public object Field(string name)
		{
			return typeof(BrowseSafetly).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
		}

		public MenuItem Item(string name)
		{
			return (MenuItem)Field(name);
		}

		public string Tooltip
		{
			get { return ((NotifyIcon)Field("notifyIcon")).Text; }
		}

		public void Click(string item)
		{
			Form.BeginInvoke(new MethodInvoker(Item(item).PerformClick));
		}

		public bool Ended(int milliseconds)
		{
			return thread.Join(milliseconds);
		}

		public void Dispose()
		{
			if(!Ended(0))
				Form.BeginInvoke(new MethodInvoker(Form.Close));
			Assert.IsTrue(Ended(10000), "the program did not end");
			// Sends on what Mono's X connection still holds, the closed window's end among it, so
			// that the tests after this one see no window of it.
			Application.DoEvents();
			Assert.AreEqual(IntPtr.Zero, Win32Api.FindWindow(null, Form.Text), "the program's window is left");
		}

		public static void WaitFor(Func<bool> condition, int seconds, string what)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while(!condition())
			{
				Assert.Less(DateTime.Now, end, "timed out waiting for " + what);
				Thread.Sleep(50);
			}
		}

		/// <summary>
		/// Waits for count message boxes, on whatever thread they open, closes them and returns
		/// each one's caption and text.
		/// </summary>
		public static List<string> CloseMessageBoxes(int count)
		{
			List<Form> boxes = null;
			WaitFor(delegate
			{
				boxes = Forms().FindAll(form => form.GetType().Name == "MessageBoxForm" && form.Visible);
				return boxes.Count >= count;
			}, 15, count + " message boxes");
			// The newest first, as a person closes boxes that open one over the other: Mono ends
			// a modal loop only once the loops opened inside it have ended.
			boxes.Reverse();
			List<string> seen = new List<string>();
			foreach(Form box in boxes)
			{
				FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
				seen.Add(box.Text + "|" + text.GetValue(box));
				box.BeginInvoke(new MethodInvoker(box.Close));
				WaitFor(() => !box.Visible, 10, "the message box to close");
			}
			return seen;
		}

		private static List<Form> Forms()
		{
			List<Form> forms = new List<Form>();
			foreach(Form form in Application.OpenForms)
				forms.Add(form);
			return forms;
		}

		public static void ClearZoneKey()
		{
			Registry.CurrentUser.DeleteSubKeyTree(ZoneKey, false);
		}

		public static object ZoneValue(string name)
		{
			using(RegistryKey key = Registry.CurrentUser.OpenSubKey(ZoneKey))
				return key.GetValue(name);
		}
	}
}

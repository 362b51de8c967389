using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;

namespace Update
{
	public class Update : System.Windows.Forms.Form
	{
		static bool installUpdate = false;
		
		public Update()
		{
		}
		
		protected override void Dispose( bool disposing )
		{
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if(installUpdate == true)
			{
				//Need to close all opened windows of the running program
				IntPtr hWnd = IntPtr.Zero;
				do
				{
					hWnd = Win32Api.FindWindow(null, "Change IE Security Settings Like Active Scripting Without Close Current IE Window");	// program main window (if the window is already closed FindWindow function will return NULL)
					Win32Api.SendMessage(hWnd, 0x0010, 0, 0);	// WM_CLOSE: force to close the window
				}while(hWnd != IntPtr.Zero);
				
				//Wait for the program to exit
				System.Threading.Thread.Sleep(5000);
			
				//Perform cleanup installation
				try{System.IO.File.Delete("Donors.xml");}catch(Exception){}
				try{System.IO.File.Delete("ProgramStat.xml");}catch(Exception){}
				try{System.IO.File.Delete("ReadMe.txt");}catch(Exception){}
				try{System.IO.File.Delete("BrowseSafetly.exe");}catch(Exception){}
				try{System.IO.File.Move("Donors.xml_", "Donors.xml");}catch(Exception){}
				try{System.IO.File.Move("ProgramStat.xml_", "ProgramStat.xml");}catch(Exception){}
				try{System.IO.File.Move("ReadMe.txt_", "ReadMe.txt");}catch(Exception){}
				try{System.IO.File.Move("BrowseSafetly.exe_", "BrowseSafetly.exe");}catch(Exception){}
				
				//Run installed update
				try{Process.Start("BrowseSafetly.exe");}catch(Exception){}
			}
			else
				MessageBox.Show("Please run program 'BrowseSafetly.exe' and choose 'About' from context menu for update info", "Information about update process:");
			this.Close();
		}

		[STAThread]
		static void Main(string[] args)
		{
			if(args.Length != 0)
			{
				if(args[0].Equals("YesBaby"))
				{
					installUpdate = true;
				}
				else
				{
					installUpdate = false;
				}
			}
			else
			{
				installUpdate = false;
			}
			Application.Run(new Update());
		}
	}
	
	
	public class Win32Api
	{	
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
		
		[System.Runtime.InteropServices.DllImport("user32.dll")]
		public static extern IntPtr FindWindow (string ClassName, string WindowName);
	}
}

/*
 * Declares static bindings to user32 window functions, with message constants and enums for their
 * arguments. The pop-up forms call FindWindow with the taskbar class name to get its handle, then
 * pass it as the insert-after window to SetWindowPos on each move. No state is kept here.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace BrowseSafetly
{
	public class Win32Api
	{
		public const uint WM_CLOSE			=0x0010;
		public const uint WM_LBUTTONDOWN	=0x0201;
		public const uint WM_LBUTTONUP		=0x0202;

		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
		
		/// <summary>
		/// This overload marshals lParam as a string, for messages that carry text.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, string lParam);
		
		[DllImport("user32.dll", EntryPoint="FindWindow")]
		public static extern IntPtr FindWindow(string ClassName, string WindowName);

		/// <summary>
		/// The delegate passed here should match CallBack, which receives each child window handle
		/// with the given lParam.
		/// </summary>
		[DllImport("user32")]
		public static extern bool EnumChildWindows(IntPtr hWndParent, Delegate lpEnumFunc, int lParam);
		public delegate bool CallBack(IntPtr hwnd, int lParam);

		[DllImport("user32")]
		public static extern void GetClassName(IntPtr hWnd, StringBuilder s, int nMaxCount);

		[DllImport("user32")]
		public static extern int GetWindowText(IntPtr hWnd, StringBuilder title, int size);

		
		[DllImport("user32.dll", EntryPoint="ShowWindow")]
		public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

		public enum ShowWindowCommands
		{
			Hide = 0,
			ShowNormal = 1,
			ShowMinimized = 2,
			ShowMaximized = 3,
			ShowNoActivate = 4,
			Show = 5,
			Minimize = 6,
			ShowMinNoActive = 7,
			ShowNA = 8,
			Restore = 9,
		}

		[DllImport("user32.dll", EntryPoint="AnimateWindow")]
		public static extern bool AnimateWindow(IntPtr hWnd, uint time, AnimateStyles flags);

		/// <summary>
		/// The values are bit flags meant to be combined with OR; Show is zero, so it adds nothing.
		/// </summary>
		public enum AnimateStyles
		{
			
			Show							=0x00000000,
			Slide							=0x00040000,
			Activate						=0x00020000,
			Blend							=0x00080000,
			Hide							=0x00010000,
			Center							=0x00000010,
			HorizontalPositive				=0x00000001,
			HorizontalNegative				=0x00000002,
			VerticalPositive				=0x00000004,
			VerticalNegative				=0x00000008
 		}

		[DllImport("user32.dll", EntryPoint="SetWindowPos")]
		public static extern bool SetWindowPos(IntPtr hWnd,IntPtr hWndInsertAfter, int X,  int Y, int cx, int cy, uint uFlags);

	}
}

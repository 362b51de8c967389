using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace BrowseSafetly
{
	public class PopUpWindowNotify : System.Windows.Forms.Form
	{
		private IntPtr hWndTaskBar;
		private System.Windows.Forms.Label labelActiveScriptingHead;
		private System.Windows.Forms.Label labelActiveScriptingBody;
		private System.Windows.Forms.Label labelSecureBrowsingBody;
		private System.Windows.Forms.Label labelSecureBrowsingHead;
		private Thread secondThread;

		private System.ComponentModel.Container components = null;

		public PopUpWindowNotify()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			secondThread = null;

			SetStyle(ControlStyles.DoubleBuffer,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			
			hWndTaskBar=Win32Api.FindWindow("Shell_TrayWnd",""); 
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				// A slide thread still running is stopped before the form it moves is gone.
				if(secondThread!=null)
					secondThread.Abort();
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PopUpWindowNotify));
			this.labelActiveScriptingHead = new System.Windows.Forms.Label();
			this.labelActiveScriptingBody = new System.Windows.Forms.Label();
			this.labelSecureBrowsingBody = new System.Windows.Forms.Label();
			this.labelSecureBrowsingHead = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelActiveScriptingHead
			// 
			this.labelActiveScriptingHead.BackColor = System.Drawing.Color.Black;
			this.labelActiveScriptingHead.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelActiveScriptingHead.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelActiveScriptingHead.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelActiveScriptingHead.Location = new System.Drawing.Point(25, 13);
			this.labelActiveScriptingHead.Name = "labelActiveScriptingHead";
			this.labelActiveScriptingHead.Size = new System.Drawing.Size(96, 16);
			this.labelActiveScriptingHead.TabIndex = 0;
			this.labelActiveScriptingHead.Text = "Active Scripting:";
			this.labelActiveScriptingHead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelActiveScriptingBody
			// 
			this.labelActiveScriptingBody.BackColor = System.Drawing.Color.Black;
			this.labelActiveScriptingBody.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelActiveScriptingBody.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelActiveScriptingBody.ForeColor = System.Drawing.Color.White;
			this.labelActiveScriptingBody.Location = new System.Drawing.Point(42, 34);
			this.labelActiveScriptingBody.Name = "labelActiveScriptingBody";
			this.labelActiveScriptingBody.Size = new System.Drawing.Size(63, 16);
			this.labelActiveScriptingBody.TabIndex = 1;
			this.labelActiveScriptingBody.Text = "DISABLED";
			this.labelActiveScriptingBody.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSecureBrowsingBody
			// 
			this.labelSecureBrowsingBody.BackColor = System.Drawing.Color.Black;
			this.labelSecureBrowsingBody.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelSecureBrowsingBody.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelSecureBrowsingBody.ForeColor = System.Drawing.Color.White;
			this.labelSecureBrowsingBody.Location = new System.Drawing.Point(42, 89);
			this.labelSecureBrowsingBody.Name = "labelSecureBrowsingBody";
			this.labelSecureBrowsingBody.Size = new System.Drawing.Size(63, 16);
			this.labelSecureBrowsingBody.TabIndex = 3;
			this.labelSecureBrowsingBody.Text = "DISABLED";
			this.labelSecureBrowsingBody.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelSecureBrowsingHead
			// 
			this.labelSecureBrowsingHead.BackColor = System.Drawing.Color.Black;
			this.labelSecureBrowsingHead.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelSecureBrowsingHead.Font = new System.Drawing.Font("Tahoma", 9F);
			this.labelSecureBrowsingHead.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelSecureBrowsingHead.Location = new System.Drawing.Point(22, 68);
			this.labelSecureBrowsingHead.Name = "labelSecureBrowsingHead";
			this.labelSecureBrowsingHead.Size = new System.Drawing.Size(102, 16);
			this.labelSecureBrowsingHead.TabIndex = 2;
			this.labelSecureBrowsingHead.Text = "Secure Browsing:";
			this.labelSecureBrowsingHead.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PopUpWindowNotify
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(147, 118);
			this.ControlBox = false;
			this.Controls.Add(this.labelSecureBrowsingBody);
			this.Controls.Add(this.labelSecureBrowsingHead);
			this.Controls.Add(this.labelActiveScriptingBody);
			this.Controls.Add(this.labelActiveScriptingHead);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopUpWindowNotify";
			this.ShowInTaskbar = false;
			this.StartPosition =System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Fills the four labels first, then toggles the slide thread. A call while a slide is in
		/// progress aborts it and starts nothing. Only a call made when no thread is recorded
		/// starts a new slide, so after an abort the next call shows the pop-up again.
		/// </summary>
		public void ShowMe(string ActiveScriptinHead,string ActiveScriptinBody,string SecureBrowsingHead,string SecureBrowsingBody)
		{
			labelActiveScriptingHead.Text=ActiveScriptinHead;
			labelActiveScriptingBody.Text=ActiveScriptinBody;
			labelSecureBrowsingHead.Text=SecureBrowsingHead;
			labelSecureBrowsingBody.Text=SecureBrowsingBody;
			
			try
			{
				// Read once, as the slide thread clears it when it ends.
				Thread runningThread=secondThread;
				if(runningThread==null)
				{
					// The window is made on the caller's thread, which runs the program's message
					// loop; the slide thread hands every change of the form to that thread, as
					// Mono's forms break when two threads change one window at once.
					this.CreateHandle();
					secondThread=new Thread(new ThreadStart(ShowMe_Threading));
					secondThread.Start();
				}
				else
				{
					if(runningThread.IsAlive)
					{
						runningThread.Abort();
					}
					secondThread=null; 
				}					
			}
			catch
			{
				// Any exception from creating, starting or aborting the thread lands here. The
				// thread reference is cleared so that the next ShowMe call can start a fresh one.
				MessageBox.Show("Please restart the application. If problem still persist download and run program again","Error is occure. System resourses are not enought");
				secondThread=null;
			}
		}

		/// <summary>
		/// Runs on the worker thread, which hands each change of the form to the thread that made
		/// it: it sizes and centres the labels, slides the form up, holds it, slides it back down
		/// and closes it. It clears secondThread before closing so that
		/// ShowMe can start again.
		/// </summary>
		private void ShowMe_Threading()
		{
			int ScreenXRes=0,ScreenYRes=0;
			this.Invoke(new MethodInvoker(delegate
			{
				//labelActiveScriptingHead
				labelActiveScriptingHead.AutoSize=true;
				// Switching AutoSize on makes the label take its text width. Five pixels are added as
				// margin, and AutoSize is switched off again so the Fixed3D border keeps that size.
				// For example, a label 96 wide becomes 101.
				this.labelActiveScriptingHead.Size = new System.Drawing.Size(this.labelActiveScriptingHead.Size.Width+5, this.labelActiveScriptingHead.Size.Height);
				labelActiveScriptingHead.AutoSize=false;
				// Centres the label horizontally and keeps its designer Y. With a form 153 wide and a
				// label 101 wide, X = 76 - 50 = 26.
				this.labelActiveScriptingHead.Location = new System.Drawing.Point(this.Width/2-labelActiveScriptingHead.Width/2, this.labelActiveScriptingHead.Location.Y);

				//labelActiveScriptingBody
				labelActiveScriptingBody.AutoSize=true;
				this.labelActiveScriptingBody.Size = new System.Drawing.Size(this.labelActiveScriptingBody.Size.Width+5, this.labelActiveScriptingBody.Size.Height);
				labelActiveScriptingBody.AutoSize=false;
				this.labelActiveScriptingBody.Location = new System.Drawing.Point(this.Width/2-labelActiveScriptingBody.Width/2, this.labelActiveScriptingBody.Location.Y);

				//labelSecureBrowsingHead
				labelSecureBrowsingHead.AutoSize=true;
				this.labelSecureBrowsingHead.Size = new System.Drawing.Size(this.labelSecureBrowsingHead.Size.Width+5, this.labelSecureBrowsingHead.Size.Height);
				labelSecureBrowsingHead.AutoSize=false;
				this.labelSecureBrowsingHead.Location = new System.Drawing.Point(this.Width/2-labelSecureBrowsingHead.Width/2, this.labelSecureBrowsingHead.Location.Y);

				//labelSecureBrowsingBody
				labelSecureBrowsingBody.AutoSize=true;
				this.labelSecureBrowsingBody.Size = new System.Drawing.Size(this.labelSecureBrowsingBody.Size.Width+5, this.labelSecureBrowsingBody.Size.Height);
				labelSecureBrowsingBody.AutoSize=false;
				this.labelSecureBrowsingBody.Location = new System.Drawing.Point(this.Width/2-labelSecureBrowsingBody.Width/2, this.labelSecureBrowsingBody.Location.Y);

				// The form is centred on the screen first, as a slide stopped earlier may have moved it.
				// Doubling the screen X of the form's centre then gives the screen width, so a centre
				// at 512 yields 1024. The same applies to the height from the vertical centre.
				this.CenterToScreen();
				ScreenXRes=this.PointToScreen(new Point(this.Width/2,0)).X*2;
				ScreenYRes=this.PointToScreen(new Point(0,this.Height/2)).Y*2;
				// These fixed offsets pull the resting spot in from the right and bottom edges.
				ScreenXRes=ScreenXRes-3;
				ScreenYRes=ScreenYRes-7;

				//The most top form location when access to him become accessible 			
				this.Location = new Point(ScreenXRes-this.Width, ScreenYRes);
				//Brind upper window in fron of the TaskBar
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);
					
				this.Show();
			}));

			//Attach this window to the right down corner of the screen
			for(int i=0;i<this.Height;i=i+5)
			{
				this.Invoke(new MethodInvoker(delegate { this.Location = new Point(this.Location.X, ScreenYRes-i); this.Refresh(); }));
				// Flag 0x0040 is SWP_SHOWWINDOW. Passing the taskbar handle as hWndInsertAfter
				// puts this window right after the taskbar in the z-order on every step.
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);					
			}

			//Show windful for 2,5 secondst working of the function
			Thread.Sleep(2500);
		
			//Detach this window from the right down corner of the screen	
			for(int i=this.Height;i>0;i=i-5)
			{
				this.Invoke(new MethodInvoker(delegate { this.Location = new Point(this.Location.X, ScreenYRes-i); this.Refresh(); }));
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);					
			}
			
			secondThread=null;
			this.Invoke(new MethodInvoker(this.Close));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The gradient is inset 5 pixels on the left and top and 4 on the right and bottom.
			// For the 147x118 client area this gives a 138x109 rectangle at (5,5).
			Rectangle GradientRect=this.ClientRectangle;
			GradientRect.Height=GradientRect.Height-9;
			GradientRect.Width=GradientRect.Width-9;
			GradientRect.X=GradientRect.X+5;
			GradientRect.Y=GradientRect.Y+5;
			// A new Random is made on every paint, so each Refresh during the slide can draw
			// different colours. Paints within the same clock tick get the same seed and therefore
			// repeat colours.
			Random RandomColor = new Random();

			// A coin flip picks between a path gradient and a linear gradient.
			if(RandomColor.Next(0,2)==0)
			{
				System.Drawing.Drawing2D.GraphicsPath GPath=new System.Drawing.Drawing2D.GraphicsPath();
				GPath.AddRectangle(GradientRect);

				System.Drawing.Drawing2D.PathGradientBrush GpBrush = new System.Drawing.Drawing2D.PathGradientBrush(GPath);
				GpBrush.CenterColor= Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256));
						
				// A rectangle path has four points, so four surround colours give each corner its
				// own colour.
				Color[] SurroundColors = {Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
											 Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
											 Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
											 Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256))							 
										  };		
				GpBrush.SurroundColors=SurroundColors;

				e.Graphics.FillRectangle(GpBrush,GradientRect);
				
				// The base call runs after the fill, so Paint handlers draw on top of the
				// gradient.
				base.OnPaint(e);
				GPath.Dispose();
				GpBrush.Dispose();
				return;
			}
			System.Drawing.Drawing2D.LinearGradientMode[] ArrLinearGradientMode={System.Drawing.Drawing2D.LinearGradientMode.BackwardDiagonal,
					System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal,
					System.Drawing.Drawing2D.LinearGradientMode.Horizontal,
					System.Drawing.Drawing2D.LinearGradientMode.Vertical
				};
			System.Drawing.Drawing2D.LinearGradientBrush LinearGradient = new System.Drawing.Drawing2D.LinearGradientBrush(GradientRect,
				Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
				Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
				ArrLinearGradientMode[RandomColor.Next(0,4)]);

			e.Graphics.FillRectangle(LinearGradient,GradientRect);
		
			base.OnPaint(e);
			LinearGradient.Dispose();
		}
	}
}

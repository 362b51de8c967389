using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace BrowseSafetly
{
	/// <summary>
	/// A "please wait" pop-up that slides up and stays in place until HideMe is called from
	/// outside.
	/// </summary>
	public class PopUpWindowWaiting : System.Windows.Forms.Form
	{
		private volatile bool flagWorkingDuringRefreshingInternetOptions;
		private IntPtr hWndTaskBar;
		private int screenXRezolution;
		private int screenYRezolution;
		private Thread secondThread;
		private System.Windows.Forms.Label labelMessageCaption;
		private System.Windows.Forms.Label labelMessageBody;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The caption and body labels are sized and centred here, once, because their text never
		/// changes later. The resting corner is also computed here while the form still has its
		/// CenterScreen position. The X offset is 3 and the Y offset is 8.
		/// </summary>
		public PopUpWindowWaiting(string MessageCaption,string MessageBody)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			secondThread = null;

			flagWorkingDuringRefreshingInternetOptions=false;
			
			SetStyle(ControlStyles.DoubleBuffer,true);
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.UserPaint,true);
			
			hWndTaskBar=Win32Api.FindWindow("Shell_TrayWnd",""); 

			//To calculate text label coordinates because we can't do it using standart Label.AutoSize
			labelMessageCaption.Text = MessageCaption;
			labelMessageCaption.AutoSize=true;
			// The caption gets only 1 pixel of margin, while the body gets 5.
			this.labelMessageCaption.Size = new System.Drawing.Size(this.labelMessageCaption.Size.Width+1, this.labelMessageCaption.Size.Height);
			labelMessageCaption.AutoSize=false;
			this.labelMessageCaption.Location = new System.Drawing.Point(this.Width/2-labelMessageCaption.Width/2, this.labelMessageCaption.Location.Y);

			labelMessageBody.Text=MessageBody;
			labelMessageBody.AutoSize=true;
			this.labelMessageBody.Size = new System.Drawing.Size(this.labelMessageBody.Size.Width+5, this.labelMessageBody.Size.Height);
			labelMessageBody.AutoSize=false;
			this.labelMessageBody.Location = new System.Drawing.Point(this.Width/2-labelMessageBody.Width/2, this.labelMessageBody.Location.Y);

			screenXRezolution=this.PointToScreen(new Point(this.Width/2,0)).X*2;
			screenYRezolution=this.PointToScreen(new Point(0,this.Height/2)).Y*2;
			screenXRezolution=screenXRezolution-3;
			screenYRezolution=screenYRezolution-8;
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(PopUpWindowWaiting));
			this.labelMessageCaption = new System.Windows.Forms.Label();
			this.labelMessageBody = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// labelMessageCaption
			// 
			this.labelMessageCaption.BackColor = System.Drawing.Color.Black;
			this.labelMessageCaption.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelMessageCaption.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelMessageCaption.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelMessageCaption.Location = new System.Drawing.Point(4, 40);
			this.labelMessageCaption.Name = "labelMessageCaption";
			this.labelMessageCaption.Size = new System.Drawing.Size(139, 16);
			this.labelMessageCaption.TabIndex = 0;
			this.labelMessageCaption.Text = "Program is working now";
			this.labelMessageCaption.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelMessageBody
			// 
			this.labelMessageBody.BackColor = System.Drawing.Color.Black;
			this.labelMessageBody.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelMessageBody.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.labelMessageBody.ForeColor = System.Drawing.Color.White;
			this.labelMessageBody.Location = new System.Drawing.Point(38, 62);
			this.labelMessageBody.Name = "labelMessageBody";
			this.labelMessageBody.Size = new System.Drawing.Size(70, 16);
			this.labelMessageBody.TabIndex = 1;
			this.labelMessageBody.Text = "Please wait";
			this.labelMessageBody.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PopUpWindowWaiting
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.ClientSize = new System.Drawing.Size(147, 118);
			this.ControlBox = false;
			this.Controls.Add(this.labelMessageBody);
			this.Controls.Add(this.labelMessageCaption);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "PopUpWindowWaiting";
			this.ShowInTaskbar = false;
			this.StartPosition =System.Windows.Forms.FormStartPosition.CenterScreen;
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Toggles the slide thread: it starts one when none is recorded, and otherwise aborts any
		/// running thread and clears it without starting a new one.
		/// </summary>
		public void ShowMe()
		{
			try
			{
				// Read once, as HideMe on another thread may clear it at any moment.
				Thread runningThread=secondThread;
				if(runningThread==null)
				{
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
				MessageBox.Show("Please restart the application. If problem still persist download and run program again","Error is occure. System resourses are not enought");
				secondThread=null;
			}
		}
		
		/// <summary>
		/// After sliding up 6 pixels per step, the thread keeps repainting every 50 ms and
		/// re-asserts its z-order next to the taskbar. It does this until HideMe sets the flag,
		/// which is never reset, so an instance cannot be shown again once hidden.
		/// </summary>
		private void ShowMe_Threading()
		{
			// The window was made on the thread that built this form, so that thread shows, moves,
			// repaints and closes it: Mono's forms break when two threads change one window at once.
			this.Invoke(new MethodInvoker(delegate
			{
				//The most top form location when access to him become accessible 			
				this.Location = new Point(screenXRezolution-this.Width, screenYRezolution);
				//Brind upper window in fron of the TaskBar
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);

				this.Show();
			}));

			//Attach this window to the right down corner of the screen
			for(int i=0;i<this.Height;i=i+6)	
			{
				this.Invoke(new MethodInvoker(delegate { this.Location = new Point(this.Location.X, screenYRezolution-i); this.Refresh(); }));
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);					
			}

			while(!flagWorkingDuringRefreshingInternetOptions)
			{
				Thread.Sleep(50);
				this.Invoke(new MethodInvoker(this.Refresh));
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);					
			}
			
		}
		/// <summary>
		/// Runs on the caller's thread. Setting the flag first ends the keep-alive loop, and the
		/// slide down uses the same 6-pixel step and the stored resting Y.
		/// </summary>
		public void HideMe()
		{
			flagWorkingDuringRefreshingInternetOptions=true;
			// The keep-alive loop ends before the form is moved and closed, so it never reaches
			// the handle of a closed form.
			if(secondThread!=null)
				secondThread.Join();

			//Detach this window from the right down corner of the screen	
			for(int i=this.Height;i>0;i=i-6)
			{
				this.Invoke(new MethodInvoker(delegate { this.Location = new Point(this.Location.X, screenYRezolution-i); this.Refresh(); }));
				Win32Api.SetWindowPos(this.Handle,hWndTaskBar,this.Location.X,this.Location.Y,this.Size.Width,this.Size.Height,0x0040);					
			}

			secondThread=null;
			this.Invoke(new MethodInvoker(this.Close));
		}

		/// <summary>
		/// While a slide thread is recorded, a close is refused: only HideMe, which ends that thread
		/// and clears it first, closes the pop-up, so the thread never reaches a closed form.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			if(secondThread!=null)
				e.Cancel=true;
			base.OnClosing(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			// The gradient is inset 5 pixels on the left and top and 4 on the right and bottom. A
			// new Random per paint means colours change on every 50 ms refresh.
			Rectangle GradientRect=this.ClientRectangle;
			GradientRect.Height=GradientRect.Height-9;
			GradientRect.Width=GradientRect.Width-9;
			GradientRect.X=GradientRect.X+5;
			GradientRect.Y=GradientRect.Y+5;
			Random RandomColor = new Random();
			
			if(RandomColor.Next(0,2)==0)
			{
				System.Drawing.Drawing2D.GraphicsPath GPath=new System.Drawing.Drawing2D.GraphicsPath();
				GPath.AddRectangle(GradientRect);

				System.Drawing.Drawing2D.PathGradientBrush GpBrush = new System.Drawing.Drawing2D.PathGradientBrush(GPath);
				GpBrush.CenterColor= Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256));
					
				Color[] SurroundColors = {Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
											 Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
											 Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256)),
											 Color.FromArgb(RandomColor.Next(0,256),RandomColor.Next(0,256),RandomColor.Next(0,256))							 
										  };		
				GpBrush.SurroundColors=SurroundColors;

				e.Graphics.FillRectangle(GpBrush,GradientRect);
			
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

using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace BrowseSafetly
{
	/// <summary>
	/// The About dialog: the program's name and version, and an OK button that closes it.
	/// </summary>
	public class About : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label labelProgramName;
		private System.Windows.Forms.Label labelVersion;
		private System.Windows.Forms.Button buttonOK;

		private System.ComponentModel.Container components = null;

		public About()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			labelVersion.Text="Version "+Application.ProductVersion;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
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
			this.labelProgramName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelProgramName
			// 
			this.labelProgramName.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
			this.labelProgramName.Location = new System.Drawing.Point(12, 12);
			this.labelProgramName.Name = "labelProgramName";
			this.labelProgramName.Size = new System.Drawing.Size(200, 16);
			this.labelProgramName.TabIndex = 0;
			this.labelProgramName.Text = "BrowseSafetly";
			this.labelProgramName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labelVersion
			// 
			this.labelVersion.Font = new System.Drawing.Font("Tahoma", 9F);
			this.labelVersion.Location = new System.Drawing.Point(12, 34);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(200, 16);
			this.labelVersion.TabIndex = 1;
			this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(75, 60);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 2;
			this.buttonOK.Text = "OK";
			// 
			// About
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(224, 95);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelProgramName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "About";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.ResumeLayout(false);

		}
		#endregion
	}
}

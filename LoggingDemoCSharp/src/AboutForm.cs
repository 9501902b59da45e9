/*
 * Defines a fixed-size About dialog with a title, a description and an OK button that closes it
 * with DialogResult.OK, also triggered by Enter.
 */
using System;
using System.Windows.Forms;

namespace LoggingDemoCSharp
{
	/// <summary>
	/// The Help > About dialog.
	/// </summary>
	public class AboutForm : System.Windows.Forms.Form
	{
		internal System.Windows.Forms.Label LabelTitle;
		internal System.Windows.Forms.Label LabelDescription;
		internal System.Windows.Forms.Button btnOK;

		public AboutForm()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.LabelTitle = new System.Windows.Forms.Label();
			this.LabelDescription = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// LabelTitle
			// 
			this.LabelTitle.Location = new System.Drawing.Point(16, 16);
			this.LabelTitle.Name = "LabelTitle";
			this.LabelTitle.Size = new System.Drawing.Size(288, 16);
			this.LabelTitle.TabIndex = 0;
			this.LabelTitle.Text = "ITLogDemo for C#";
			// 
			// LabelDescription
			// 
			this.LabelDescription.Location = new System.Drawing.Point(16, 40);
			this.LabelDescription.Name = "LabelDescription";
			this.LabelDescription.Size = new System.Drawing.Size(288, 32);
			this.LabelDescription.TabIndex = 1;
			this.LabelDescription.Text = "Demonstrates the ITLogLib logging library.";
			// 
			// btnOK
			// 
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(120, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(80, 24);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "OK";
			// 
			// AboutForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(320, 116);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.LabelTitle, this.LabelDescription, this.btnOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);
		}
	}
}

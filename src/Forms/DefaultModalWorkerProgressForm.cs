/*
 * Default progress view that ModalWorker shows when given neither a form nor a form type: a
 * centred message label above a bottom progress bar, driven by a ProgressChanged subscription made
 * in InitializeComponent.
 */
using System.Drawing;


using System.Windows.Forms;
using System.ComponentModel;

using Nemesis.UI.Components;

namespace Nemesis.UI.Forms
{
	/// <summary>
	/// Форма, в которой по умолчанию отображается ход процесса выполнения операции.
	/// </summary>
	[ToolboxItem(false)]
	internal class DefaultModalWorkerProgressForm : ModalWorkerProgressForm
	{
		public DefaultModalWorkerProgressForm()
		{
			InitializeComponent();
		}

		private void DefaultModalWorkerProgressForm_ProgressChanged(object sender, ModalWorkerProgressChangedEventArgs e)
		{
			// A percentage switches the bar to blocks showing that value, which must lie in the
			// bar's default 0–100 range; without one the bar runs as a marquee. The message is
			// copied each time, even when null.
			if (e.ProgressPercentage != null)
			{
				progressBar1.Style = ProgressBarStyle.Blocks;
				progressBar1.Value = (int)e.ProgressPercentage;
			}
			else
			{
				progressBar1.Style = ProgressBarStyle.Marquee;
			}

			lblProgress.Text = e.ProgressMessage;
		}

		#region Windows Form Designer generated code

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.lblProgress = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.progressBar1.Location = new System.Drawing.Point(1, 86);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(335, 12);
			this.progressBar1.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
			this.progressBar1.TabIndex = 0;
			// 
			// lblProgress
			// 
			this.lblProgress.BackColor = System.Drawing.Color.Transparent;
			this.lblProgress.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblProgress.Location = new System.Drawing.Point(1, 16);
			this.lblProgress.Name = "lblProgress";
			this.lblProgress.Size = new System.Drawing.Size(335, 70);
			this.lblProgress.TabIndex = 2;
			this.lblProgress.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// DefaultModalWorkerProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lblProgress);
			this.Controls.Add(this.progressBar1);
			this.Name = "DefaultModalWorkerProgressForm";
			this.Size = new System.Drawing.Size(337, 99);
			this.TitleText = "Фоновая операция";
			this.ProgressChanged += new Nemesis.UI.Components.ModalWorkerProgressChangedEventHandler(this.DefaultModalWorkerProgressForm_ProgressChanged);
			this.ResumeLayout(false);

		}
		#endregion

		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label lblProgress;
	}
}

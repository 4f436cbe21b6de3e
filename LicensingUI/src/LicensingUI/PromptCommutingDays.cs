/*
 * Asks the user how many days to check out a license, from 1 to LicenseDetails.MaxCommuteDays.
 * OnLoad widens the control's limits so that out-of-range entries reach the ValueChanged handler,
 * which warns and resets the value to 1. OK closes the dialog only for an in-range value, after
 * which callers read NumCommuteDays.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace LicensingUI
{
	public class PromptCommutingDays : Form
	{
		private System.Windows.Forms.Label label_info;
		private System.Windows.Forms.NumericUpDown numericUpDown_numDays;
		private System.Windows.Forms.Button button_ok;
		private System.ComponentModel.IContainer components = null;

		public int NumCommuteDays
		{
			get
			{
				return Convert.ToInt32(numericUpDown_numDays.Value);
			}
		}
		public PromptCommutingDays()
		{
			InitializeComponent();
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// The designer text ends with "up to ", so a maximum of 5 makes the label end "up to 5
			// days."
			label_info.Text = label_info.Text + LicenseDetails.MaxCommuteDays.ToString() + " days.";
			// Widening the limits instead of clamping lets the ValueChanged check see the typed
			// value and show its warning.
			numericUpDown_numDays.Minimum = Decimal.MinValue;
			numericUpDown_numDays.Maximum = Decimal.MaxValue;
		}

		private void button_ok_Click(object sender, EventArgs e)
		{
			int numCommuteDays = NumCommuteDays;
			// An out-of-range value leaves DialogResult unset, so the form stays open.
			if (numCommuteDays >= 1 && numCommuteDays <= LicenseDetails.MaxCommuteDays)
				this.DialogResult = DialogResult.OK;
		}		

		private void numericUpDown_numDays_ValueChanged(object sender, EventArgs e)
		{
			if (numericUpDown_numDays.Value < 1 || numericUpDown_numDays.Value > LicenseDetails.MaxCommuteDays)
			{
				//minimal warning message
				System.Windows.Forms.MessageBox.Show($"An invalid amount of commuter days was selected to check out a seat for {ApplicationDetails.FeatureName}. The number of days to check out a license must be between 1 and {LicenseDetails.MaxCommuteDays}. Please try again. {Environment.NewLine}{Environment.NewLine}For assistance, please visit our online support center and refer to Error Code 5007.", "Warning", MessageBoxButtons.OK);
				numericUpDown_numDays.Value = 1;
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.label_info = new System.Windows.Forms.Label();
			this.numericUpDown_numDays = new System.Windows.Forms.NumericUpDown();
			this.button_ok = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_numDays)).BeginInit();
			this.SuspendLayout();
			// 
			// label_info
			// 
			this.label_info.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label_info.Location = new System.Drawing.Point(13, 13);
			this.label_info.Name = "label_info";
			this.label_info.Size = new System.Drawing.Size(264, 48);
			this.label_info.TabIndex = 0;
			this.label_info.Text = "Please choose how many days to check out a license.  You may check out a license " +
    "for up to ";
			// 
			// numericUpDown_numDays
			// 
			this.numericUpDown_numDays.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.numericUpDown_numDays.Location = new System.Drawing.Point(16, 64);
			this.numericUpDown_numDays.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_numDays.Name = "numericUpDown_numDays";
			this.numericUpDown_numDays.Size = new System.Drawing.Size(256, 22);
			this.numericUpDown_numDays.TabIndex = 1;
			this.numericUpDown_numDays.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_numDays.ValueChanged += new System.EventHandler(this.numericUpDown_numDays_ValueChanged);
			// 
			// button_ok
			// 
			this.button_ok.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button_ok.Location = new System.Drawing.Point(197, 100);
			this.button_ok.Name = "button_ok";
			this.button_ok.Size = new System.Drawing.Size(75, 23);
			this.button_ok.TabIndex = 2;
			this.button_ok.Text = "OK";
			this.button_ok.UseVisualStyleBackColor = true;
			this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
			// 
			// PromptCommutingDays
			// 
			this.AcceptButton = this.button_ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(284, 135);
			this.Controls.Add(this.button_ok);
			this.Controls.Add(this.numericUpDown_numDays);
			this.Controls.Add(this.label_info);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Name = "PromptCommutingDays";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Days to Check Out";
			this.Load += new System.EventHandler(this.OnLoad);
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_numDays)).EndInit();
			this.ResumeLayout(false);

		}
	}
}

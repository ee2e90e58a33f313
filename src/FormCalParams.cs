/*
 * Lets the user view and edit four calibration values (force scale and offset, distance scale and
 * offset), which are read from and written back to AppRegistry as strings. Load fills the text
 * boxes and then clears the change flag. Any later edit sets the flag. OK asks for confirmation
 * only when the flag is set, and saves all four boxes on Yes. Without calibration rights the
 * values are shown read-only.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace McSnapper
{
	/// <summary>
	/// Summary description for FormCalParams.
	/// </summary>
	public class FormCalParams : System.Windows.Forms.Form
	{

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private System.Windows.Forms.GroupBox groupForce;
		private System.Windows.Forms.TextBox textBoxForceScale;
		private System.Windows.Forms.Label labelForceOffset;
		private System.Windows.Forms.Label labelForceScale;
		private System.Windows.Forms.TextBox textBoxForceOffset;
		private System.Windows.Forms.Label labelForceOffsetlbf;
		private System.Windows.Forms.Label labelForceMVperLB;
		private System.Windows.Forms.GroupBox groupBoxDistance;
		private System.Windows.Forms.Label labelDistanceOffsetInch;
		private System.Windows.Forms.Label labelDistanceV;
		private System.Windows.Forms.TextBox textBoxDistanceOffset;
		private System.Windows.Forms.TextBox textBoxDistanceScale;
		private System.Windows.Forms.Label labelDistanceOffset;
		private System.Windows.Forms.Label labelDistanceScale;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Label labelReadOnly;

		/// <summary>
		/// Set by any text box edit and cleared at the end of Load; it decides whether OK needs a
		/// confirmation and a save.
		/// </summary>
		private bool bValuesChanged;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormCalParams));
			this.groupForce = new System.Windows.Forms.GroupBox();
			this.labelForceOffsetlbf = new System.Windows.Forms.Label();
			this.labelForceMVperLB = new System.Windows.Forms.Label();
			this.textBoxForceOffset = new System.Windows.Forms.TextBox();
			this.textBoxForceScale = new System.Windows.Forms.TextBox();
			this.labelForceOffset = new System.Windows.Forms.Label();
			this.labelForceScale = new System.Windows.Forms.Label();
			this.groupBoxDistance = new System.Windows.Forms.GroupBox();
			this.labelDistanceOffsetInch = new System.Windows.Forms.Label();
			this.labelDistanceV = new System.Windows.Forms.Label();
			this.textBoxDistanceOffset = new System.Windows.Forms.TextBox();
			this.textBoxDistanceScale = new System.Windows.Forms.TextBox();
			this.labelDistanceOffset = new System.Windows.Forms.Label();
			this.labelDistanceScale = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.labelReadOnly = new System.Windows.Forms.Label();
			this.groupForce.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupForce
			// 
			this.groupForce.Controls.Add(this.labelForceOffsetlbf);
			this.groupForce.Controls.Add(this.labelForceMVperLB);
			this.groupForce.Controls.Add(this.textBoxForceOffset);
			this.groupForce.Controls.Add(this.textBoxForceScale);
			this.groupForce.Controls.Add(this.labelForceOffset);
			this.groupForce.Controls.Add(this.labelForceScale);
			this.groupForce.Location = new System.Drawing.Point(12, 6);
			this.groupForce.Name = "groupForce";
			this.groupForce.Size = new System.Drawing.Size(189, 85);
			this.groupForce.TabIndex = 0;
			this.groupForce.TabStop = false;
			this.groupForce.Text = "Force";
			// 
			// labelForceOffsetlbf
			// 
			this.labelForceOffsetlbf.AutoSize = true;
			this.labelForceOffsetlbf.Location = new System.Drawing.Point(141, 52);
			this.labelForceOffsetlbf.Name = "labelForceOffsetlbf";
			this.labelForceOffsetlbf.Size = new System.Drawing.Size(18, 13);
			this.labelForceOffsetlbf.TabIndex = 5;
			this.labelForceOffsetlbf.Text = "lbf";
			// 
			// labelForceMVperLB
			// 
			this.labelForceMVperLB.AutoSize = true;
			this.labelForceMVperLB.Location = new System.Drawing.Point(141, 25);
			this.labelForceMVperLB.Name = "labelForceMVperLB";
			this.labelForceMVperLB.Size = new System.Drawing.Size(38, 13);
			this.labelForceMVperLB.TabIndex = 2;
			this.labelForceMVperLB.Text = "mV/lbf";
			// 
			// textBoxForceOffset
			// 
			this.textBoxForceOffset.Location = new System.Drawing.Point(64, 48);
			this.textBoxForceOffset.Name = "textBoxForceOffset";
			this.textBoxForceOffset.Size = new System.Drawing.Size(75, 20);
			this.textBoxForceOffset.TabIndex = 4;
			this.textBoxForceOffset.TextChanged += new System.EventHandler(this.textBoxForceOffset_TextChanged);
			// 
			// textBoxForceScale
			// 
			this.textBoxForceScale.Location = new System.Drawing.Point(64, 21);
			this.textBoxForceScale.Name = "textBoxForceScale";
			this.textBoxForceScale.Size = new System.Drawing.Size(75, 20);
			this.textBoxForceScale.TabIndex = 1;
			this.textBoxForceScale.TextChanged += new System.EventHandler(this.textBoxForceScale_TextChanged);
			// 
			// labelForceOffset
			// 
			this.labelForceOffset.AutoSize = true;
			this.labelForceOffset.Location = new System.Drawing.Point(23, 52);
			this.labelForceOffset.Name = "labelForceOffset";
			this.labelForceOffset.Size = new System.Drawing.Size(38, 13);
			this.labelForceOffset.TabIndex = 3;
			this.labelForceOffset.Text = "Offset:";
			this.labelForceOffset.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelForceScale
			// 
			this.labelForceScale.AutoSize = true;
			this.labelForceScale.Location = new System.Drawing.Point(24, 24);
			this.labelForceScale.Name = "labelForceScale";
			this.labelForceScale.Size = new System.Drawing.Size(37, 13);
			this.labelForceScale.TabIndex = 0;
			this.labelForceScale.Text = "Scale:";
			this.labelForceScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// groupBoxDistance
			// 
			this.groupBoxDistance.Location = new System.Drawing.Point(12, 104);
			this.groupBoxDistance.Name = "groupBoxDistance";
			this.groupBoxDistance.Size = new System.Drawing.Size(189, 85);
			this.groupBoxDistance.TabIndex = 1;
			this.groupBoxDistance.TabStop = false;
			this.groupBoxDistance.Text = "Distance";
			// 
			// labelDistanceOffsetInch
			// 
			this.labelDistanceOffsetInch.AutoSize = true;
			this.labelDistanceOffsetInch.Location = new System.Drawing.Point(153, 159);
			this.labelDistanceOffsetInch.Name = "labelDistanceOffsetInch";
			this.labelDistanceOffsetInch.Size = new System.Drawing.Size(15, 13);
			this.labelDistanceOffsetInch.TabIndex = 7;
			this.labelDistanceOffsetInch.Text = "in";
			// 
			// labelDistanceV
			// 
			this.labelDistanceV.AutoSize = true;
			this.labelDistanceV.Location = new System.Drawing.Point(153, 132);
			this.labelDistanceV.Name = "labelDistanceV";
			this.labelDistanceV.Size = new System.Drawing.Size(27, 13);
			this.labelDistanceV.TabIndex = 4;
			this.labelDistanceV.Text = "V/in";
			// 
			// textBoxDistanceOffset
			// 
			this.textBoxDistanceOffset.Location = new System.Drawing.Point(76, 155);
			this.textBoxDistanceOffset.Name = "textBoxDistanceOffset";
			this.textBoxDistanceOffset.Size = new System.Drawing.Size(75, 20);
			this.textBoxDistanceOffset.TabIndex = 6;
			this.textBoxDistanceOffset.TextChanged += new System.EventHandler(this.textBoxDistanceOffset_TextChanged);
			// 
			// textBoxDistanceScale
			// 
			this.textBoxDistanceScale.Location = new System.Drawing.Point(76, 128);
			this.textBoxDistanceScale.Name = "textBoxDistanceScale";
			this.textBoxDistanceScale.Size = new System.Drawing.Size(75, 20);
			this.textBoxDistanceScale.TabIndex = 3;
			this.textBoxDistanceScale.TextChanged += new System.EventHandler(this.textBoxDistanceScale_TextChanged);
			// 
			// labelDistanceOffset
			// 
			this.labelDistanceOffset.AutoSize = true;
			this.labelDistanceOffset.Location = new System.Drawing.Point(35, 159);
			this.labelDistanceOffset.Name = "labelDistanceOffset";
			this.labelDistanceOffset.Size = new System.Drawing.Size(38, 13);
			this.labelDistanceOffset.TabIndex = 5;
			this.labelDistanceOffset.Text = "Offset:";
			this.labelDistanceOffset.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// labelDistanceScale
			// 
			this.labelDistanceScale.AutoSize = true;
			this.labelDistanceScale.Location = new System.Drawing.Point(36, 131);
			this.labelDistanceScale.Name = "labelDistanceScale";
			this.labelDistanceScale.Size = new System.Drawing.Size(37, 13);
			this.labelDistanceScale.TabIndex = 2;
			this.labelDistanceScale.Text = "Scale:";
			this.labelDistanceScale.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.None;
			this.buttonOK.Location = new System.Drawing.Point(12, 212);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 8;
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(126, 212);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 0;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// labelReadOnly
			// 
			this.labelReadOnly.AutoSize = true;
			this.labelReadOnly.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelReadOnly.ForeColor = System.Drawing.Color.Red;
			this.labelReadOnly.Location = new System.Drawing.Point(30, 191);
			this.labelReadOnly.Name = "labelReadOnly";
			this.labelReadOnly.Size = new System.Drawing.Size(156, 13);
			this.labelReadOnly.TabIndex = 9;
			this.labelReadOnly.Text = "(User account: Read-only)";
			this.labelReadOnly.Visible = false;
			// 
			// FormCalParams
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(217, 252);
			this.ControlBox = false;
			this.Controls.Add(this.labelReadOnly);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.labelDistanceOffsetInch);
			this.Controls.Add(this.labelDistanceV);
			this.Controls.Add(this.textBoxDistanceOffset);
			this.Controls.Add(this.textBoxDistanceScale);
			this.Controls.Add(this.labelDistanceOffset);
			this.Controls.Add(this.labelDistanceScale);
			this.Controls.Add(this.groupBoxDistance);
			this.Controls.Add(this.groupForce);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormCalParams";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Calibration Parameters";
			this.Load += new System.EventHandler(this.FormCalParams_Load);
			this.groupForce.ResumeLayout(false);
			this.groupForce.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private AppRegistry theRegistry = new AppRegistry();

		public FormCalParams()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Without calibration rights, OK and all four boxes are disabled, so Cancel is the
			// only way out and nothing can be saved.
			if (!theRegistry.bCanCalibrate)
			{
				this.buttonOK.Enabled = false;
				this.textBoxDistanceOffset.Enabled = false;
				this.textBoxDistanceScale.Enabled = false;
				this.textBoxForceOffset.Enabled = false;
				this.textBoxForceScale.Enabled = false;
				this.labelReadOnly.Visible = true;
			}
		}
		private void FormCalParams_Load(object sender, System.EventArgs e)
		{
			textBoxForceScale.Text = theRegistry.strMillivoltsPerPound;
			textBoxForceOffset.Text = theRegistry.strOffsetInPoundForce;
			textBoxDistanceScale.Text = theRegistry.strVoltsPerInch;
			textBoxDistanceOffset.Text = theRegistry.strOffsetInInch;

			// Must come after the four assignments: setting Text fires the TextChanged handlers,
			// which would otherwise mark the untouched loaded values as changed.
			bValuesChanged = false;
		}
		private void buttonOK_Click(object sender, System.EventArgs e)
		{
			// With no edits, OK just closes and nothing is written back.
			if (bValuesChanged)
			{
				DialogResult res = MessageBox.Show("Changing calibration parameters affect test results.\n\nAre you sure you want to proceed?", 
					"Please confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
				if (res == DialogResult.Yes)
				{
					// All four boxes are written back together as the text they hold, including
					// those the user did not touch.
					theRegistry.strMillivoltsPerPound = textBoxForceScale.Text;
					theRegistry.strOffsetInPoundForce = textBoxForceOffset.Text;
					theRegistry.strVoltsPerInch = textBoxDistanceScale.Text;
					theRegistry.strOffsetInInch = textBoxDistanceOffset.Text;
				}
				else
				{
					// Nothing was saved, so the dialog stays open for another change or Cancel.
					return;
				}
			}
			// buttonOK's own DialogResult is None, so only this assignment closes the dialog with
			// OK.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Each of the four handlers only raises the change flag; typing a value back to what it
		/// was still counts as a change.
		/// </summary>
		private void textBoxForceScale_TextChanged(object sender, System.EventArgs e)
		{
			bValuesChanged = true;
		}

		private void textBoxForceOffset_TextChanged(object sender, System.EventArgs e)
		{
			bValuesChanged = true;
		}

		private void textBoxDistanceScale_TextChanged(object sender, System.EventArgs e)
		{
			bValuesChanged = true;
		}

		private void textBoxDistanceOffset_TextChanged(object sender, System.EventArgs e)
		{
			bValuesChanged = true;
		}
	}
}

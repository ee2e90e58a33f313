/*
 * Collects the input for a batch report run: a report title, a folder for CSV output and a list of
 * input files. On load, the folder box is filled from the CSV location stored in AppRegistry, and
 * choosing a folder writes it back there. Select Files opens a multi-select dialog that starts in
 * the registry's save location. Any result other than Cancel sets bFilesSelected, adds the chosen
 * paths to aListFileNames, sorts the list and closes the form, so callers read these public fields
 * afterwards.
 */
using System;
using System.IO;  
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;

namespace McSnapper
{
	public class FormBatchWizard : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.GroupBox groupBoxBatchFileTypes;
		private System.Windows.Forms.Button buttonSelectFile;
		private System.Windows.Forms.Button buttonCancel;
		public System.Windows.Forms.OpenFileDialog openFileDialogBatchWizard;
		public System.Windows.Forms.CheckBox checkBoxCSVfile;
		public System.Windows.Forms.CheckBox checkBoxPDFfile;
		private System.Windows.Forms.Label labelReportTitle;
		public System.Windows.Forms.TextBox textBoxReportTitle;
		private System.Windows.Forms.Label labelCSVfileLocation;
		private System.Windows.Forms.Button buttonCSVfileLoc;
		private System.Windows.Forms.FolderBrowserDialog CSVfolderBrowserDialog;
		public System.Windows.Forms.TextBox textBoxFolderLocation;
		/// <summary>
		/// Stays false if the form is closed with Cancel.
		/// </summary>
		public bool bFilesSelected = false;
		/// <summary>
		/// Holds path strings sorted with the default comparer.
		/// </summary>
		public System.Collections.ArrayList aListFileNames = new System.Collections.ArrayList();
		AppRegistry theRegistry = new AppRegistry();

		public FormBatchWizard()
		{
			InitializeComponent();
			ProcessCheckBoxes();
		}

		/// <summary>
		/// Enables Select Files only while at least one output box is checked; both start checked,
		/// so the constructor call leaves it enabled.
		/// </summary>
		private void ProcessCheckBoxes()
		{
			buttonSelectFile.Enabled = false;
			if(checkBoxPDFfile.Checked == true )
				buttonSelectFile.Enabled = true;
			else if(checkBoxCSVfile.Checked == true)
				buttonSelectFile.Enabled = true;
		}

		private void buttonSelectFile_Click(object sender, System.EventArgs e)
		{
			// Trimmed here so callers read the cleaned title after the form closes.
			textBoxReportTitle.Text = textBoxReportTitle.Text.Trim();

			OpenFileDialog theOpenFileDialog = new OpenFileDialog();
			theOpenFileDialog.Filter         = "McSnapper Files (*.mcs)|*.mcs|McSnap! Files (*.afd)|*.afd";
			theOpenFileDialog.InitialDirectory   = theRegistry.FileSaveLocation;
			theOpenFileDialog.Multiselect  = true;

			DialogResult dr             = theOpenFileDialog.ShowDialog();
			if(dr != DialogResult.Cancel)
			{
				bFilesSelected = true;
				aListFileNames.AddRange(theOpenFileDialog.FileNames);

				// Sorts the whole list, including any entries already present.
				aListFileNames.Sort();
				this.Close();
			}
		}

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}

		private void checkBoxPDFfile_CheckedChanged(object sender, System.EventArgs e)
		{
			ProcessCheckBoxes();
		}

		private void checkBoxCSVfile_CheckedChanged(object sender, System.EventArgs e)
		{
			ProcessCheckBoxes();
		}

		private void buttonCSVfileLoc_Click(object sender, System.EventArgs e)
		{
			CSVfolderBrowserDialog.SelectedPath = textBoxFolderLocation.Text;
			DialogResult result = CSVfolderBrowserDialog.ShowDialog();
			if(result == DialogResult.OK)
			{
				textBoxFolderLocation.Text = CSVfolderBrowserDialog.SelectedPath;
				theRegistry.CSVfileLocation	= CSVfolderBrowserDialog.SelectedPath;
				// Puts the caret at the end so the tail of a long path stays in view.
				textBoxFolderLocation.Select(textBoxFolderLocation.Text.Length, 0);
			}
		}

		private void FormBatchWizard_Load(object sender, System.EventArgs e)
		{
			textBoxFolderLocation.Text = theRegistry.CSVfileLocation;
			textBoxFolderLocation.Select(textBoxFolderLocation.Text.Length, 0);
		}

		#region Windows Form Designer generated code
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
		/// <summary>
		/// The group box and both check boxes are created hidden but keep their checked state,
		/// which ProcessCheckBoxes reads.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBatchWizard));
			this.openFileDialogBatchWizard = new System.Windows.Forms.OpenFileDialog();
			this.groupBoxBatchFileTypes = new System.Windows.Forms.GroupBox();
			this.checkBoxCSVfile = new System.Windows.Forms.CheckBox();
			this.checkBoxPDFfile = new System.Windows.Forms.CheckBox();
			this.buttonSelectFile = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.textBoxReportTitle = new System.Windows.Forms.TextBox();
			this.labelReportTitle = new System.Windows.Forms.Label();
			this.labelCSVfileLocation = new System.Windows.Forms.Label();
			this.textBoxFolderLocation = new System.Windows.Forms.TextBox();
			this.buttonCSVfileLoc = new System.Windows.Forms.Button();
			this.CSVfolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.groupBoxBatchFileTypes.SuspendLayout();
			this.SuspendLayout();
			// 
			// openFileDialogBatchWizard
			// 
			this.openFileDialogBatchWizard.FileName = "openFileDialog1";
			this.openFileDialogBatchWizard.Filter = "McSanpper Files|*.mcs;*.afd";
			this.openFileDialogBatchWizard.Multiselect = true;
			// 
			// groupBoxBatchFileTypes
			// 
			this.groupBoxBatchFileTypes.Controls.Add(this.checkBoxCSVfile);
			this.groupBoxBatchFileTypes.Controls.Add(this.checkBoxPDFfile);
			this.groupBoxBatchFileTypes.Location = new System.Drawing.Point(74, 143);
			this.groupBoxBatchFileTypes.Name = "groupBoxBatchFileTypes";
			this.groupBoxBatchFileTypes.Size = new System.Drawing.Size(105, 88);
			this.groupBoxBatchFileTypes.TabIndex = 0;
			this.groupBoxBatchFileTypes.TabStop = false;
			this.groupBoxBatchFileTypes.Text = "Output File Types";
			this.groupBoxBatchFileTypes.Visible = false;
			// 
			// checkBoxCSVfile
			// 
			this.checkBoxCSVfile.AutoSize = true;
			this.checkBoxCSVfile.Checked = true;
			this.checkBoxCSVfile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCSVfile.Location = new System.Drawing.Point(22, 54);
			this.checkBoxCSVfile.Name = "checkBoxCSVfile";
			this.checkBoxCSVfile.Size = new System.Drawing.Size(66, 17);
			this.checkBoxCSVfile.TabIndex = 1;
			this.checkBoxCSVfile.Text = "CSV File";
			this.checkBoxCSVfile.UseVisualStyleBackColor = true;
			this.checkBoxCSVfile.Visible = false;
			this.checkBoxCSVfile.CheckedChanged += new System.EventHandler(this.checkBoxCSVfile_CheckedChanged);
			// 
			// checkBoxPDFfile
			// 
			this.checkBoxPDFfile.AutoSize = true;
			this.checkBoxPDFfile.Checked = true;
			this.checkBoxPDFfile.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxPDFfile.Location = new System.Drawing.Point(22, 30);
			this.checkBoxPDFfile.Name = "checkBoxPDFfile";
			this.checkBoxPDFfile.Size = new System.Drawing.Size(66, 17);
			this.checkBoxPDFfile.TabIndex = 0;
			this.checkBoxPDFfile.Text = "PDF File";
			this.checkBoxPDFfile.UseVisualStyleBackColor = true;
			this.checkBoxPDFfile.Visible = false;
			this.checkBoxPDFfile.CheckedChanged += new System.EventHandler(this.checkBoxPDFfile_CheckedChanged);
			// 
			// buttonSelectFile
			// 
			this.buttonSelectFile.Location = new System.Drawing.Point(21, 114);
			this.buttonSelectFile.Name = "buttonSelectFile";
			this.buttonSelectFile.Size = new System.Drawing.Size(92, 23);
			this.buttonSelectFile.TabIndex = 4;
			this.buttonSelectFile.Text = "Select Files...";
			this.buttonSelectFile.UseVisualStyleBackColor = true;
			this.buttonSelectFile.Click += new System.EventHandler(this.buttonSelectFile_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(168, 114);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// textBoxReportTitle
			// 
			this.textBoxReportTitle.Location = new System.Drawing.Point(21, 79);
			this.textBoxReportTitle.MaxLength = 40;
			this.textBoxReportTitle.Name = "textBoxReportTitle";
			this.textBoxReportTitle.Size = new System.Drawing.Size(222, 20);
			this.textBoxReportTitle.TabIndex = 3;
			// 
			// labelReportTitle
			// 
			this.labelReportTitle.AutoSize = true;
			this.labelReportTitle.Location = new System.Drawing.Point(20, 64);
			this.labelReportTitle.Name = "labelReportTitle";
			this.labelReportTitle.Size = new System.Drawing.Size(65, 13);
			this.labelReportTitle.TabIndex = 3;
			this.labelReportTitle.Text = "Report Title:";
			// 
			// labelCSVfileLocation
			// 
			this.labelCSVfileLocation.AutoSize = true;
			this.labelCSVfileLocation.Location = new System.Drawing.Point(20, 13);
			this.labelCSVfileLocation.Name = "labelCSVfileLocation";
			this.labelCSVfileLocation.Size = new System.Drawing.Size(94, 13);
			this.labelCSVfileLocation.TabIndex = 0;
			this.labelCSVfileLocation.Text = "CSV File Location:";
			// 
			// textBoxFolderLocation
			// 
			this.textBoxFolderLocation.Location = new System.Drawing.Point(23, 30);
			this.textBoxFolderLocation.Name = "textBoxFolderLocation";
			this.textBoxFolderLocation.Size = new System.Drawing.Size(184, 20);
			this.textBoxFolderLocation.TabIndex = 6;
			this.textBoxFolderLocation.WordWrap = false;
			// 
			// buttonCSVfileLoc
			// 
			this.buttonCSVfileLoc.Location = new System.Drawing.Point(213, 28);
			this.buttonCSVfileLoc.Name = "buttonCSVfileLoc";
			this.buttonCSVfileLoc.Size = new System.Drawing.Size(30, 23);
			this.buttonCSVfileLoc.TabIndex = 7;
			this.buttonCSVfileLoc.Text = "...";
			this.buttonCSVfileLoc.UseVisualStyleBackColor = true;
			this.buttonCSVfileLoc.Click += new System.EventHandler(this.buttonCSVfileLoc_Click);
			// 
			// FormBatchWizard
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(262, 157);
			this.ControlBox = false;
			this.Controls.Add(this.buttonCSVfileLoc);
			this.Controls.Add(this.textBoxFolderLocation);
			this.Controls.Add(this.labelCSVfileLocation);
			this.Controls.Add(this.labelReportTitle);
			this.Controls.Add(this.textBoxReportTitle);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSelectFile);
			this.Controls.Add(this.groupBoxBatchFileTypes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormBatchWizard";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Batch Report Wizard";
			this.Load += new System.EventHandler(this.FormBatchWizard_Load);
			this.groupBoxBatchFileTypes.ResumeLayout(false);
			this.groupBoxBatchFileTypes.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

	}
}

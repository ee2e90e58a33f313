/*
 * Runs one pull test or speed test driven by a hardware switch, then saves the captured samples to
 * a file. A 50 ms timer polls the switch. The first press starts continuous analog input, plus
 * synthetic analog outputs from a text file when those are enabled, and turns the form red.
 * Release, or reaching the sample count for SamplingDurationSeconds, stops everything and saves.
 * Saving builds the file name, fills the DataFile object from AppRegistry and NI_io, writes it and
 * closes the form. Callers read bDataAcquired and the file name fields afterwards, and Cancel
 * removes any file written.
 */
using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace McSnapper
{
	/// <summary>
	/// Summary description for formDataAcquisition.
	/// </summary>
	public class formDataAcquisition : System.Windows.Forms.Form
	{
		[Serializable()]
		public class FileObject
		{
			public string CouponID;
			public double[] dataAnalogIn;
		}

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		private double lastTestForce = 0;
		private double lastTestPosition = 0;

		private System.Collections.ArrayList aListTestForce = new System.Collections.ArrayList();
		private System.Collections.ArrayList aListTestPosition = new System.Collections.ArrayList();

		/// <summary>
		/// Used both as the timerDA period in milliseconds and as the step through the test lists
		/// per tick, so each tick skips ahead this many entries.
		/// </summary>
		private int DAoutputInterval = 10; // arrayList count divided by DAoutputInterval = roughly seconds for test
		private bool bGenerateTestDAout = false;

		/// <summary>
		/// Run length limit: acquisition stops once the input point count reaches SamplingRate
		/// times this value.
		/// </summary>
		private int SamplingDurationSeconds = 12; // ultimate this interval from an AppRegistry
		private NI_io NIio = new NI_io();

		private AppRegistry theRegistry = new AppRegistry();
		private DataFile dataFile = new DataFile();

		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Timer timerDA;
		private System.Windows.Forms.Label labelTestTime;
		private System.Windows.Forms.Timer timerReadDigitalInput;
		private System.Windows.Forms.Label labelDAprompt;

		/// <summary>
		/// True only after a file holding at least one force sample was written; Cancel clears it.
		/// </summary>
		public bool bDataAcquired = false;
		public string strFileNameWithPath;
		public string strFileNameOnly;

		/// <summary>
		/// Polling of the switch starts here, so the form is live from construction; bSpeedTest is
		/// reset here and must be set afterwards to take effect.
		/// </summary>
		public formDataAcquisition()
		{
			InitializeComponent();

			// initializations
			labelTestTime.Text="0\r\n" + "Second";
			bStartSwitchTriggered = false;

			timerReadDigitalInput.Interval = 50;
			timerReadDigitalInput.Enabled = true;

			bDataAcquired = false;
			bSpeedTest = false;

			// scale factors	Note: NIio.AnalogIn0 is pull force
							//  NIio.AnalogIn1 is pull distance
			MillivoltsPerPoundforForce = System.Convert.ToDouble(theRegistry.strMillivoltsPerPound);
			VoltsPerInchesForPosition = System.Convert.ToDouble(theRegistry.strVoltsPerInch);
			// offset factors
			MillivoltsOffsetforPoundForce = System.Convert.ToDouble(theRegistry.strOffsetInPoundForce) * MillivoltsPerPoundforForce;
			// Offsets are kept in sensor units: an offset of 5 lbf with a scale of 2 mV/lbf
			// becomes 10 mV, and the inch offset times V/in likewise gives volts.
			VoltsOffsetforInchPosition = System.Convert.ToDouble(theRegistry.strOffsetInInch) * VoltsPerInchesForPosition;

			if (bGenerateTestDAout)
			{
				ReadTestDataFile();
			}
		}

		private void StopAnalogIn0andSaveData()
		{
			// stop the task
			NIio.StopAnalogContIn0task();
			
			// open & save data
			string strCouponID = theRegistry.CouponID;
			// The sortable "s" format gives the date, a 'T', then the time with colons; the T
			// becomes a space for the stored timestamp.
			string strTimeStamp = System.DateTime.Now.ToString("s");
			strTimeStamp = strTimeStamp.Replace( 'T', ' ');
			
			dataFile.fileObject.strFileTimeStamp = dataFile.InvertString(strTimeStamp);

			strTimeStamp = strTimeStamp.Replace(':', '.'); // replace illegal chars : = 3A
			// Name is the coupon ID, a space, then the timestamp with dots in the time, ending in
			// .mcs.
			strFileNameOnly = strCouponID + " "+ strTimeStamp + ".mcs";
			strFileNameWithPath = theRegistry.FileSaveLocation + "\\" + strFileNameOnly;
			if (bSpeedTest)
			{
				// A speed test ignores the computed name and writes sp.tst in the user's History
				// folder.
				strFileNameWithPath = Environment.GetFolderPath(Environment.SpecialFolder.History) + "\\sp.tst";
			}
			bool isFileNameValid = false;
			// The FileInfo constructor throws for bad characters, over-long paths or unsupported
			// formats; only these three exception types mark the name invalid.
			try
			{
				// Determines if file name is valid
				new FileInfo(strFileNameWithPath);
				isFileNameValid = true;
			}
			catch (System.ArgumentException)
			{isFileNameValid = false;}
			catch (System.IO.PathTooLongException)
			{isFileNameValid = false;}
			catch (System.NotSupportedException)
			{isFileNameValid = false;}

			if( !isFileNameValid )
			{
				MessageBox.Show("Replacing file name with TimeStamp", "Invalid file name");

				// The fallback drops the coupon ID and keeps only the timestamp.
				strFileNameOnly = strTimeStamp + ".mcs";
				strFileNameWithPath = theRegistry.FileSaveLocation + "\\" + strFileNameOnly;
			}

			// Coupon and job details are stored only for a pull test; a speed test file carries
			// just the sampling data and calibration.
			if (!bSpeedTest)
			{
				dataFile.fileObject.CouponID = dataFile.InvertString(strCouponID);
				dataFile.fileObject.OperatorNumber = dataFile.InvertString(theRegistry.OperatorNumber);
				dataFile.fileObject.JobNumber = dataFile.InvertString(theRegistry.JobNumber);
				dataFile.fileObject.WallThickness = dataFile.InvertString(theRegistry.WallThickness);
				dataFile.fileObject.Width = dataFile.InvertString(theRegistry.Width);
				dataFile.fileObject.Notes = dataFile.InvertString(theRegistry.Notes);
			}
			dataFile.fileObject.NumDataPoints = NIio.AnalogInputdataPtCount;
			dataFile.fileObject.SamplingRate = NIio.SamplingRate;
			// The calibration values computed in the constructor are stored alongside NI_io's
			// sample lists.
			dataFile.fileObject.MillivoltsPerPoundforForce = MillivoltsPerPoundforForce;
			dataFile.fileObject.VoltsPerInchforPosition = VoltsPerInchesForPosition;
			dataFile.fileObject.MillivoltsOffsetforPoundForce = MillivoltsOffsetforPoundForce;
			dataFile.fileObject.VoltsOffsetforInchPosition = VoltsOffsetforInchPosition;
			dataFile.fileObject.strVersionNum = dataFile.InvertString(theRegistry.SoftwareVersion);
			dataFile.fileObject.aListForceVolts = NIio.aListForceVolts;
			dataFile.fileObject.aListPositionInVolts = NIio.aListPositionInVolts;

			if (dataFile.WriteToFile(strFileNameWithPath))
			{
				bDataAcquired = true;
			}
			// An empty force list means nothing was captured: the file is removed and the run
			// reported as not acquired, even if the write succeeded.
			if (dataFile.fileObject.aListForceVolts.Count == 0)
			{
				bDataAcquired = false;
				if (File.Exists(strFileNameWithPath))
				{
					File.Delete(strFileNameWithPath);
				}
			}

			// Every stop path, including Cancel, reaches this close.
			this.Close();
		}


		/// <summary>
		/// Cancel first saves like a normal stop, since StopDataAcquisition writes the file, then
		/// deletes that file, so a cancelled run leaves no file and reports no data.
		/// </summary>
		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// stop timerIn
			timerReadDigitalInput.Enabled = false;

			// stop test DA outputs, if any
			StopGeneratingTestOutputs();

			// stop data acquisition & save data if any.
			StopDataAcquisition();

			// close form
			bDataAcquired = false;
			if (File.Exists(strFileNameWithPath))
			{
				File.Delete(strFileNameWithPath);
			}
			this.Close();
		}

		private void timerDA_Tick(object sender, System.EventArgs e)
		{
			// tick fast enough to produce very smooth DA outputs
			// Assume calibration of AO hardware has been performed so readings match.
			// will need to set voltage range to 10V in the test.
			// DAQassist calibration with the DAQ 700 gives a reading that is 21mV less than a
			// multimeter reading at >9V.
			// Use the arrayLists at this stage
			if (aListTestForce.Count > counterTest0)
			{
				// counterTest0 advances by DAoutputInterval per tick, so with the default 10 every
				// tenth entry is sent; a force entry of 5000 gives 1.0 on output 0, and the sign
				// is dropped.
				double d = Math.Abs((double)aListTestForce[counterTest0] * 0.0002); // completely arbitrary
				lastTestForce = d;
				if (!NIio.WriteAnalogSingleOut0(d))// error handling
				{
					// A failed write runs the full Cancel path, which saves, deletes and closes.
					buttonCancel_Click(sender, e);
				}

				d = Math.Abs((double)aListTestPosition[counterTest0] * 0.55556); // pull test file is ~ 36 counts per inch
				lastTestPosition = d;
				if (!NIio.WriteAnalogSingleOut1(d))// error handling
				{
					buttonCancel_Click(sender, e);
				}
			}
			else // hold the last value
			{
				// Past the end of the lists the last values are written again each tick, keeping
				// the outputs steady until the test stops.
				if (!NIio.WriteAnalogSingleOut0(lastTestForce))// etc.
				{
					buttonCancel_Click(sender, e);
				}
				if (!NIio.WriteAnalogSingleOut1(lastTestPosition))
				{
					buttonCancel_Click(sender, e);
				}
			}
			counterTest0 += DAoutputInterval;
		}

		private void StartGeneratingTestOutputs()
		{
			if (bGenerateTestDAout)
			{
				counterTest0 = 0; // first listed value is name of this txt file, so 0 is correct
				// Output tasks are started before the timer so the first tick can write.
				NIio.StartAnalogSingleOut0task();
				NIio.StartAnalogSingleOut1task();
				timerDA.Interval = DAoutputInterval;
				timerDA.Enabled = true;
			}
		}

		private void StopGeneratingTestOutputs()
		{
			if (bGenerateTestDAout)
			{
				timerDA.Enabled = false;
				NIio.StopAnalogSingleOut0Task();
				NIio.StopAnalogSingleOut1Task();
			}
		}

		private void ReadTestDataFile()
		{
			// Reads testdata.AFD from the current working directory into the two test lists, which
			// are cleared first.
			Cursor.Current = Cursors.WaitCursor;
			StreamReader sr = null;
			try
			{
				// open file created with the McData application
				FileStream fs = new FileStream("testdata.AFD", FileMode.Open, FileAccess.Read);

				// create reader
				sr = new StreamReader(fs);
				// load data
				aListTestForce.Clear();
				aListTestPosition.Clear();
				while (sr.Peek() >= 0)
				{
					string sLine = sr.ReadLine();
					// Empty lines and lines starting with "//" are skipped. Every other line must
					// hold force, then a tab, then position.
					if (sLine.Length > 0 && !sLine.StartsWith("//"))
					{
						string[] oneDPoint = sLine.Split('\t');
						aListTestForce.Add(System.Convert.ToDouble(oneDPoint[0]));
						aListTestPosition.Add(System.Convert.ToDouble(oneDPoint[1]));
					}
				}
			}
			catch (Exception e)
			{
				// Any failure, such as a missing file or a line that does not parse, shows the
				// message and keeps whatever rows were read before it.
				MessageBox.Show(e.Message, "AFD Test File Error",
					MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
			finally
			{
				if (sr != null)
				{
					sr.Close();
				}
				Cursor.Current = Cursors.Default;
			}
		}


		private void StopDataAcquisition()
		{
			// reset digital reading
			NIio.SetDigitalOut("Dev1/port1/line3", false);
			// Line3 is cleared before saving, and the save also closes the form.
			StopAnalogIn0andSaveData();
		}

		private void StartDataAcquisition()
		{
			// set digital reading => displacement
			NIio.SetDigitalOut("Dev1/port1/line3", true);
			// Only reached when the input task started, so a failed start leaves the prompt shown
			// while the switch is held.
			labelDAprompt.Visible = false;
			labelTestTime.Visible = true;

			// set BackColor = Red
			this.BackColor = Color.Red;

		}

		/// <summary>
		/// Index into the test lists for timerDA; reset to 0 each time outputs start.
		/// </summary>
		private int counterTest0;
		/// <summary>
		/// Latches the first switch press so the start sequence runs once; a release is acted on
		/// only after it is set.
		/// </summary>
		private bool bStartSwitchTriggered;
		private void timerReadDigitalInput_Tick(object sender, System.EventArgs e)
		{
			// DON't handle error if no hardware found
			if (!NIio.HardwareIsInstalled()) 
			{
				// Without hardware every tick returns here, leaving Cancel as the only way out.
				return;
			}

			// The input reads false while the switch is held, so false is the pressed state.
			if ( NIio.ReadDigitalIn("Dev1/port1/line2") == false)// pressed
			{
				if (!bStartSwitchTriggered)
				{
					bStartSwitchTriggered = true;
					Cursor.Current = Cursors.WaitCursor;
					// Generate test outputs, if any.  Must run them at least as fast
					// as SamplingDurationSeconds in order to get full output
					StartGeneratingTestOutputs();
					// Start reading analog input #1
					if (NIio.StartAnalogContIn0task())
					{
						StartDataAcquisition();
					}
					Cursor.Current = Cursors.Default;
				}
			}
			else if (bStartSwitchTriggered) // released
			{
				// The poll timer is stopped first so no later tick can start a second stop and
				// save.
				timerReadDigitalInput.Enabled = false;
				StopGeneratingTestOutputs();
				StopDataAcquisition();
			}

			if (bStartSwitchTriggered)
			{
				string strUnit = "\r\n" + "Seconds";

				// Under two seconds of data the unit is singular: 1500 points at a rate of 1000
				// show 1.5 and Second.
				if (NIio.AnalogInputdataPtCount < (2*NIio.SamplingRate))
				{
					strUnit = "\r\n" + "Second";
				}
				// With the default 12 seconds and a rate of 1000, acquisition ends at 12000 points
				// even while the switch is still held.
				if (NIio.AnalogInputdataPtCount >= NIio.SamplingRate*SamplingDurationSeconds)
				{
					timerReadDigitalInput.Enabled = false;
					StopGeneratingTestOutputs();
					StopDataAcquisition();
					return;
				}
				labelTestTime.Text = String.Format("{0:F1}", (double)NIio.AnalogInputdataPtCount/NIio.SamplingRate) + strUnit;
			}

			return;
		}

		public bool bSpeedTest;
		private double MillivoltsPerPoundforForce;
		private double VoltsPerInchesForPosition;
		private double MillivoltsOffsetforPoundForce;
		private double VoltsOffsetforInchPosition;

		/// <summary>
		/// Because the constructor resets bSpeedTest, speed-test styling can only come from a value
		/// set after construction and before Load.
		/// </summary>
		private void formDataAcquisition_Load(object sender, System.EventArgs e)
		{
			if (bSpeedTest)
			{
				this.BackColor = Color.Blue;
				labelDAprompt.BackColor = Color.Blue;
				labelDAprompt.ForeColor = Color.White;
				labelDAprompt.Text = "Remove coupon.\r\n" + "\r\n" + "Turn and hold switch\r\n" + "to begin speed test.";
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formDataAcquisition));
			this.labelDAprompt = new System.Windows.Forms.Label();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.timerDA = new System.Windows.Forms.Timer(this.components);
			this.labelTestTime = new System.Windows.Forms.Label();
			this.timerReadDigitalInput = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// labelDAprompt
			// 
			this.labelDAprompt.AutoSize = true;
			this.labelDAprompt.BackColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.labelDAprompt.Font = new System.Drawing.Font("Arial", 20.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelDAprompt.Location = new System.Drawing.Point(28, 45);
			this.labelDAprompt.Name = "labelDAprompt";
			this.labelDAprompt.Size = new System.Drawing.Size(295, 128);
			this.labelDAprompt.TabIndex = 0;
			this.labelDAprompt.Text = "Insert coupon.\r\n" + "\r\n" + "Turn and hold switch\r\n" + "to begin pull test.";
			this.labelDAprompt.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(138, 209);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// timerDA
			// 
			this.timerDA.Interval = 10;
			this.timerDA.Tick += new System.EventHandler(this.timerDA_Tick);
			// 
			// labelTestTime
			// 
			this.labelTestTime.AutoSize = true;
			this.labelTestTime.BackColor = System.Drawing.Color.Red;
			this.labelTestTime.Font = new System.Drawing.Font("Arial", 26.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.labelTestTime.ForeColor = System.Drawing.SystemColors.ControlLightLight;
			this.labelTestTime.Location = new System.Drawing.Point(97, 77);
			this.labelTestTime.Name = "labelTestTime";
			this.labelTestTime.Size = new System.Drawing.Size(156, 82);
			this.labelTestTime.TabIndex = 3;
			this.labelTestTime.Text = "0.0\r\n" + "seconds";
			this.labelTestTime.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.labelTestTime.Visible = false;
			// 
			// timerReadDigitalInput
			// 
			this.timerReadDigitalInput.Tick += new System.EventHandler(this.timerReadDigitalInput_Tick);
			// 
			// formDataAcquisition
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(350, 244);
			this.ControlBox = false;
			this.Controls.Add(this.labelTestTime);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.labelDAprompt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "formDataAcquisition";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Data Acquisition";
			this.Load += new System.EventHandler(this.formDataAcquisition_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}

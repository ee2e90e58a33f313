/*
 * Drives the real dialogs through their own modal loops, using WinForms timers that type, click
 * and answer message boxes while ShowDialog blocks, then checks the records and settings left
 * behind. The constructor must run before any form is built, since forms read the save folder and
 * NI_io reads the two environment variables it sets. Dispose restores the settings key to exactly
 * its earlier values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace McSnapper
{
	/// <summary>
	/// The program's forms and record files at work, with AppRegistry and the NI_io stand-in.
	/// Every test has its own folder, switch and signal file; the settings are put back after it.
	/// </summary>
	public class McSnapperTests : IDisposable
	{
		private readonly string dir = Path.Combine(Path.GetTempPath(), "McSnapperTests" + Guid.NewGuid().ToString("N"));
		private readonly string switchFile;
		/// <summary>
		/// Every value under the settings key as it stood before the test, for Dispose to write
		/// back.
		/// </summary>
		private readonly Dictionary<string, object> savedSettings = new Dictionary<string, object>();

		// Mono drops every open handle of a key when one of them closes, so each use opens its own.
		private static RegistryKey Settings()
		{
			return Registry.CurrentUser.CreateSubKey("Software\\McSnapper");
		}

		public McSnapperTests()
		{
			RegistryKey key = Settings();
			foreach (string name in key.GetValueNames())
				savedSettings[name] = key.GetValue(name);
			Directory.CreateDirectory(dir);
			// AppRegistry.FileSaveLocation has no setter, so the value is written directly;
			// records then land in dir.
			key.SetValue("FileSaveLocation", dir);
			key.Close();
			switchFile = Path.Combine(dir, "switch");
			Environment.SetEnvironmentVariable("NI_IO_SWITCH", switchFile);
			// NI_io skips the comment line, which leaves two samples: force 0.5 then 0.75,
			// position 1.25 then 1.5. Later samples repeat the last pair.
			File.WriteAllText(Path.Combine(dir, "signal.txt"), "// force\tposition\n0.5\t1.25\n0.75\t1.5\n");
			Environment.SetEnvironmentVariable("NI_IO_SIGNAL", Path.Combine(dir, "signal.txt"));
		}

		public void Dispose()
		{
			RegistryKey key = Settings();
			// Values are deleted as well as restored, so a value the test added does not outlive
			// it.
			foreach (string name in key.GetValueNames())
				key.DeleteValue(name);
			foreach (KeyValuePair<string, object> setting in savedSettings)
				key.SetValue(setting.Key, setting.Value);
			key.Close();
			// The recursive delete also removes any records and a switch file left by a failed
			// test.
			Directory.Delete(dir, true);
			Environment.SetEnvironmentVariable("NI_IO_SWITCH", null);
			Environment.SetEnvironmentVariable("NI_IO_SIGNAL", null);
		}

		// Runs step ms after form is shown, inside the message loop of its dialog.
		private static void After(Form form, int ms, Action step)
		{
			// Starting the timer in Shown keeps form construction out of the wait.
			form.Shown += (s, e) =>
			{
				Timer timer = new Timer { Interval = ms };
				// The timer is stopped before step runs, because a step that opens a modal box
				// keeps the message loop, and so this timer, running.
				timer.Tick += (s2, e2) => { timer.Stop(); step(); };
				timer.Start();
			};
		}

		// Clicks the button of that text once a message box or file dialog shows it, after typing
		// strFileName into that dialog's file name box, where it has one.
		private static void Answer(string strButton, string strFileName = null)
		{
			// Polls because the box to answer is modal and not open yet when Answer is called; the
			// polls then tick inside that box's loop.
			Timer timer = new Timer { Interval = 100 };
			timer.Tick += (s, e) =>
			{
				Button button = null;
				foreach (Form form in Application.OpenForms)
					foreach (Control c in form.Controls)
						if (c is Button && c.Visible && c.Text == strButton) button = (Button)c;
				if (button == null) return;
				timer.Stop();
				// An editable drop-down combo box beside the button is taken as the file name box;
				// message boxes have none.
				foreach (Control c in button.Parent.Controls)
					if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown) c.Text = strFileName;
				button.PerformClick();
			};
			timer.Start();
		}

		private static Control Find(Form form, string name)
		{
			// Searches nested controls too; a name with no match throws IndexOutOfRangeException.
			return form.Controls.Find(name, true)[0];
		}

		// Holds the switch from the start for ms, then does what ends the run; returns the form's colour while held.
		private Color RunTest(formDataAcquisition formDA, int ms, Action end)
		{
			Color held = Color.Empty;
			// The switch file exists before the dialog opens, so NI_io reports the switch held
			// from the form's first read.
			File.WriteAllText(switchFile, "");
			// BackColor is read just before end, while the switch is still held.
			After(formDA, ms, () => { held = formDA.BackColor; end(); });
			formDA.ShowDialog();
			return held;
		}

		private void Release()
		{
			File.Delete(switchFile);
		}

		[Fact]
		public void PullTest_SavesTheRecordOfItsSamplesAndSettings()
		{
			AppRegistry registry = new AppRegistry();
			registry.CouponID = "C-7";
			registry.strMillivoltsPerPound = "2";
			registry.strOffsetInPoundForce = "3";
			registry.strVoltsPerInch = "4";
			registry.strOffsetInInch = "5";
			formDataAcquisition formDA = new formDataAcquisition();

			// 300 ms at 1000 samples a second gives roughly 300 samples, inside the 200 to 2000
			// range checked below.
			Assert.Equal(Color.Red, RunTest(formDA, 300, Release));

			Assert.True(formDA.bDataAcquired);
			// Coupon id, a space, then a date and time stamp with dots in place of colons.
			Assert.Matches(@"^C-7 \d{4}-\d\d-\d\d \d\d\.\d\d\.\d\d\.mcs$", formDA.strFileNameOnly);
			Assert.Equal(Path.Combine(dir, formDA.strFileNameOnly), Directory.GetFiles(dir, "*.mcs")[0]);
			DataFile dataFile = new DataFile();
			Assert.True(dataFile.ReadFromFile(formDA.strFileNameWithPath));
			DataFile.FileObject record = dataFile.fileObject;
			Assert.Equal("C-7", dataFile.InvertString(record.CouponID));
			Assert.InRange(record.NumDataPoints, 200, 2000);
			Assert.Equal(record.NumDataPoints, record.aListForceVolts.Count);
			Assert.Equal(1000, record.SamplingRate);
			// Each offset is stored times its scale: 3 times 2 gives 6, and 5 times 4 gives 20.
			Assert.Equal(new double[] { 2, 6, 4, 20 }, new double[] { record.MillivoltsPerPoundforForce, record.MillivoltsOffsetforPoundForce, record.VoltsPerInchforPosition, record.VoltsOffsetforInchPosition });
			Assert.Equal(new object[] { 0.5, 0.75 }, record.aListForceVolts.GetRange(0, 2).ToArray());
			Assert.Equal(new object[] { 1.25, 1.5 }, record.aListPositionInVolts.GetRange(0, 2).ToArray());

			// Held to the 12 s limit, the run stops and saves once: no later tick saves it again.
			formDA = new formDataAcquisition();
			// The switch is never released, so the run ends only at the form's time limit.
			File.WriteAllText(switchFile, "");
			formDA.ShowDialog();
			Assert.True(formDA.bDataAcquired);
			File.Delete(formDA.strFileNameWithPath);
			// Pumps messages for half a second after the delete, so a second save would bring the
			// file back.
			for (DateTime until = DateTime.Now.AddSeconds(0.5); DateTime.Now < until; System.Threading.Thread.Sleep(10))
				Application.DoEvents();
			Assert.False(File.Exists(formDA.strFileNameWithPath));
		}

		[Fact]
		public void PullTest_FallsBackToTheStampOrKeepsNoRecord_WhenItsPathFails()
		{
			// The null character makes the coupon-based path invalid; after the OK box the record
			// is named by the stamp alone.
			new AppRegistry().CouponID = "C\0x";
			formDataAcquisition formDA = new formDataAcquisition();
			RunTest(formDA, 200, () => { Answer("OK"); Release(); });
			Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d\.\d\d\.\d\d\.mcs$", Path.GetFileName(Directory.GetFiles(dir, "*.mcs")[0]));

			new AppRegistry().CouponID = "C-8";
			// A save folder that does not exist: after the OK box no record is kept.
			Settings().SetValue("FileSaveLocation", Path.Combine(dir, "missing"));
			formDA = new formDataAcquisition();
			RunTest(formDA, 200, () => { Answer("OK"); Release(); });
			Assert.False(formDA.bDataAcquired);
		}

		[Fact]
		public void SpeedTest_SavesSpTstWithNoJobDetails()
		{
			formDataAcquisition formDA = new formDataAcquisition();
			formDA.bSpeedTest = true;

			Assert.Equal(Color.Red, RunTest(formDA, 200, Release));

			Assert.True(formDA.bDataAcquired);
			// Speed tests save to a fixed file in the History folder, not in the save folder.
			Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.History) + "\\sp.tst", formDA.strFileNameWithPath);
			DataFile dataFile = new DataFile();
			Assert.True(dataFile.ReadFromFile(formDA.strFileNameWithPath));
			File.Delete(formDA.strFileNameWithPath);
			Assert.Null(dataFile.fileObject.CouponID);
			Assert.NotEqual(0, dataFile.fileObject.NumDataPoints);
		}

		[Fact]
		public void Cancel_BeforeOrDuringARun_KeepsNoRecord()
		{
			formDataAcquisition formDA = new formDataAcquisition();
			// The switch file does not exist yet, so this cancels before any run.
			After(formDA, 100, () => ((Button)Find(formDA, "buttonCancel")).PerformClick());
			formDA.ShowDialog();
			Assert.False(formDA.bDataAcquired);

			formDA = new formDataAcquisition();
			RunTest(formDA, 200, () => ((Button)Find(formDA, "buttonCancel")).PerformClick());
			Assert.False(formDA.bDataAcquired);
			Assert.Empty(Directory.GetFiles(dir, "*.mcs"));
		}

		[Fact]
		public void CalibrationParameters_AreStoredOnlyWhenTheChangeIsConfirmed()
		{
			FormCalParams formCal = new FormCalParams();
			// Answer is set up first because the confirmation box blocks inside PerformClick.
			After(formCal, 100, () => { Find(formCal, "textBoxForceScale").Text = "2.5"; Find(formCal, "textBoxDistanceOffset").Text = "0.1"; Answer("Yes"); ((Button)Find(formCal, "buttonOK")).PerformClick(); });
			formCal.ShowDialog();
			Assert.Equal("2.5", new AppRegistry().strMillivoltsPerPound);
			Assert.Equal("0.1", new AppRegistry().strOffsetInInch);

			string shown = null;
			formCal = new FormCalParams();
			// No leaves the form open, so Cancel closes it; the text read first shows that the
			// form loads the stored value.
			After(formCal, 100, () => { shown = Find(formCal, "textBoxForceScale").Text; Find(formCal, "textBoxForceScale").Text = "9"; Answer("No"); ((Button)Find(formCal, "buttonOK")).PerformClick(); ((Button)Find(formCal, "buttonCancel")).PerformClick(); });
			formCal.ShowDialog();
			Assert.Equal("2.5", shown);
			Assert.Equal("2.5", new AppRegistry().strMillivoltsPerPound);
		}

		[Fact]
		public void BatchWizard_ShowsTheStoredFolderAndHandsBackTheChosenFilesSorted()
		{
			new AppRegistry().CSVfileLocation = dir;
			File.WriteAllText(Path.Combine(dir, "a.mcs"), "");
			File.WriteAllText(Path.Combine(dir, "b.mcs"), "");
			FormBatchWizard formBatch = new FormBatchWizard();
			Button buttonSelectFile = (Button)Find(formBatch, "buttonSelectFile");
			// With both outputs unchecked, file selection is disabled, and checking either one
			// enables it again.
			formBatch.checkBoxPDFfile.Checked = false;
			formBatch.checkBoxCSVfile.Checked = false;
			Assert.False(buttonSelectFile.Enabled);
			formBatch.checkBoxCSVfile.Checked = true;
			Assert.True(buttonSelectFile.Enabled);

			string shownFolder = null;
			formBatch.textBoxReportTitle.Text = "  Batch 1 ";
			// Two quoted names select both files; they are typed in reverse order, so the sorted
			// result below is a real check.
			After(formBatch, 100, () => { shownFolder = formBatch.textBoxFolderLocation.Text; Answer("Open", "\"b.mcs\" \"a.mcs\""); buttonSelectFile.PerformClick(); });
			formBatch.ShowDialog();

			Assert.Equal(dir, shownFolder);
			// Leading and trailing spaces are trimmed from the title.
			Assert.Equal("Batch 1", formBatch.textBoxReportTitle.Text);
			Assert.True(formBatch.bFilesSelected);
			Assert.Equal(new object[] { Path.Combine(dir, "a.mcs"), Path.Combine(dir, "b.mcs") }, formBatch.aListFileNames.ToArray());
		}

		[Fact]
		public void ReadFromFile_RefusesWhatIsNotARecord_AndKeepsItsRecord()
		{
			string file = Path.Combine(dir, "list.mcs");
			// A well-formed serialized object of the wrong type, which the read must refuse.
			using (FileStream stream = File.Create(file))
				new BinaryFormatter().Serialize(stream, new ArrayList { 1.5 });
			DataFile dataFile = new DataFile();
			DataFile.FileObject record = dataFile.fileObject;

			// A failed read shows a message box, which this closes.
			Answer("OK");
			Assert.False(dataFile.ReadFromFile(file));
			Assert.Same(record, dataFile.fileObject);
		}
	}
}

/*
 * Picks a dialog by the first command-line argument, shows it modally, and then writes its outcome
 * to standard output, one value a line. A missing or unknown verb prints the usage line instead.
 */
using System;
using System.Windows.Forms;

namespace McSnapper
{
	/// <summary>
	/// The start: each verb shows one of the forms and prints what it hands back.
	/// </summary>
	class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			// A missing argument gives the empty string, which matches no verb and so falls
			// through to the usage line.
			string strVerb = (args.Length > 0) ? args[0] : "";
			if (strVerb == "pull" || strVerb == "speed")
			{
				if (strVerb == "pull")
				{
					// The coupon id goes into the settings before the form is built; a pull with
					// no id stores the empty string over any earlier one.
					new AppRegistry().CouponID = (args.Length > 1) ? args[1] : "";
				}
				formDataAcquisition formDA = new formDataAcquisition();
				formDA.bSpeedTest = (strVerb == "speed");
				formDA.ShowDialog();
				Console.WriteLine(formDA.bDataAcquired);
				Console.WriteLine(formDA.strFileNameWithPath);
			}
			else if (strVerb == "calibrate")
			{
				new FormCalParams().ShowDialog();
			}
			else if (strVerb == "batch")
			{
				FormBatchWizard formBatch = new FormBatchWizard();
				formBatch.ShowDialog();
				if (formBatch.bFilesSelected)
				{
					Console.WriteLine(formBatch.textBoxReportTitle.Text);
					Console.WriteLine(formBatch.textBoxFolderLocation.Text);
					foreach (string strFileName in formBatch.aListFileNames)
					{
						DataFile dataFile = new DataFile();
						if (dataFile.ReadFromFile(strFileName))
						{
							// Each readable record prints one tab-separated line: its path, its
							// coupon id passed through InvertString, and its point count.
							Console.WriteLine(strFileName + "\t" + dataFile.InvertString(dataFile.fileObject.CouponID) + "\t" + dataFile.fileObject.NumDataPoints);
						}
						else
						{
							Console.WriteLine(strFileName + "\tcould not be read");
						}
					}
				}
			}
			else
			{
				Console.WriteLine("Verbs: pull <coupon id> | speed | calibrate | batch");
			}
		}
	}
}

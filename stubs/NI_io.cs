// Stand-in for the data acquisition board (Dev1) and its driver, which this machine lacks.
// It is not the board: it lets formDataAcquisition run a pull test here.
// NI_IO_SWITCH names a file: while the variable is set the board counts as installed, and while
// the file exists the start switch (Dev1/port1/line2) is held.
// NI_IO_SIGNAL names a text file of the analog inputs, one sample a line: force volts, a tab,
// position volts; empty lines and lines that begin with // are skipped, and after the last line
// its values hold.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

namespace McSnapper
{
	public class NI_io
	{
		public int SamplingRate = 1000; // samples a second
		public ArrayList aListForceVolts = new ArrayList();
		public ArrayList aListPositionInVolts = new ArrayList();

		private ArrayList aListSignalForce = new ArrayList();
		private ArrayList aListSignalPosition = new ArrayList();
		private Stopwatch runTime; // null while no run goes on
		private double analogOut0, analogOut1;
		private bool digitalOut;

		public bool HardwareIsInstalled()
		{
			return Environment.GetEnvironmentVariable("NI_IO_SWITCH") != null;
		}

		// The switch reads false while it is held.
		public bool ReadDigitalIn(string strLine)
		{
			return !File.Exists(Environment.GetEnvironmentVariable("NI_IO_SWITCH"));
		}

		public void SetDigitalOut(string strLine, bool bValue)
		{
			digitalOut = bValue;
		}

		public bool StartAnalogContIn0task()
		{
			aListForceVolts.Clear();
			aListPositionInVolts.Clear();
			aListSignalForce.Clear();
			aListSignalPosition.Clear();
			string strSignalFile = Environment.GetEnvironmentVariable("NI_IO_SIGNAL");
			if (strSignalFile != null)
			{
				foreach (string sLine in File.ReadAllLines(strSignalFile))
				{
					if (sLine.Length > 0 && !sLine.StartsWith("//"))
					{
						string[] oneDPoint = sLine.Split('\t');
						aListSignalForce.Add(Convert.ToDouble(oneDPoint[0]));
						aListSignalPosition.Add(Convert.ToDouble(oneDPoint[1]));
					}
				}
			}
			runTime = Stopwatch.StartNew();
			return true;
		}

		public void StopAnalogContIn0task()
		{
			TakeSamples();
			runTime = null;
		}

		public int AnalogInputdataPtCount
		{
			get
			{
				TakeSamples();
				return aListForceVolts.Count;
			}
		}

		// adds the samples due for the time passed since the run started
		private void TakeSamples()
		{
			if (runTime == null)
			{
				return;
			}
			long due = runTime.ElapsedMilliseconds * SamplingRate / 1000;
			while (aListForceVolts.Count < due)
			{
				int i = Math.Min(aListForceVolts.Count, aListSignalForce.Count - 1);
				aListForceVolts.Add(i < 0 ? 0.0 : aListSignalForce[i]);
				aListPositionInVolts.Add(i < 0 ? 0.0 : aListSignalPosition[i]);
			}
		}

		public bool StartAnalogSingleOut0task()
		{
			return true;
		}

		public bool StartAnalogSingleOut1task()
		{
			return true;
		}

		public void StopAnalogSingleOut0Task()
		{
		}

		public void StopAnalogSingleOut1Task()
		{
		}

		public bool WriteAnalogSingleOut0(double volts)
		{
			analogOut0 = volts;
			return true;
		}

		public bool WriteAnalogSingleOut1(double volts)
		{
			analogOut1 = volts;
			return true;
		}
	}
}

using System;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;

namespace McSnapper
{
	/// <summary>
	/// The program's settings, one named value each under HKEY_CURRENT_USER\Software\McSnapper.
	/// A getter reads the stored value or its default; a setter stores the value at once.
	/// </summary>
	public class AppRegistry
	{
		private const string strKeyName = "Software\\McSnapper";

		private string GetValue(string strName, string strDefault)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(strKeyName))
			{
				return (key == null) ? strDefault : (string)key.GetValue(strName, strDefault);
			}
		}

		private void SetValue(string strName, string strValue)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(strKeyName))
			{
				key.SetValue(strName, strValue);
			}
		}

		// folder of the .mcs records
		public string FileSaveLocation
		{
			get { return GetValue("FileSaveLocation", Environment.GetFolderPath(Environment.SpecialFolder.Personal)); }
		}

		public string CSVfileLocation
		{
			get { return GetValue("CSVfileLocation", FileSaveLocation); }
			set { SetValue("CSVfileLocation", value); }
		}

		// calibration: force scale and offset, position scale and offset
		public string strMillivoltsPerPound
		{
			get { return GetValue("strMillivoltsPerPound", "1"); }
			set { SetValue("strMillivoltsPerPound", value); }
		}

		public string strOffsetInPoundForce
		{
			get { return GetValue("strOffsetInPoundForce", "0"); }
			set { SetValue("strOffsetInPoundForce", value); }
		}

		public string strVoltsPerInch
		{
			get { return GetValue("strVoltsPerInch", "1"); }
			set { SetValue("strVoltsPerInch", value); }
		}

		public string strOffsetInInch
		{
			get { return GetValue("strOffsetInInch", "0"); }
			set { SetValue("strOffsetInInch", value); }
		}

		// details of the next test
		public string CouponID
		{
			get { return GetValue("CouponID", ""); }
			set { SetValue("CouponID", value); }
		}

		public string OperatorNumber
		{
			get { return GetValue("OperatorNumber", ""); }
		}

		public string JobNumber
		{
			get { return GetValue("JobNumber", ""); }
		}

		public string WallThickness
		{
			get { return GetValue("WallThickness", ""); }
		}

		public string Width
		{
			get { return GetValue("Width", ""); }
		}

		public string Notes
		{
			get { return GetValue("Notes", ""); }
		}

		public string SoftwareVersion
		{
			get { return Application.ProductVersion; }
		}

		// only an administrator may change calibration
		public bool bCanCalibrate
		{
			get { return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator); }
		}
	}
}

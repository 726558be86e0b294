/*
 * Base for reports kept as text files at reportPath, which subclasses set and fill through
 * SaveReport. GetReport returns the file's text, or an empty string when the file is missing,
 * while WriteReport creates the parent folder, removes any old file and then writes the new text.
 */
using System;
using System.IO;

namespace ReplayManager.Data.Sqlite
{
	public abstract class Report
	{
		protected string reportPath;

		public abstract void SaveReport();

		public virtual string GetReport()
		{
			string report;
			if(File.Exists(reportPath))
			{
				using(StreamReader reader = File.OpenText(reportPath))
				{
					report = reader.ReadToEnd();
				}
			}
			else
			{
				return string.Empty;
			}
			return report;
		}

		internal void DeleteReport()
		{
			try
			{
				if (File.Exists(reportPath))
				{
					File.Delete(reportPath);
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(string.Format("Error deleting report [{0}] from filesystem. {1}",reportPath, ex.Message));
			}
		}

		protected void WriteReport(string reportData)
		{
			if (!Directory.GetParent(reportPath).Exists)
			{
				Directory.GetParent(reportPath).Create();
			}
			DeleteReport();
			using (StreamWriter writer = File.CreateText(reportPath))
			{
				writer.Write(reportData);
			}
		}
	}
}

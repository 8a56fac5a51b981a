using System;
using System.IO;

namespace RssPopper.Helpers
{
	//
	// ILog writes a named log to System.Diagnostics.Trace
	//
	public class ILog
	{
		private string _name;

		public ILog(string name)
		{
			_name = name;
		}

		public void Debug(string message)
		{
			Write("DEBUG", message);
		}

		public void Error(string message)
		{
			Write("ERROR", message);
		}

		private void Write(string level, string message)
		{
			System.Diagnostics.Trace.WriteLine(_name + " " + level + ": " + message);
		}
	}

	public class IOHelper
	{
		//
		// ForceDelete: deletes a file even when it is read-only; one that can't be deleted is left
		//
		public static void ForceDelete(string path)
		{
			try
			{
				File.SetAttributes(path, FileAttributes.Normal);
				File.Delete(path);
			}
			catch(Exception)
			{
			}
		}
	}

	public class StringHelper
	{
		//
		// ToValidFileName: each character that a file name can't hold becomes '_'
		//
		public static string ToValidFileName(string name)
		{
			foreach(char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return name;
		}
	}
}

// Stands in for Xamarin.Plugin.FilePicker (Plugin.FilePicker, Plugin.FilePicker.Abstractions): the phone's file chooser.
// The file picked is the one named by the environment variable HRMS_PICK_FILE; unset means the user cancelled (null).
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker.Abstractions
{
	public class FileData
	{
		public FileData(string fileName, byte[] dataArray)
		{
			FileName = fileName;
			DataArray = dataArray;
		}

		public string FileName { get; private set; }
		public byte[] DataArray { get; private set; }

		public Stream GetStream()
		{
			return new MemoryStream(DataArray, false);
		}
	}

	public interface IFilePicker
	{
		Task<FileData> PickFile();
	}
}

namespace Plugin.FilePicker
{
	public static class CrossFilePicker
	{
		static readonly IFilePicker current = new FilePickerImplementation();

		public static IFilePicker Current
		{
			get { return current; }
		}
	}

	class FilePickerImplementation : IFilePicker
	{
		// The file in HRMS_PICK_FILE, or null when it is not set.
		public Task<FileData> PickFile()
		{
			string path = Environment.GetEnvironmentVariable("HRMS_PICK_FILE");
			if (string.IsNullOrEmpty(path))
			{
				return Task.FromResult<FileData>(null);
			}
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("HRMS_PICK_FILE names no file", path);
			}
			string fullPath = Path.GetFullPath(path);
			return Task.FromResult(new FileData(Path.GetFileName(fullPath), File.ReadAllBytes(fullPath)));
		}
	}
}

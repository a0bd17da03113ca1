// Stands in for Xam.Plugin.Media (Plugin.Media, Plugin.Media.Abstractions): the phone's camera and gallery.
// The photo taken or picked is the file named by the environment variable HRMS_PHOTO_FILE; unset means the user cancelled.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
	public enum PhotoSize
	{
		Medium,
		Full
	}

	public class StoreMediaOptions
	{
		public string Directory { get; set; }
		public string Name { get; set; }
	}

	// Size and quality settings are taken but not applied: the photo file is handed on as it is.
	public class StoreCameraMediaOptions : StoreMediaOptions
	{
		public PhotoSize PhotoSize { get; set; }
		public int CompressionQuality { get; set; }
		public int CustomPhotoSize { get; set; }
		public bool SaveToAlbum { get; set; }
		public bool AllowCropping { get; set; }
		public int DesiredHeight { get; set; }
		public int DesiredWidth { get; set; }
	}

	public class PickMediaOptions
	{
		public PhotoSize PhotoSize { get; set; }
		public int CompressionQuality { get; set; }
	}

	public class MediaFile
	{
		public MediaFile(string path)
		{
			Path = path;
		}

		public string Path { get; private set; }

		// A new stream over the file each time.
		public Stream GetStream()
		{
			return File.OpenRead(Path);
		}
	}

	public interface IMedia
	{
		Task<bool> Initialize();
		bool IsCameraAvailable { get; }
		bool IsTakePhotoSupported { get; }
		bool IsPickPhotoSupported { get; }
		Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
		Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
	}
}

namespace Plugin.Media
{
	public static class CrossMedia
	{
		static readonly IMedia current = new MediaImplementation();

		public static IMedia Current
		{
			get { return current; }
		}
	}

	class MediaImplementation : IMedia
	{
		public Task<bool> Initialize()
		{
			return Task.FromResult(true);
		}

		public bool IsCameraAvailable
		{
			get { return true; }
		}

		public bool IsTakePhotoSupported
		{
			get { return true; }
		}

		public bool IsPickPhotoSupported
		{
			get { return true; }
		}

		public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
		{
			return Task.FromResult(Photo());
		}

		public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
		{
			return Task.FromResult(Photo());
		}

		// The file named by HRMS_PHOTO_FILE, or null (cancelled) when it is not set.
		static MediaFile Photo()
		{
			string path = Environment.GetEnvironmentVariable("HRMS_PHOTO_FILE");
			if (string.IsNullOrEmpty(path))
			{
				return null;
			}
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("HRMS_PHOTO_FILE names no file", path);
			}
			return new MediaFile(System.IO.Path.GetFullPath(path));
		}
	}
}

// Stands in for FFImageLoading.Forms (FFImageLoading.Forms, FFImageLoading.Transformations, FFImageLoading.Work):
// a cached image view; here it only holds its source and settings (nothing is drawn).
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Work
{
	// A change applied to an image after loading.
	public interface ITransformation
	{
	}
}

namespace FFImageLoading.Transformations
{
	// Crops the image to a circle.
	public class CircleTransformation : ITransformation
	{
	}
}

namespace FFImageLoading.Forms
{
	public class CachedImage : View
	{
		public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(CachedImage));
		public static readonly BindableProperty DownsampleToViewSizeProperty = BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

		public CachedImage()
		{
			Transformations = new List<ITransformation>();
		}

		public ImageSource Source
		{
			get { return (ImageSource)GetValue(SourceProperty); }
			set { SetValue(SourceProperty, value); }
		}

		public bool DownsampleToViewSize
		{
			get { return (bool)GetValue(DownsampleToViewSizeProperty); }
			set { SetValue(DownsampleToViewSizeProperty, value); }
		}

		public List<ITransformation> Transformations { get; set; }
	}
}

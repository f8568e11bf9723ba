// Stand-in for WPF imaging (PresentationCore): WPF does not run under Mono. Only the types the
// panels use for their button icons; the image keeps the address it was made from.
using System;

namespace System.Windows.Media
{
	public abstract class ImageSource
	{
	}
}

namespace System.Windows.Media.Imaging
{
	public class BitmapImage : ImageSource
	{
		public BitmapImage(Uri uriSource)
		{
			UriSource = uriSource;
		}

		public Uri UriSource { get; set; }
	}
}

/*
 * Exposes a program's description and two images for its preview: each image is read from a
 * deployment file under hclass/{Id}/img/ only when the image source asks for its stream, a .png
 * for the small image and a .jpg for the large one.
 */
using System.IO;
using SolneDex.Models.Questions;
using Xamarin.Forms;

namespace SolneDex.ViewModels
{
	public class ProgramPreviewViewModel : BasicProgramViewModel
	{
		public ProgramPreviewViewModel(Program model) : base(model)
		{
		}

		public string Description => Model.Description;
		public ImageSource ImageSource => ImageSource.FromStream(() => GetImageStream(".png"));
		public ImageSource LargeImageSource => ImageSource.FromStream(() => GetImageStream(".jpg"));

		private Stream GetImageStream(string extension)
		{
			try
			{
				const string hclass = "hclass";
				string imagePath = Path.Combine(hclass, Model.Id, "img", $"{Model.Id}{extension}");
				// Result blocks until the async read finishes, and any failure is caught so the
				// image gets a null stream.
				return FileHelper.Singleton.GetDeploymentFileStream(imagePath).Result;
			}
			catch
			{
				return null;
			}
		}
	}
}

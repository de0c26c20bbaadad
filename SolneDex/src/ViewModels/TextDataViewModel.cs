/*
 * Looks up a display string by tag, returning null when no entry matches.
 */
using SolneDex.Models.Questions;

namespace SolneDex.ViewModels
{
	public static class TextDataViewModel
	{
		public static string GetText(string tag)
		{
			return TextData.GetFirstOrDefault(tag)?.Text;
		}
	}
}

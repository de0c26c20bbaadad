namespace SolneDex.ViewModels
{
    public class AboutViewModel : ViewModel
    {
        public string Header { get; } = TextDataViewModel.GetText("Aboutheader");

        /// <summary>
        /// The About text holds one paragraph per line.
        /// </summary>
        public string[] Paragraphs { get; } = TextDataViewModel.GetText("Abouttext")?.Split('\n');
    }
}

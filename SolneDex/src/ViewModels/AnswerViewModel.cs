/*
 * Represents one selectable answer to a quiz question. It keeps the answer text and whether the
 * answer is correct, and its select command passes this answer back to the owning question.
 */
namespace SolneDex.ViewModels
{
    using Xamarin.Forms;

    public class AnswerViewModel : ViewModel
    {
        private bool? showAsCorrect;

        public AnswerViewModel(string text, bool isCorrect, QuestionViewModel question)
        {
            this.Text = text;
            this.IsCorrect = isCorrect;
            this.Question = question;
            this.SelectCommand = new Command(() => question.SelectAnswer(this));
        }

        public string Text { get; private set; }

        public bool IsCorrect { get; private set; }

        public QuestionViewModel Question { get; private set; }

        /// <summary>
        /// Starts as null. Setting it always raises a change notification, even when the value is
        /// unchanged.
        /// </summary>
        public bool? ShowAsCorrect
        {
            get
            {
                return this.showAsCorrect;
            }
            set
            {
                this.showAsCorrect = value;
                this.NotifyPropertyChanged("ShowAsCorrect");
            }
        }

        public Command SelectCommand { get; private set; }
    }
}

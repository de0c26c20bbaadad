/*
 * Creates or edits the session user's identity. The constructor edits the session user's model, or
 * a fresh User when no one is signed in, and IsNewUser records which case applies, choosing the
 * title and the button text. Validate extends the name check with sex, program, zip, birth year
 * and group, writing each onto Model as it passes. Save then installs the user in the session if
 * needed, refreshes it and queues its info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SolneDex.Models.Users;


namespace SolneDex.ViewModels
{
    public class IdentityViewModel : EditUserNameViewModel
    {

        private Sex sex;
        private BasicProgramViewModel program;
        private string zip;
        private string birthYear;
        private string group1;

        public Sex[] SexChoices { get; } = Sex.Sexes;

        public List<ProgramPreviewViewModel> ProgramChoices { get; } = SessionViewModel.GlobalSession.ProgramChoices;
        
        public IdentityViewModel() : base(GetModel())
        {
            IsNewUser = SessionViewModel.GlobalSession.User == null;
        }

        /// <summary>
        /// Static, so it can supply the base constructor argument before this instance exists.
        /// </summary>
        private static User GetModel() => SessionViewModel.GlobalSession.User?.Model ?? new User();
        
        public bool IsNewUser { get; }

        public string Title => IsNewUser ? "New Identity" : "Edit Identity";

        public string DoneButtonName => IsNewUser ? "Create" : "Save";

        #region Bound Properties

        public Sex Sex {
            get => sex;
            set {
                sex = value;
                NotifyPropertyChanged(nameof(Sex));
            }
        }
        public BasicProgramViewModel Program {
            get => program;
            set {
                program = value;
                NotifyPropertyChanged(nameof(Program));
            }
        }
        public string Zip {
            get => zip;
            set {
                zip = value;
                NotifyPropertyChanged(nameof(Zip));
            }
        }
        public string BirthYear {
            get => birthYear;
            set {
                birthYear = value;
                NotifyPropertyChanged(nameof(BirthYear));
            }
        }
        public string Group1 {
            get => group1;
            set {
                group1 = value;
                NotifyPropertyChanged(nameof(Group1));
            }
        }
        #endregion

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            Sex = Sex.FromAbbreviation(Model.Sex);
            // Null when the stored program id matches none of the choices, which Validate then
            // rejects.
            Program = ProgramChoices.FirstOrDefault(program => program.Model.Id == Model.ActiveProgram);
            Zip = Model.Zip.ToString();
            BirthYear = Model.BirthYear.ToString();
            Group1 = Model.Group1;
        }

        public override void Save()
        {
            // Runs validation, the rename and the save; if any of these throws, nothing below
            // runs.
            base.Save();

            // A new user becomes the session user only after its first save has succeeded.
            if (SessionViewModel.GlobalSession.User == null)
                SessionViewModel.GlobalSession.User = new UserViewModel(Model);

            SessionViewModel.GlobalSession.User.Refresh();
            SessionViewModel.GlobalSession.User.EnqueueInfo();
        }

        protected override void Validate()
        {
            // The name is checked first. A failure later in this method leaves the fields already
            // written, such as Sex, on Model, while the base Save restores only UserName.
            base.Validate();

            if (Sex == null)
                throw new Exception("Please choose to be a male or a female.");
            Model.Sex = Sex.Abbreviation;

            if (Program == null)
                throw new Exception("Please choose a program.");
            Model.ActiveProgram = Program.Model.Id;

            try {
                // int.Parse throws on null, blank text, letters and values outside the int range,
                // and each case is reported with the same message.
                Model.Zip = int.Parse(Zip);
            }
            catch {
                throw new Exception("Zip must be a valid integer.");
            }

            try {
                Model.BirthYear = int.Parse(BirthYear);
            }
            catch {
                throw new Exception("Birth Year must be a valid integer.");
            }

            Model.Group1 = Group1;
        }
        #endregion
    }
}

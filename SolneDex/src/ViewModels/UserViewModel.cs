using System;
using System.Linq;
using System.Threading.Tasks;
using SolneDex.Models.Users;

namespace SolneDex.ViewModels
{
    /// <summary>
    /// The signed-in user of the session.
    /// </summary>
    public class UserViewModel : EditUserNameViewModel
    {
        private ReligiousViewModel religious;

        public UserViewModel(User model) : base(model)
        { }

        #region Bound Properties

        public string Name => Model.UserName;

        public ProgramPreviewViewModel CurrentProgram => SessionViewModel.GlobalSession.ProgramChoices.FirstOrDefault(program => program.Model.Id == Model.ActiveProgram);

        public ReligiousViewModel Religious {
            get => religious;
            set {
                religious = value;
                NotifyPropertyChanged(nameof(Religious));
            }
        }

        #endregion

        public void SetCurrentProgram(ProgramPreviewViewModel program)
        {
            Model.ActiveProgram = program.Model.Id;
            NotifyPropertyChanged(nameof(CurrentProgram));
        }

        public void EnqueueInfo() => Enqueue(QueueProcessor.PersonalInfoDataValue);

        public void EnqueueProgress() => Enqueue(Model.ActiveProgram);

        private void Enqueue(string data)
        {
            if (IsEnrolled)
                Database.UsersConnection.Insert(new QueueItem { QuestGuid = Model.QuestGuid, Data = data });
        }

        public async Task Enroll()
        {
            Save();
            var guid = Guid.NewGuid().ToString();
            if (await LeaderboardService.RequestName(Model.UserName, guid) == LeaderboardService.RequestNameResults.Unavailable)
                throw new Exception("User Name \"" + Model.UserName + "\" is already taken on the leaderboard. Please choose a different name.");

            Model.QuestGuid = guid;
            Save();
            EnqueueInfo();
            EnqueueProgress();
        }

        public async Task Withdraw()
        {
            await LeaderboardService.Withdraw(Model.QuestGuid);
            Model.QuestGuid = null;
            Save();
        }

        #region ViewModel

        protected override void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            NotifyPropertyChanged(nameof(Name));
            NotifyPropertyChanged(nameof(CurrentProgram));
            Religious = new ReligiousViewModel(Sex.FromAbbreviation(Model.Sex), QuestProgramViewModel.GetHighScore(Model.UserName, Model.ActiveProgram));
        }

        #endregion
    }
}

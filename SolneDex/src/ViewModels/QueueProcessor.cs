/*
 * Uploads queued user data to the leaderboard service through one shared instance and exposes the
 * sync state for display. ProcessQueueAsync reads the QueueItem rows from the users database. It
 * posts each row either as personal info, when its data equals the marker value, or as progress
 * for the program id the data holds. QueueStatus feeds StatusName and StatusDescription, so every
 * status change also notifies those two derived properties. When the service replies NoSuchUser,
 * the matching local user's quest guid is cleared.
 */
namespace SolneDex.ViewModels
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using SolneDex.Models.Questions;
    using SolneDex.Models.Users;

    public class QueueProcessor : ViewModel
    {
        /// <summary>
        /// Marks a queue item as a personal-info upload; any other data value is treated as a
        /// program id.
        /// </summary>
        public const string PersonalInfoDataValue = "[info]";
        private QueueStatus queueStatus;
        private string errorMessage;

        private QueueProcessor()
        {
        }

        /// <summary>
        /// The constructor is private, so this single instance carries the queue status for the
        /// whole app.
        /// </summary>
        public static QueueProcessor Singleton { get; } = new QueueProcessor();

        public QueueStatus QueueStatus
        {
            get
            {
                return this.queueStatus;
            }
            set
            {
                this.queueStatus = value;
                this.NotifyPropertyChanged("QueueStatus");
                this.NotifyPropertyChanged("StatusName");
                this.NotifyPropertyChanged("StatusDescription");
            }
        }

        /// <summary>
        /// Display label for the current status; any value outside the three handled cases gives
        /// null.
        /// </summary>
        public string StatusName
        {
            get
            {
                switch (this.QueueStatus)
                {
                    case QueueStatus.Pending:
                        return "Pending";
                    case QueueStatus.Processing:
                        return "Uploading";
                    case QueueStatus.Synced:
                        return "Synced";
                    default:
                        return null;
                }
            }
        }

        public string StatusDescription
        {
            get
            {
                switch (this.QueueStatus)
                {
                    case QueueStatus.Pending:
                        return "Your information has not been updated to the server because you are offline.";
                    case QueueStatus.Processing:
                        return "Your information is currently being uploaded to the server.";
                    case QueueStatus.Synced:
                        return "All your information is up to date with the server.";
                    default:
                        return null;
                }
            }
        }

        public string ErrorMessage
        {
            get
            {
                return this.errorMessage;
            }
            set
            {
                this.errorMessage = value;
                this.NotifyPropertyChanged("ErrorMessage");
            }
        }

        /// <summary>
        /// Returns at once while a run is already Processing. With no queued rows, the status goes
        /// straight to Synced. On the first exception the loop stops, the status becomes Pending
        /// and the exception message is kept for display.
        /// </summary>
        public async Task ProcessQueueAsync()
        {
            if (this.QueueStatus != QueueStatus.Processing)
            {
                try
                {
                    var items = Database.UsersConnection.Table<QueueItem>().ToList();
                    foreach (var item in items)
                    {
                        // Each item clears the previous error and marks the run as Processing
                        // before posting.
                        this.ErrorMessage = null;
                        this.QueueStatus = QueueStatus.Processing;
                        if (item.Data == PersonalInfoDataValue)
                        {
                            await this.PostInfo(item.QuestGuid);
                        }
                        else
                        {
                            await this.PostProgress(item.QuestGuid, item.Data);
                        }
                        // A row is deleted only after its post returns without throwing, so a
                        // failed item and any rows after it stay queued for the next run.
                        Database.UsersConnection.Delete(item);
                    }
                    this.QueueStatus = QueueStatus.Synced;
                }
                catch (Exception e)
                {
                    this.QueueStatus = QueueStatus.Pending;
                    this.ErrorMessage = e.Message;
                }
            }
        }

        /// <summary>
        /// Sends sex, zip, birth year and group for the user with this guid. If no user matches,
        /// nothing is sent and the call returns normally, so the queue row is still deleted.
        /// </summary>
        private async Task PostInfo(string guid)
        {
            var user = User.FindByQuestGuid(guid);
            if (user != null)
            {
                var result = await LeaderboardService.PostInfo(guid, user.Sex, user.Zip.ToString(), user.BirthYear.ToString(), user.Group1);
                if (result == LeaderboardService.PostResults.NoSuchUser)
                {
                    this.ClearGuid(guid);
                }
            }
        }

        /// <summary>
        /// Reports the user's high score and the counts of each medal type for the queued program
        /// id. As with PostInfo, a missing user skips the post.
        /// </summary>
        private async Task PostProgress(string guid, string programId)
        {
            var user = User.FindByQuestGuid(guid);
            if (user != null)
            {
                var program = Program.FindById(programId);
                var score = QuestProgramViewModel.GetHighScore(user.UserName, programId);
                var medalSet = QuestProgramViewModel.GetMedalSet(user.UserName, programId);
                var result = await LeaderboardService.PostMedals(guid, program.ShortId, score, medalSet.DiamondMedalCount, medalSet.GoldMedalCount, medalSet.SilverMedalCount, medalSet.BronzeMedalCount);
                if (result == LeaderboardService.PostResults.NoSuchUser)
                {
                    this.ClearGuid(guid);
                }
            }
        }

        /// <summary>
        /// Called after a NoSuchUser reply; it detaches the guid from the local user and persists
        /// that change.
        /// </summary>
        private void ClearGuid(string guid)
        {
            var user = User.FindByQuestGuid(guid);
            user.QuestGuid = null;
            user.InsertOrUpdate();
        }
    }
}

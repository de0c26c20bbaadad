/*
 * Shows the leaderboard for the session user's current program. Sort order and filter are stored
 * on the session user's model, so each change is saved with the user and triggers a refresh. Each
 * refresh relabels the group filter choice, clears the board and waits for the queue processor. It
 * then fetches entries from the leaderboard service, sorted by medals or by score and limited to
 * the user's Group1 when filtered, and selects the user's own row. A session user must exist,
 * since every property here reads it.
 */
using SolneDex.Models.Service;
using SolneDex.Models.Users;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolneDex.ViewModels
{
    public class LeaderboardViewModel : SelectableProgramViewModel
    {
        private bool canFilter;
        private List<LeaderboardItemViewModel> leaderboard;
        private LeaderboardItemViewModel selectedLeaderboardItem;
        private bool isLeaderboardRefreshing;
        private bool isNetworkError;
        private int refreshNumber;

        public EnumChoice<LeaderboardSortOrder>[] SortOrderChoices { get; } = new[] {
            new EnumChoice<LeaderboardSortOrder>(LeaderboardSortOrder.QuestScore, "Score"),
            new EnumChoice<LeaderboardSortOrder>(LeaderboardSortOrder.Medals, "Medals")
        };

        public EnumChoice<LeaderboardSortOrder> SelectedSortOrderChoice {
            // Finds the choice whose value matches the stored sort order. The setter goes through
            // SortOrder, so saving and refreshing happen before this notice is raised.
            get => SortOrderChoices.First(choice => choice.Value == SortOrder) ;
            set  {
                if (SortOrder != value.Value) {
                    SortOrder = value.Value;
                    NotifyPropertyChanged(nameof(SelectedSortOrderChoice));
                }
            }
        }

        public EnumChoice<LeaderboardFilter>[] FilterChoices { get; } = new[] {
            new EnumChoice<LeaderboardFilter>(LeaderboardFilter.None, "Show All"),
            new EnumChoice<LeaderboardFilter>(LeaderboardFilter.Group1, null)      // label will be filled in later
        };

        public EnumChoice<LeaderboardFilter> SelectedFilterChoice
        {
            get => FilterChoices.First(choice => choice.Value == Filter);
            set
            {
                if (Filter != value.Value)
                {
                    Filter = value.Value;
                    NotifyPropertyChanged(nameof(SelectedFilterChoice));
                }
            }
        }

        public LeaderboardSortOrder SortOrder {
            get => SessionViewModel.GlobalSession.User.Model.LeaderboardSortOrder;
            set {
                // The check stops an equal value from saving the user and starting another fetch.
                if (SessionViewModel.GlobalSession.User.Model.LeaderboardSortOrder != value) {
                    SessionViewModel.GlobalSession.User.Model.LeaderboardSortOrder = value;
                    SessionViewModel.GlobalSession.User.Save();

                    NotifyPropertyChanged(nameof(SortOrder));
                    Refresh();
                }
            }
        }

        public LeaderboardFilter Filter {
            get => SessionViewModel.GlobalSession.User.Model.LeaderboardFilter;
            set {
                if (SessionViewModel.GlobalSession.User.Model.LeaderboardFilter != value) {
                    SessionViewModel.GlobalSession.User.Model.LeaderboardFilter = value;
                    SessionViewModel.GlobalSession.User.Save();

                    NotifyPropertyChanged(nameof(Filter));
                    Refresh();
                }
            }
        }

        public bool CanFilter {
            get => canFilter;
            private set {
                canFilter = value;
                NotifyPropertyChanged(nameof(CanFilter));
            }
        }

        public List<LeaderboardItemViewModel> Leaderboard {
            get => leaderboard;
            set {
                leaderboard = value;
                NotifyPropertyChanged(nameof(Leaderboard));
            }
        }

        public LeaderboardItemViewModel SelectedLeaderboardItem {
            get => selectedLeaderboardItem;
            set {
                selectedLeaderboardItem = value;
                NotifyPropertyChanged(nameof(SelectedLeaderboardItem));
            }
        }
        public bool IsLeaderboardRefreshing {
            get => isLeaderboardRefreshing;
            set {
                isLeaderboardRefreshing = value;
                NotifyPropertyChanged(nameof(IsLeaderboardRefreshing));
            }
        }
        public bool IsNetworkError {
            get => isNetworkError;
            set {
                isNetworkError = value;
                NotifyPropertyChanged(nameof(IsNetworkError));
            }
        }
        
        /// <summary>
        /// This is async void, so Refresh returns before data arrives. Failures inside the try only
        /// set IsNetworkError; nothing is rethrown. Only the latest refresh sets the board, the error
        /// and the spinner, so an earlier fetch that ends last changes nothing.
        /// </summary>
        protected override async void OnRefreshing(bool isInitializing)
        {
            base.OnRefreshing(isInitializing);

            var group = SessionViewModel.GlobalSession.User.Model.Group1;
            // Relabels the second filter choice with the current Group1 on each refresh, so a
            // changed group shows without rebuilding the choices.
            FilterChoices[1].Text = group;
            // CanFilter goes false for a blank group, but the stored Filter is not reset here.
            CanFilter = !string.IsNullOrWhiteSpace(group);

            // Cleared before the fetch, so the view shows an empty, spinning board rather than the
            // previous results.
            Leaderboard = null;
            SelectedLeaderboardItem = null;
            IsLeaderboardRefreshing = true;
            IsNetworkError = false;

            // Each refresh takes the next number. For example, refresh 1 starts and a sort change
            // then starts refresh 2; if fetch 1 ends last, its 1 no longer equals refreshNumber 2,
            // so it returns and leaves both flags to refresh 2.
            var thisRefresh = ++refreshNumber;
            try
            {
                // Awaits the queue processor before fetching; an exception from it is caught below
                // and shown as a network error.
                await QueueProcessor.Singleton.ProcessQueueAsync();
                // Filter None passes null for the group; any other filter passes Group1 as read at
                // this moment.
                var items = await LeaderboardService.GetLeaderboard(SessionViewModel.GlobalSession.User.CurrentProgram.Model.ShortId, SortOrder == LeaderboardSortOrder.Medals, Filter == LeaderboardFilter.None ? null : SessionViewModel.GlobalSession.User.Model.Group1);
                if (thisRefresh != refreshNumber)
                    return;
                Leaderboard = items.Select(model => new LeaderboardItemViewModel(model)).ToList();
                // Picks the row whose Name equals the user's name, or none if the user is not on
                // the returned board.
                SelectedLeaderboardItem = Leaderboard.FirstOrDefault(item => item.Name == SessionViewModel.GlobalSession.User.Name);
                IsNetworkError = false;
            }
            catch (Exception)
            {
                if (thisRefresh == refreshNumber)
                    IsNetworkError = true;
            }
            finally
            {
                if (thisRefresh == refreshNumber)
                    IsLeaderboardRefreshing = false;
            }
        }

        /// <summary>
        /// Pairs an enum value with a label. Text raises a change notice, so a relabelled choice
        /// updates in the view, while Value never changes.
        /// </summary>
        public class EnumChoice<T>: ViewModel
        {
            private string text;

            public EnumChoice(T value, string text) {
                Value = value;
                Text = text;
            }

            public T Value { get; }

            public string Text {
                get => text;
                set {
                    text = value;
                    NotifyPropertyChanged(nameof(Text));
                }
            }
        }
    }
}

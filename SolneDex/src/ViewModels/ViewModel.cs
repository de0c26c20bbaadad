using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace SolneDex.ViewModels
{
    public class ViewModel : INotifyPropertyChanged
    {
        private bool isReady;
        private bool isBusy;
        private bool hasRefreshed;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #region Bound Properties

        /// <summary>
        /// False until the first refresh; pages clear it on leaving and DoOnce clears it before its
        /// action runs.
        /// </summary>
        public bool IsReady {
            get => isReady;
            set {
                isReady = value;
                NotifyPropertyChanged(nameof(IsReady));
            }
        }

        public bool IsBusy {
            get => isBusy;
            set {
                isBusy = value;
                NotifyPropertyChanged(nameof(IsBusy));
            }
        }

        #endregion

        public void Refresh()
        {
            var isInitializing = !hasRefreshed;
            hasRefreshed = true;
            OnRefreshing(isInitializing);
            IsReady = true;
        }

        protected virtual void OnRefreshing(bool isInitializing)
        {
        }

        public void DoOnce(Action action)
        {
            if (!IsReady)
                return;
            IsReady = false;
            action();
        }

        public async Task DoOnceAsync(Func<Task> asyncAction)
        {
            if (!IsReady)
                return;
            IsReady = false;
            await asyncAction();
        }
    }
}

/*
 * Lets only the first call through until Reset clears the shared isBusy flag. Later calls are
 * skipped, and the generic form returns null for them.
 */
using System;
using System.Threading.Tasks;

namespace SolneDex.Views
{
    public class Debouncer
    {
        readonly object reentryLock = new object();
        bool isBusy;

        public void DoOnce(Action action)
        {
            // The check and the set happen together under the lock, so two threads cannot both
            // pass.
            lock (reentryLock) 
            {
                if (isBusy)
                    return;
                
                isBusy = true;
            }

            // The action runs outside the lock. The flag stays set afterwards, even if the action
            // throws.
            action();
        }

        public T? DoOnce<T>(Func<T> func) where T: struct
        {
            lock (reentryLock) 
            {
                if (isBusy)
                    return null;
                
                isBusy = true;
            }

            return func();
        }

        public async Task DoOnceAsync(Func<Task> asyncAction)
        {
            lock (reentryLock) 
            {
                if (isBusy)
                    return;

                isBusy = true;
            }

            await asyncAction();
        }

        public void Reset()
        {
            isBusy = false;
        }
    }
}

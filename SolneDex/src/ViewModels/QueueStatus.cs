/*
 * Enumerates queue statuses; Unspecified is 0, so an unset status defaults to it.
 */
namespace SolneDex.ViewModels
{
    public enum QueueStatus
    {
        Unspecified = 0,
        Synced = 1,
        Pending = 2,
        Processing = 3
    }
}

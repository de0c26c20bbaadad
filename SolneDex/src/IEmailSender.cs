/*
 * Declares an awaitable contract for sending an email with a subject and body.
 */
using System.Threading.Tasks;

namespace SolneDex
{
    interface IEmailSender
    {
        Task SendEmail(string subject, string messageBody);
    }
}

/*
 * Abstracts sending: an implementation takes a filled SendMailCommand and returns a Task to await.
 */
using Dominio.Mail.ApplicationCore.DomainModel.Commands;
using System.Threading.Tasks;

namespace Dominio.Mail.ApplicationCore.DomainModel.Services
{
    public interface IMailService
    {
        Task SendMailAsync(SendMailCommand command);
    }
}

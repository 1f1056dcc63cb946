/*
 * Paired subscribe and unsubscribe calls for password checking, plus an async setter reporting
 * success.
 */
using System.Threading.Tasks;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Services
{
    public interface IComboxPasswordService
    {
        void SubscribePasswordCheck();

        void UnsubscribePasswordCheck();

        Task<bool> SetNewPassword(string password);
    }
}

/*
 * Exposes whether recipes get unregistered and a call that stops Combox communication.
 */
namespace Melneto.Honeywell.ServiceTool.ViewModels.Contracts
{
  public interface IOnlineOperation
  {
    bool UnregisterRecipes { get; }

    void StopComboxCommunication();
  }
}

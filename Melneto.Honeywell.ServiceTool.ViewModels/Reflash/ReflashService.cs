/*
 * Base for reflash services that keeps the user interaction provider, so derived services can show
 * messages such as the text of a caught UIException.
 */
using Melneto.Honeywell.ServiceTool.ViewModels.Providers;

namespace Melneto.Honeywell.ServiceTool.ViewModels.Reflash;

public abstract class ReflashService
{
    protected readonly IUserInteractionProvider _userInteractionProvider;

    protected ReflashService(IUserInteractionProvider userInteractionProvider)
    {
        _userInteractionProvider = userInteractionProvider;
    }
}

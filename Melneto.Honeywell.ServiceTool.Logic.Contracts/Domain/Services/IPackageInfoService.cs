/*
 * Declares read access to the package version text, the build number and an optional build date.
 */
using System;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Services
{
    public interface IPackageInfoService
    {
        string GetVersion();

        int GetBuildNumber();

        DateTime? GetBuildDate();
    }
}

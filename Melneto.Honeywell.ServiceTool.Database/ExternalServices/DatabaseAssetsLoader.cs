/*
 * Points the shared asset loader at embedded resources in the runtime type's assembly, with the
 * asset name filling the {0} placeholder.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Helpers;
using System.Reflection;

namespace Melneto.Honeywell.ServiceTool.Database.ExternalServices
{
    public class DatabaseAssetsLoader : AssetsLoader
    {
        protected override Assembly fileAssembly => GetType().GetTypeInfo().Assembly;

        protected override string filePath => "Melneto.Honeywell.ServiceTool.Database.Assets.{0}";
    }
}

/*
 * Tells the shared asset loader to read resources embedded in this assembly, using a resource-name
 * pattern with a {0} placeholder.
 */
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Helpers;
using System.Reflection;

namespace Melneto.Honeywell.ServiceTool.Logic.ExternalServices
{
    public class LogicAssetsLoader : AssetsLoader
    {
        protected override Assembly fileAssembly => GetType().GetTypeInfo().Assembly;

        protected override string filePath => "Melneto.Honeywell.ServiceTool.Logic.Assets.{0}";
    }
}

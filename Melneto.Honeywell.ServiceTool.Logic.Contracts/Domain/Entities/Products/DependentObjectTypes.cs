/*
 * Lists dependent object kinds with fixed integer codes for localized string lookups.
 */
namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products
{
    public enum DependentObjectTypes
    {
        Undefined = 0,
        BoilerType = 1,
        ManualFile = 2,
        NetworkTranslationFile = 3,
        Control = 4,
        LoginKit = 5,
        /// <summary>
        /// None is an alias of Undefined, so both equal 0 and compare equal.
        /// </summary>
        None = Undefined,
    }
}

/*
 * Declares data access for boilers. It covers saved boilers and their details, brands and types, a
 * type's parameters and default parameter sets, end devices with their latest firmware, and the
 * default parameter set assigned to a boiler.
 */
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores
{
    public interface IBoilersStore
    {
        Boiler GetBoiler(int boilerId);

        BoilerDetail GetBoilerDetailById(int boilerId);

        /// <summary>
        /// Returns BoilerListDBO rows rather than Boiler entities, and the flag controls whether
        /// commissioning is taken into account.
        /// </summary>
        IEnumerable<BoilerListDBO> GetBoilersList(bool withCommissioning);

        ICollection<BoilerBrand> GetBrands();

        List<BoilerBrand> GetBrandsWithTypes();

        BoilerType GetBoilerTypeById(int boilerTypeId);

        ICollection<BoilerType> GetTypes(int brandId);

        ICollection<BoilerType> GetTypes();

        ICollection<Parameter> GetParametersForType(int boilerTypeId);

        ICollection<DefaultParameterSet> GetDefaultParameterSetsForType(int boilerTypeId);

        int SaveBoiler(Boiler boiler);

        void UpdateBoiler(int boilerId, Boiler boiler);

        void UpdateBoilerDetail(int boilerDetailId, BoilerDetail boilerDetail);

        void DeleteBoiler(int boilerId);

        ICollection<EndDevice> GetBoilerEndDevices(int boilerId);

        EndDeviceFirmware GetEndDeviceLatestFirmware(int endDeviceId);

        /// <summary>
        /// Returns a default parameter set id for a boiler type, which GetDefaultParameterSet takes
        /// to load the full set.
        /// </summary>
        int GetDefaultParameterSetIdForType(int boilerTypeId);

        DefaultParameterSet GetDefaultParameterSet(int defaultParameterSetId);

        int GetDefaultParameterSetForBoiler(int boilerId);

        /// <summary>
        /// Assigns a default parameter set, by its id, to one boiler.
        /// </summary>
        void UpdateDefaultParameterSetForBoiler(int boilerId, int defaultParameterSetId);
    }
}

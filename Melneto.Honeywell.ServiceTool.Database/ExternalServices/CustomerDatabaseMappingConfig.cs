/*
 * Builds one AutoMapper mapper that converts between the customer database action and
 * parameter-enum types and the product domain types. The constructor runs the whole setup once:
 * ConfigureAutoMapper registers the maps, the configuration is validated, and only then is Mapper
 * assigned. Callers therefore get either a validated mapper or none at all.
 */
using AutoMapper;
using AutoMapper.Internal;
using Melneto.Honeywell.ServiceTool.Logger;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase;
using System;

namespace Melneto.Honeywell.ServiceTool.Database.ExternalServices
{
    public class CustomerDatabaseMappingConfig
    {
        /// <summary>
        /// Stays null when building or validating the configuration throws, because the constructor
        /// logs and swallows the exception.
        /// </summary>
        internal IMapper Mapper { get; set; }

        public CustomerDatabaseMappingConfig()
        {
            try
            {
                CreateMaps();
            }
            catch (Exception ex)
            {
                Logger.Logger.Log_Exception(ex, null);
            }
        }

        private void CreateMaps()
        {
            var config = new MapperConfiguration(ConfigureAutoMapper);
            // Throws if any destination member is neither mapped nor ignored, which is why the
            // maps below ignore navigation and key members; a throw here leaves Mapper unset.
            config.AssertConfigurationIsValid();// checks the configurations
            Mapper = config.CreateMapper();
        }

        protected void ConfigureAutoMapper(IMapperConfigurationExpression mapper)
        {
            MapAction(mapper);
        }

        private void MapAction(IMapperConfigurationExpression mapper)
        {
            // Lets the second CDParameterValueEnum map below add to the first instead of failing
            // as a duplicate.
            mapper.Internal().AllowAdditiveTypeMapCreation = true;

            #region New Manside Config

            mapper.CreateMap<Logic.Contracts.Domain.Entities.Products.Action, CDAction>()
                .ForMember(x => x.SectionIds, x => x.Ignore())
                .ForMember(x => x.Orders, x => x.Ignore());

            mapper.CreateMap<CDAction, Logic.Contracts.Domain.Entities.Products.Action>()
                .ForMember(x => x.SectionActionMap, x => x.Ignore());

            mapper.CreateMap<CDParameterValueEnum, Logic.Contracts.Domain.Entities.Products.ParameterValueEnum>()
                .ForMember(x => x.ParameterValueEnumChoices,
                    opts => opts.MapFrom(src => src.Choices));

            mapper.CreateMap<CDParameterValueEnum, Logic.Contracts.Domain.Entities.Products.ParameterValueEnum>()
                .ForMember(x => x.Id, opts => opts.MapFrom(src => src.Id))
                .ForMember(x => x.ParameterValueEnumChoices,
                    opts => opts.MapFrom(src => src.Choices))
                .ForMember(x => x.Parameters, opts => opts.Ignore());

            // This element map is used when Choices is mapped to ParameterValueEnumChoices;
            // ReverseMap also registers the opposite direction.
            mapper.CreateMap<CDParameterValueEnumChoice, Logic.Contracts.Domain.Entities.Products.ParameterValueEnumChoice>()
                .ForMember(x => x.NameLocalizedStringKey, opts => opts.MapFrom(src => src.NameLocalizedStringKey))
                .ForMember(x => x.Value, opts => opts.MapFrom(src => src.Value))
                .ForMember(x => x.Id, opts => opts.Ignore())
                .ForMember(x => x.ParameterValueEnumId, opts => opts.Ignore())
                .ForMember(x => x.ParameterValueEnum, opts => opts.Ignore())
                .ReverseMap();

            #endregion
        }
    }
}

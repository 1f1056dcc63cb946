/*
 * Reads and writes boilers and their related catalogue data (brands, types, parameter sets, end
 * devices, firmware) through the shared IServiceToolDbContext that StoreBase exposes as Context.
 * Single entities come from GetOne followed by LoadChildren calls for the navigation properties
 * callers need. Lists come from LINQ over Query() or from raw SQL. Inserts and the
 * default-parameter-set update run inside RunInTransaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.DBO;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
	public class BoilersStore :StoreBase<IServiceToolDbContext>, IBoilersStore
	{
		/// <summary>
		/// Loads the boiler, then its detail, type and service reports. The detail's two country
		/// references can only be loaded once BoilerDetail itself is filled, hence the nested step.
		/// </summary>
		public Boiler GetBoiler(int boilerId) {
			var result = Context.Boilers.GetOne(boilerId);
			Context.LoadChildren(result, b => b.BoilerDetail);
			Context.LoadChildren(result, b => b.BoilerType, true);
			Context.LoadChildren(result, b => b.ServiceReports);

			if (result.BoilerDetail != null) {
				Context.LoadChildren(result.BoilerDetail, bd => bd.ClientAddressCountry);
				Context.LoadChildren(result.BoilerDetail, bd => bd.ClientPhoneCountry);
			}

			return result;
		}

		public BoilerDetail GetBoilerDetailById(int boilerId) {
			var boiler = GetBoiler(boilerId);
			return boiler.BoilerDetail;
		}

		/// <summary>
		/// Flattens each boiler with its type, brand and detail into BoilerListDBO rows via raw
		/// SQL; the inner joins drop any boiler missing one of those three rows.
		/// </summary>
		public IEnumerable<BoilerListDBO> GetBoilersList(bool withCommissioning) {
			String query = $"SELECT Boiler.Id as BoilerId, Boiler.Name as BoilerName, BoilerType.Id as BoilerTypeId, BoilerType.Name as BoilerTypeName, BoilerBrand.Id as BoilerBrandId, BoilerBrand.Name as BoilerBrandName, BoilerDetail.BoilerCity as City, BoilerDetail.BoilerAddress as Address, BoilerDetail.BoilerNote as Note " +
			                           "FROM Boiler " +
			                           "INNER JOIN BoilerType ON Boiler.BoilerTypeId == BoilerType.Id " +
			                           "INNER JOIN BoilerBrand ON BoilerType.BoilerBrandId == BoilerBrand.Id " +
			                           "INNER JOIN BoilerDetail ON Boiler.BoilerDetailId == BoilerDetail.Id ";

			// Without commissioning, a boiler is kept only when no ServiceReport for it has
			// IsComminsion == 1.
			if (withCommissioning == false) {
				query += "WHERE (SELECT count(*) FROM ServiceReport WHERE IsComminsion == 1 AND ServiceReport.BoilerId == Boiler.Id) == 0";
			}

			return Context.DbConnection.Query<BoilerListDBO>(query, new object[] { });
		}

		public ICollection<BoilerBrand> GetBrands() {
			var brands = Context.BoilerBrands.Query().ToList();

			Context.LoadChildren(brands, x => x.BoilerTypes);

			return brands;
		}

		public List<BoilerBrand> GetBrandsWithTypes() {
			// Distinct brand ids taken from every boiler type, so brands with no types are left
			// out; the types are materialised with ToList before projecting.
			var ids = Context.BoilerTypes.Query().ToList().Select(x => x.BoilerBrandId).Distinct();
			var query = $"SELECT * FROM {nameof(BoilerBrand)} WHERE Id IN ({IdsToQueryString(ids)})";

			return Context.BoilerBrands.Query(query).ToList();
		}

		public BoilerType GetBoilerTypeById(int boilerTypeId) {
			var type = Context.BoilerTypes.GetOne(boilerTypeId);

			if (type != null) { Context.LoadChildren(type, b => b.ParameterMaps, true); }

			return type;
		}

		public ICollection<Parameter> GetParametersForType(int boilerTypeId) {
			return Context.Parameters.Query().Where(x => x.BoilerTypeMap.BoilerTypeId == boilerTypeId).ToList();
		}

		/// <summary>
		/// Resolves the set ids through BoilerTypeParameterSetMaps, then loads each matching set
		/// with its DefaultParameter children.
		/// </summary>
		public ICollection<DefaultParameterSet> GetDefaultParameterSetsForType(int boilerTypeId) {
			var parameterSetIds = Context.BoilerTypeParameterSetMaps.Query().Where(b => b.BoilerTypeId == boilerTypeId)?.ToList().Select(ps => ps.DefaultParameterSetId).ToList();

			if (parameterSetIds?.Any() == true) {
				var parameterSets = Context.DefaultParameterSets.Query().Where(x => parameterSetIds.Contains(x.Id))?.ToList();

				foreach (var parameterSet in parameterSets) {
					Context.LoadChildren(parameterSet, p => p.DefaultParameter);
				}

				return parameterSets;
			}

			// With no mapped sets the result is null, not an empty collection.
			return null;
		}

		public ICollection<BoilerType> GetTypes() {
			return Context.BoilerTypes.Query().ToList();
		}

		public ICollection<BoilerType> GetTypes(int brandId) {
			return Context.BoilerTypes.Query().Where(bt => bt.BoilerBrandId.Equals(brandId)).ToList();
		}

		public int SaveBoiler(Boiler boiler) {
			var newBoilerId = 0;

			// The detail is inserted first so that its Id, read after the insert, can be copied
			// into BoilerDetailId. Both inserts share one transaction, and the boiler's Id read
			// after its insert is returned.
			Context.RunInTransaction(() => {
				var boilerDetail = boiler.BoilerDetail;
				if (boilerDetail != null) {
					Context.BoilerDetails.Insert(boilerDetail);
					boiler.BoilerDetailId = boilerDetail.Id;
				}

				Context.Boilers.Insert(boiler);
				newBoilerId = boiler.Id;
			});

			return newBoilerId;
		}

		/// <summary>
		/// Forces the given id onto the boiler before updating. The detail is updated only when
		/// attached, and the two updates are not wrapped in a transaction.
		/// </summary>
		public void UpdateBoiler(int boilerId, Boiler boiler) {
			boiler.Id =  boilerId;
			Context.Boilers.Update(boiler);

			if (boiler.BoilerDetail != null) {
				Context.BoilerDetails.Update(boiler.BoilerDetail);
			}
		}

		public void UpdateBoilerDetail(int boilerDetailId, BoilerDetail boilerDetail) {
			boilerDetail.Id = boilerDetailId;

			Context.BoilerDetails.Update(boilerDetail);
		}

		/// <summary>
		/// Unknown ids are ignored.
		/// </summary>
		public void DeleteBoiler(int boilerId) {
			var boiler = Context.Boilers.GetOne(boilerId);

			if (boiler != null) {
				Context.Boilers.Delete(boiler);
			}
		}

		/// <summary>
		/// Returns null for an unknown boiler; otherwise the end devices come from the maps of the
		/// boiler's type, not from the boiler itself.
		/// </summary>
		public ICollection<EndDevice> GetBoilerEndDevices(int boilerId) {
			var boiler = Context.Boilers.GetOne(boilerId);

			if (boiler == null) { return null; }

			var boilerEndDeviceMaps = Context.BoilerTypeEndDeviceMaps.Query().Where(x => x.BoilerTypeId == boiler.BoilerTypeId).ToList();
			Context.LoadChildren(boilerEndDeviceMaps, x => x.EndDevice);

			return boilerEndDeviceMaps.Select(x => x.EndDevice).ToList();
		}

		/// <summary>
		/// Loads the device's firmwares into memory and picks the one with the highest
		/// FirmwareVersion, or null when none exist.
		/// </summary>
		public EndDeviceFirmware GetEndDeviceLatestFirmware(int endDeviceId) {
			return Context.EndDeviceFirmwares.Query()
				.Where(x => x.EndDeviceId == endDeviceId).ToList()
				.OrderByDescending(x => x.FirmwareVersion)
				.FirstOrDefault();
		}

		/// <summary>
		/// 0 when no boiler type has that id.
		/// </summary>
		public int GetDefaultParameterSetIdForType(int boilerTypeId) {
			return Context.BoilerTypes.GetOne(boilerTypeId)?.DefaultParameterSetId ?? 0;
		}

		public DefaultParameterSet GetDefaultParameterSet(int defaultParameterSetId) {
			var parameterSet = Context.DefaultParameterSets.GetOne(defaultParameterSetId);

			if (parameterSet != null) {
				Context.LoadChildren(parameterSet, d => d.DefaultParameter);
			}

			return parameterSet;
		}

		/// <summary>
		/// 0 when the boiler is not found.
		/// </summary>
		public int GetDefaultParameterSetForBoiler(int boilerId) {
			return Context.Boilers.GetOne(boilerId)?.DefaultParameterSetId ?? 0;
		}

		/// <summary>
		/// Writes only the DefaultParameterSetId column, leaving the rest of the boiler row
		/// untouched.
		/// </summary>
		public void UpdateDefaultParameterSetForBoiler(int boilerId, int defaultParameterSetId) {
			Context.RunInTransaction(() => {
				Context.DbConnection.Execute($"UPDATE Boiler SET DefaultParameterSetId = {defaultParameterSetId} WHERE Id = {boilerId}");
			});
		}
	}
}

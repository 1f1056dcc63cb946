/*
 * Returns the newest combox firmware: all rows are loaded, sorted in memory by FirmwareVersion
 * descending, and the first is taken, or null when the table is empty.
 */
using System.Linq;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities;
using Melneto.Honeywell.ServiceTool.Database.Storage.Contracts;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Stores;
using Melneto.Xamarin.Infrastructure.Domain;

namespace Melneto.Honeywell.ServiceTool.Database.Domain
{
	public class ComboxFirmwaresStore : StoreBase<IServiceToolDbContext>, IComboxFirmwaresStore
	{
		public ComboxFirmware GetLatestComboxFirmware() {
			return Context.ComboxFirmwares
				.Query().ToList()
				.OrderByDescending(x => x.FirmwareVersion)
				.FirstOrDefault();
		}
	}
}

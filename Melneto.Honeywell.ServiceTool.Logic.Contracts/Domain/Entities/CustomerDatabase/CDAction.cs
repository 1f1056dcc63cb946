/*
 * Action record that holds its section ids and order values as plain arrays instead of mapped
 * relationships.
 */
using System;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.CustomerDatabase;

public class CDAction : ProductBaseEntity
{
    public string Type { get; set; }
    public string Data { get; set; }
    public int[] SectionIds { get; set; }
    public int[] Orders { get; set; }
}

/*
 * Named manual. Its pages link back through ManualPage.ManualId, and without cascade a recursive
 * read skips them.
 */
using System.Collections.Generic;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class Manual : ProductBaseEntity
{

    public string Name { get; set; }

    [OneToMany]
    public ICollection<ManualPage> ManualPages{ get; set; }
    }

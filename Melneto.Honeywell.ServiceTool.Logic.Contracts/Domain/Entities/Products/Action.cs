/*
 * Stored action with type and data text, linked one-to-one to the SectionActionMap whose ActionId
 * points at it.
 */
using System;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class Action : ProductBaseEntity
{
    public string Type { get; set; }
    public string Data { get; set; }
        
    [OneToOne]
    public SectionActionMap SectionActionMap { get; set; }

    }

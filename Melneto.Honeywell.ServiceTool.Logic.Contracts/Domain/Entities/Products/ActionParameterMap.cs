/*
 * Link row joining an action to a parameter by id. Reading children fills Parameter from
 * ParameterId.
 */
using System;
using SQLiteNetExtensions.Attributes;

namespace Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Products;

public class ActionParameterMap : ProductBaseEntity
{
    [ForeignKey(typeof(Action))]
    public int ActionId { get; set; }

    [ForeignKey(typeof(Parameter))]
    public int ParameterId { get; set; }

    [ManyToOne]
    public Parameter Parameter { get; set; }
}

/*
 * Keeps one list of service report parameters for each caller type, held in memory for the
 * lifetime of the instance. Saving and clearing are keyed by that type.
 */
using System;
using System.Collections.Generic;
using Melneto.Honeywell.ServiceTool.Logic.Contracts.Domain.Entities.Users;

namespace Melneto.Honeywell.ServiceTool.ViewModels;

public sealed class ParametersSnapshotStorage
{
    private readonly Dictionary<Type, List<ServiceReportParameter>> _storage;
    
    public ParametersSnapshotStorage()
    {
        _storage = new Dictionary<Type, List<ServiceReportParameter>>();
    }
    
    internal void SaveParametersForType(List<ServiceReportParameter> parameters, Type caller)
    {
        // Replaces any list saved earlier for the same type. The list reference itself is stored,
        // so later edits by the caller show up here.
        _storage[caller] = parameters;
    }
    
    internal void ClearForType(Type caller)
    {
        _storage.Remove(caller);
    }
}

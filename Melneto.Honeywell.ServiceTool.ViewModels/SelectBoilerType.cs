namespace Melneto.Honeywell.ServiceTool.ViewModels;

/// <summary>
/// Typ połączenia z kotłem
/// </summary>
public enum SelectBoilerType
{
    /// <summary>
    /// Nieokreślony typ połączenia
    /// </summary>
    Unknown = -1,

    /// <summary>
    /// Uruchamianie
    /// </summary>
    Commissioning = 0,

    /// <summary>
    /// Odczyty serwisowe
    /// </summary>
    Maintenance = 1,

    /// <summary>
    /// Praca instalacji
    /// </summary>
    InstalledBoilerOperation = 2,

    /// <summary>
    /// Ewidencja kotłów
    /// </summary>
    Evidence = 3
}

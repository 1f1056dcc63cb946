/*
 * Enumerations shared by the client contracts: measurement units, byte error codes, connection
 * kinds, logging states and firmware update errors. Many members are aliases that are assigned
 * another member's value. Such names compare equal, and turning a number back into a name may
 * return any of them.
 */
namespace Melneto.Honeywell.ServiceTool.ComboxClient.Contracts.Objects
{
    /// <summary>
    /// Unit of measurement
    /// </summary>
    public enum ComboxValueTypeUnit
    {
        None = 0,
        Rpm = 1,
        Hz = 2,
        Celsius = 3,
        Bar = 4,
        LitersPerMinute = 5,
        Kw = 6,
        MicroAmper = 7,
        Percent = 8,
        MilliSecond = 9,
        Second = 10,
        Minute = 11,
        Hour = 12,
        CelsiusPerMinute = 13,
        Volt = 14,
        /// <summary>
        /// NoUnit, Unknown, Unspecific and Point all equal None (0), so a unit of 0 cannot say
        /// which of them was meant.
        /// </summary>
        NoUnit = None,
        Unknown = None,
        Unspecific = None,
        Point = None,
        Counts = 15,
        MilliEuroHour = 16,
        Joule = 17,
        EuroGram = 18,
        MemsPulses = 19,
        CubicCentimeterMinute = 20,
        PressureOffset = 21,
        InchInchOfWater = 22,
        DecipascalDeciPascal = 23,
        Kilopascal = 24,
        AngulaDegree = 25,
    }

    /// <summary>
    /// This is backed by a byte. Codes such as 0x02, 0x08 or 0x0A have no name, so casting them
    /// gives an unnamed value that Enum.IsDefined rejects.
    /// </summary>
    public enum ErrorType : byte
    {
        UnknownCommand = 0x01,
        InvalidData = 0x03,
        InvalidLicenseFile = 0x05,
        RecipeNotRegistered = 0x06,
        ConfigurationNotSelected = 0x07,
        UnsupportedCommand = 0x09,
        DeregistrationOfAllRecipesInProgress = 0x0C,
        LongTermProcessing = 0x0D,
        UncompleteRequest = 0x0E,
        LoggingRecovery = 0x0F,
        Timeout = 0x10,
        UnknowId = 0x11,
        OutOfRange = 0x12,
        WriteError = 0x13,
        ComboxBadCommand = 0x00,
        /// <summary>
        /// UNKNOWN is UnknowId (0x11), not a separate code.
        /// </summary>
        UNKNOWN = UnknowId,
    }

    /// <summary>
    /// This shares several codes with ErrorType, but 0x01 means Unknown here and UnknownCommand
    /// there. 0x08 exists only here, and 0xFD to 0xFF mark exception, limit and OK.
    /// </summary>
    public enum ComboxErrorType : byte
    {
        Unknown = 0x01,
        InvalidData = 0x03,
        InvalidLicenseFile = 0x05,
        RecipeNotRegistered = 0x06,
        ConfigurationNotSelected = 0x07,
        InvalidCommandData = 0x08,
        UnsupportedCommand = 0x09,
        DeregistrationOfAllRecipesInProgress = 0x0C,
        Exception = 0xFD,
        Limit = 0xFE,
        OK = 0xFF,
    }

    /// <summary>
    /// Type of connection to the device
    /// </summary>
    public enum ComboxConnectionType
    {
        Disconnected = 0,
        ComboxConnected = 1,
        EndDeviceConnected = 2,
        Bluetooth = 3,
        /// <summary>
        /// The aliases below collapse onto the three base values, so NoConnection and Unknown both
        /// equal Disconnected.
        /// </summary>
        NoConnection = Disconnected,
        Unknown = Disconnected,
        Combox = ComboxConnected,
        ComboxOnlyConnection = ComboxConnected,
        EndDevice = EndDeviceConnected,
        ComboxWithEndDeviceConnection = EndDeviceConnected,
    }

    /// <summary>
    /// The first member is 0, so a default, non-nullable value reads as RolePasswordRequired.
    /// </summary>
    public enum DatabaseConfigurationError
    {
        RolePasswordRequired,
        InvalidRolePassword,
        NoDatabasePasswordSet
    }

    /// <summary>
    /// Off, On, Paused and Busy have the same numbers as in ControlLoggingStatus (0 to 3). Fast and
    /// Slow have no counterpart.
    /// </summary>
    public enum DataLoggingOperationStatus
    {
        Off = 0,
        On = 1,
        Paused = 2,
        Busy = 3,
        Idle = Off,
        Logging = On,
        InProgress = Busy,
    }

    /// <summary>
    /// Idle is 0, so it is the default.
    /// </summary>
    public enum ComboxPeriodicalConnectionCheckStatus
    {
        Idle,
        Running,
        Stopped,
    }

    public enum ControlLoggingStatus
    {
        Off,
        On,
        Paused,
        Busy,
        Fast,
        Slow
    }

    public enum UploadFileType
    {
        ComboxFw,
        EndDeviceFw,
    }

    /// <summary>
    /// NoError is 14 rather than 0, so a default value reads as Unknown and not as success.
    /// </summary>
    public enum FirmwareUpdateError
    {
        Unknown = 0,
        InvalidState = 1,
        TimeoutExceeded = 2,
        FirmwareUpdateFailed = 3,
        NotReady = 4,
        FirmwareFileUploadFailed = 5,
        InvalidFirmwareFile = 6,
        Busy = 7,
        FirmwareFileMissing = 8,
        ButtonBroken = 9,
        FlashingUnsupported = 10,
        FirmwareUpdateWarning = 11,
        ProgrammingInterfaceWarning = 12,
        ProgrammingInterfaceBroken = 13,
        NoError = 14,
        InternalError = 15,
        LastVerificationFailed = 16,
        UploadToInstaller_DeviceRestarted = 17,
        UploadToInstaller_WaitingTooLong = 18,
        Invalid = InvalidState,
        InvalidStatus = InvalidState,
        Timeout = TimeoutExceeded,
        OtaFailed = FirmwareUpdateFailed,
        DeviceNotReady = NotReady,
        UploadFailed = FirmwareFileUploadFailed,
        InvalidFile = InvalidFirmwareFile,
        InvalidFirmwareData = InvalidFirmwareFile,
        DeviceBusy = Busy,
        DeviceIsBussy = Busy,
        FirmwareUpdateCancelledDeviceBusy = Busy,
        FirmwareUpdatedCancelledDeviceBusy = Busy,
        FileMissing = FirmwareFileMissing,
        FirmwareFileExchangeButtonBroken = ButtonBroken,
        UpdateNotSupported = FlashingUnsupported,
        /// <summary>
        /// CommunicationError is the same value as ProgrammingInterfaceBroken (13).
        /// </summary>
        CommunicationError = ProgrammingInterfaceBroken
    }
}

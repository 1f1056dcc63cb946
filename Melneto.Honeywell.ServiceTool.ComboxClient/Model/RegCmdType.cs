using System;

namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    /// <summary>
    /// Type of the visibility state of recipe
    /// </summary>
    public enum RegCmdType
    {
        /// <summary>
        /// Unknown state, default state of the recipe
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// Idle is current command in case of nothing to request
        /// </summary>
        Idle,

        /// <summary>
        /// Error is the command status
        /// in case of a communication read error
        /// </summary>
        Error,

        /// <summary>
        /// Done is the commands request status
        /// </summary>
        Done,

        /// <summary>
        /// Read limit request
        /// </summary>
        ReadLimitRequest,

        /// <summary>
        /// Read limit waiting for response
        /// </summary>
        ReadLimitWait,

        /// <summary>
        /// Read data request
        /// </summary>
        ReadDataRequest,

        /// <summary>
        /// Read data waiting for response
        /// </summary>
        ReadDataWait,

        /// <summary>
        /// Write and read of limit and data
        /// used for recipe synonym attributes
        /// </summary>
        WriteReadRequest,

        /// <summary>
        /// Write and read is waiting for response
        /// </summary>
        WriteReadWait,

        /// <summary>
        /// Read data after write of synonym attributes
        /// </summary>
        WriteDataRequest,

        /// <summary>
        /// Read data after write is waiting for response
        /// </summary>
        WriteDataWait,

        /// <summary>
        /// Write request
        /// </summary>
        ExternRequest,

        /// <summary>
        /// Waiting for response of write request
        /// </summary>
        ExternWait,

        /// <summary>
        /// Not in use
        /// </summary>
        GenericRequest,

        /// <summary>
        /// Not in use
        /// </summary>
        GenericWait,

        /// <summary>
        /// Requat all recipes in Loop command.
        /// This command cycles between other commands
        /// </summary>
        LoopRequest,

        /// <summary>
        /// Loop Wait is set in case of no new hardware visibility command nor visibility loop command nor waiting loop command
        /// </summary>
        LoopWait,

        /// <summary>
        /// If an end device with RTS signal is connected.
        /// </summary>
        /// <remarks>OTA tool may use it.</remarks>
        InterfaceEnable,

        /// <summary>
        /// If an end device with RTS signal is connected.
        /// </summary>
        InterfaceRts,

        /// <summary>
        /// If an end device with RTS signal is connected.
        /// </summary>
        InterfaceDisable,

        /// <summary>
        /// Values after Unknown = -1 are implicit, starting from Idle = 0. Inserting or moving a
        /// member shifts every later value. Each Wait member is its Request member plus one, e.g.
        /// ReadLimitRequest 3 and ReadLimitWait 4. default(RegCmdType) is Idle, not Unknown.
        /// </summary>
        Deactivation,   // -> 20
    }
}

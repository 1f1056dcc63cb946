namespace Melneto.Honeywell.ServiceTool.ComboxClient.Model
{
    /// <summary>
    ///  Used to represent status of the default configuration method
    /// </summary>
    public enum DefaultConfigurationRoleStatus
    {
        /// <summary>
        ///  Selected role is used
        /// </summary>
        SelectedRole,
        /// <summary>
        ///  Default role is used
        /// </summary>
        DefaultRole
    }
}

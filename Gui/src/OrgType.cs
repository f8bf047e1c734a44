namespace Gui
{
    /// <summary>
    /// Values are implicit from 0, so Custom is what an unset OrgType holds.
    /// </summary>
    public enum OrgType
    {
        /// <summary>
        /// Default org type container.
        /// </summary>
        Custom,

        /// <summary>
        /// Org type for direct IP addresses.
        /// </summary>
        DirectIPs,

        /// <summary>
        /// Org type for anonymous sources.
        /// </summary>
        Anonymous,

        /// <summary>
        /// Org type for embed IP addresses.
        /// </summary>
        Processing
    };
}

using System;
using System.Net;

namespace TtcCommon
{
    /// <summary>
    /// Reputation of a traffic requestor; a display filter is a mask of these.
    /// </summary>
    [Flags]
    public enum ReputationCategory
    {
        Low = 1,
        Medium = 2,
        High = 4,
        Reset = 8,
        Unknown = 16
    }

    public enum FilterStatus
    {
        Allow,
        Block
    }

    [Flags]
    public enum TRState
    {
        None = 0,
        CanRemove = 1
    }

    public enum TRListType
    {
        TL_LIVE,
        TL_IDLE
    }

    [Flags]
    public enum TEFlags
    {
        None = 0,
        Blocked = 1
    }

    /// <summary>
    /// Names one traffic requestor (TR): a host name or an address.
    /// </summary>
    public class TRHandle
    {
        public uint id;

        public TRHandle(string hostName)
        {
            IPAddress address;
            HostName = hostName;
            IsDomainName = !IPAddress.TryParse(hostName, out address);
            Address = address;
        }

        public TRHandle(TEInfo info)
        {
            Address = info.ipAddress.ToIPAddress(info.ipv6);
            HostName = Address.ToString();
        }

        public bool IsDomainName { get; private set; }
        public string HostName { get; private set; }
        public IPAddress Address { get; private set; }
        public string HashString { get { return HostName; } }
    }

    public struct TRInfo
    {
        public TRHandle handle;
        public FilterStatus status;
        public bool Inherit;
        public bool IsLocal;
        public bool ShowEndpoints;
        public uint reputation;
        public uint endpointCount;
        public TRState state;
        public long lastActiveTime;

        public TimeSpan SilentInterval { get { return DateTime.Now - DateTime.FromFileTime(lastActiveTime); } }
    }

    /// <summary>
    /// One traffic endpoint (TE): an address a TR resolved to.
    /// </summary>
    public struct TEInfo
    {
        public byte[] ipAddress;
        public bool ipv6;
        public TEFlags flags;
        public long lastActiveTime;
    }

    public struct ProcInfo
    {
        public uint processId;
        public uint groupId;
        public FilterStatus status;
    }

    public class ProcessInfo
    {
        /// <summary>
        /// The process as the driver keeps it; status is its own.
        /// </summary>
        public ProcInfo Info;

        /// <summary>
        /// The status in force for the TR and group it was read for.
        /// </summary>
        public FilterStatus Status;

        public string FullPath;

        public string ExeName
        {
            get { return FullPath.Substring(FullPath.LastIndexOfAny(new[] { '/', '\\' }) + 1); }
        }
    }
}

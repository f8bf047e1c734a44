/*
 * Names IP addresses from three static tables and classifies any address the tables do not name.
 * Init clears the alias table and refills it from multicasts.txt through Deserialize. It then
 * records the unicast, gateway and DNS addresses of this machine's Ethernet and wireless adapters.
 * Until Init runs, the tables are empty and only the built-in range checks apply. Lookup tries the
 * file aliases, then the local and DNS names, then decodes scoped IPv6 multicast forms, and
 * finally applies fixed IPv4 and IPv6 range tests, returning a description and an IPAddressType.
 * IsDNSAddress answers from the DNS table alone.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using WelterixCommon;

namespace Gui
{

    /// <summary>
    /// _map holds the file aliases, _localMap holds this machine's unicast and gateway addresses,
    /// and _dns holds its DNS servers. Init clears only _map, so on a repeat call the Add calls for
    /// _localMap and _dns fail on addresses already present, and the earlier names stay.
    /// </summary>
    public static class StaticAliases
    {

        #region variables

        /// <summary>
        /// Contains all DNS addresses found on this machine.
        /// </summary>
        private static Dictionary<IPAddress, string> _dns = new Dictionary<IPAddress, string>();

        /// <summary>
        /// Contains specific addresses found on this machine.
        /// </summary>
        private static Dictionary<IPAddress, string> _localMap = new Dictionary<IPAddress, string>();

        /// <summary>
        /// Contains predefined multicasts and all other addresses from the multicasts.txt file.
        /// </summary>
        private static Dictionary<IPAddress, string> _map = new Dictionary<IPAddress, string>();

        #endregion

        /// <summary>
        /// Given an IP address, return whether it's one of this machine's DNS server addresses.
        /// </summary>
        public static bool IsDNSAddress(IPAddress address)
        {
            // Only keys that Init added to _dns count, so before Init this returns false for every
            // address. A null address makes TryGetValue throw ArgumentNullException.
            string value;
            if (_dns.TryGetValue(address, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lookup description of IP address
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public static string Lookup(IPAddress address, out IPAddressType type)
        {
            // The checks run in a fixed order and the first match wins: file aliases, then this
            // machine's names, then decoded IPv6 multicast forms, then range tests. An address
            // that matches none of them comes back as WorldArea with a null description.
            string value;

            // search for custom multicasts and any other custom aliases
            if (_map.TryGetValue(address, out value))
            {
                // Every file alias reports Multicast whatever the address is, because _map is
                // checked before any classification; a loopback or unicast entry in multicasts.txt
                // is still typed Multicast.
                type = IPAddressType.Multicast;
                return value;
            }

            // next, see if its a DNS or one of this computer's network addresses
            if (_localMap.TryGetValue(address, out value) || _dns.TryGetValue(address, out value))
            {
                // A gateway or DNS server is typed LocalArea here even when its address is public,
                // because these tables are checked before the range tests below.
                type = IPAddressType.LocalArea;
                return value;
            }

            // next Multicast
            byte[] bytes = address.GetAddressBytes();

            // get link scope type
            if (address.AddressFamily == AddressFamily.InterNetworkV6)
            {
                // BitConverter reads the first 8 bytes in machine order, so on a little-endian
                // machine 0x02FF means byte FF, then 02, then six zero bytes. Each case therefore
                // requires a flag nibble of 0 and zero second, third and fourth groups. For
                // example, ff02::1:ff12:3456 gives 0x02FF and scope Link.
                ulong prefix = BitConverter.ToUInt64(bytes, 0);
                string scopeString;
                switch (prefix)
                {
                    // The second byte of FF0s carries the scope code: 1 Interface, 2 Link, 3
                    // Realm, 4 Admin, 5 Site, 8 Organization, E Global. Deserialize uses the same
                    // codes and names when it expands FF0X templates.
                    case 0x01FF:
                        scopeString = "Interface";
                        break;
                    case 0x02FF:
                        scopeString = "Link";
                        break;
                    case 0x03FF:
                        scopeString = "Realm";
                        break;
                    case 0x04FF:
                        scopeString = "Admin";
                        break;
                    case 0x05FF:
                        scopeString = "Site";
                        break;
                    case 0x08FF:
                        scopeString = "Organization";
                        break;
                    case 0x0EFF:
                        scopeString = "Global";
                        break;
                    default:
                        // Any other prefix, including multicast with flag bits set or with nonzero
                        // second to fourth groups, skips the detailed decoding and is left to the
                        // range tests below.
                        scopeString = null;
                        break;
                }
                // When no detailed form below matches, the scope string is dropped and the generic
                // tests name the address. For example, ff02::5 matches none of them and falls
                // through to Link Multicast.
                if (scopeString != null)
                {
                    // 1 byte followed by 7 zero bytes: multicast address
                    // FF0S::1:FFXX:XXXX: Solicited-Node Address. Solicited-Node Multicast addresses 
                    // are a much better way to have two nodes find out about each other's Ethernet 
                    // layer address than ARP (Address Resolution Protocol) in IPv4. Instead of 
                    // sending a broadcast packet to every node within the LAN, only the node with 
                    // the Solicited-Node address is required to take action.

                    // 1 byte followed by 7 zero bytes: multicast address
                    if (bytes[8] == 0 && bytes[9] == 0)
                    {
                        // reserved multicast
                        // FF0X::DB8:0:0/96
                        if (bytes[10] == 0x0D && bytes[11] == 0xB8)
                        {
                            // A zero fifth group and a sixth group of 0DB8 select this label
                            // whatever the last two groups hold. For example, ff05::db8:0:1 gives
                            // Site Multicast—Documentation Addresses.
                            type = IPAddressType.Multicast;
                            return scopeString + " Multicast—Documentation Addresses";
                        }
                        else if (bytes[10] == 0 && bytes[11] == 0)
                        {
                            // Service Location Protocol, Version 2: SLPv2
                            // FF0s::123
                            if (bytes[12] == 0 && bytes[13] == 1 && (bytes[14] & 0xFC) == 0x10)
                            {
                                // The 0xFC mask keeps bytes[14] within 0x10 to 0x13, so this
                                // matches last two groups 0001:1000 through 0001:13FF with any
                                // final byte.
                                type = IPAddressType.Multicast;
                                return scopeString + " Multicast—Service Location, Version 2";
                            }
                                // SAP Dynamic Assignments
                            // FF0X::2:7FFE
                            // FF0X::2:8000 - 0000
                            else if (bytes[12] == 0 && bytes[13] == 2)
                            {
                                // swap bytes
                                byte[] swapped = new byte[2];
                                // Swapping bytes 14 and 15 before BitConverter yields the
                                // big-endian value of the last group on a little-endian machine.
                                // For example, a last group of 8001 gives 32769.
                                swapped[0] = bytes[15];
                                swapped[1] = bytes[14];
                                ushort lastGroup = BitConverter.ToUInt16(swapped, 0);
                                // Values of 32768 and up are labelled SAP, and values of 32765 and
                                // below are labelled conference calls. 32766 and 32767 match
                                // neither branch and continue to the solicited-node test and the
                                // generic checks. The number is appended in decimal, so
                                // FF02::2:8001 gives Link Multicast—SAP Dynamic Assignments—32769.
                                if (lastGroup >= 32768)
                                {
                                    type = IPAddressType.Multicast;
                                    return scopeString + " Multicast—SAP Dynamic Assignments—" + lastGroup;
                                }
                                else if (lastGroup <= 32765)
                                {
                                    type = IPAddressType.Multicast;
                                    return scopeString + " Multicast—Multimedia Conference Calls—" +
                                        lastGroup;
                                }
                            }
                            // Garmin Locator
                            // FF0S::0:200:C0 - FF
                            // http://www.thefreecountry.com/documents/multicast.shtml
                            else if (bytes[12] == 0 && bytes[13] == 0 && bytes[14] == 2 && bytes[15] >= 0xC0)
                            {
                                // Matches a seventh group of zero and a last group of 02C0 through
                                // 02FF, and appends the final byte in decimal, 192 to 255.
                                type = IPAddressType.Multicast;
                                return scopeString + " Multicast—Garmin Marine—" + bytes[15];
                            }
                        }
                    }

                    // Solicited Node Multicast
                    if (bytes[1] == 0x02 && bytes[10] == 0 && bytes[11] == 1 && bytes[12] == 0xFF)
                    {
                        // bytes[1] must be the Link scope code, the sixth group must be 0001, and
                        // byte 12 must be FF. Byte 13 is printed in decimal, then the big-endian
                        // last group, so ff02::1:ff12:3456 gives Link Net
                        // Multicast—IPv6—Solicited-Node—18:13398.
                        byte[] swapped = new byte[2];
                        swapped[0] = bytes[15];
                        swapped[1] = bytes[14];
                        ushort lastGroup = BitConverter.ToUInt16(swapped, 0);
                        type = IPAddressType.Multicast;
                        return scopeString + " Net Multicast—IPv6—Solicited-Node—" + bytes[13] + ":" +
                            lastGroup;
                    }
                }
            }

            // first and second drive the IPv6 range tests below. For IPv6, addressValue is built
            // from the first four bytes, but only the IPv4 tests read it.
            byte first = bytes[0];
            byte second = bytes[1];
            uint addressValue = BitConverter.ToUInt32(bytes, 0);
            addressValue = (uint)IPAddress.NetworkToHostOrder((int)addressValue);
            // With this mask, the Broadcast test reduces to an IPv4 last octet of 255, whatever
            // the real subnet is.
            uint hostMask = 0xFFFFFF00;

            bool fIPv6 = address.AddressFamily == AddressFamily.InterNetworkV6;

            // unassigned?
            if ((!fIPv6 && addressValue == 0) || (fIPv6 && (BitConverter.ToUInt64(bytes, 0) == 0) &&
                (BitConverter.ToUInt64(bytes, 8) == 0)))
            {
                type = IPAddressType.Unassigned;
                return "Unassigned IP Address";
            }

            // loopback?
            if ((!fIPv6 && addressValue == 0x7F000001) || (fIPv6 && (BitConverter.ToUInt64(bytes, 0) == 0) &&
                (bytes[8] == 0 && bytes[9] == 0 && bytes[10] == 0 && bytes[11] == 0 &&
                 bytes[12] == 0 && bytes[13] == 0 && bytes[14] == 0 && bytes[15] == 1)))
            {
                type = IPAddressType.Loopback;
                return "Loopback";
            }

            // broadcast?
            if (!fIPv6 && ((addressValue & ~hostMask) == ~hostMask))
            {
                type = IPAddressType.Broadcast;
                return "Broadcast";
            }

            // local area
            if ((!fIPv6 && ((addressValue >= 0xC0A80000u && addressValue <= 0xC0A8FFFFu) ||
                (addressValue >= 0xAC100000u && addressValue <= 0xAC1FFFFFu) ||
                (addressValue >= 0x0A000000u && addressValue <= 0x0AFFFFFFu))) ||
                (fIPv6 && ((first == 0xFE && (second & 0xC0) == 0x80) || first == 0xFC || first == 0xFD)))
            {
                // Covers the IPv4 private ranges 10/8, 172.16/12 and 192.168/16, plus IPv6
                // link-local fe80::/10. For link-local, the 0xC0 mask on the second byte checks
                // the two bits after FE. It also covers unique-local fc00::/7, where the first
                // byte is FC or FD.
                type = IPAddressType.LocalArea;
                return "Local Device";
            }

            // interface multicast
            if ((!fIPv6 && (addressValue & 0x7FFFFF00u) == 0x7F000000u) || (fIPv6 && first == 0xFF && second == 0x01))
            {
                // The mask drops the top bit of the first octet, so on IPv4 this matches 127.0.0.x
                // and 255.0.0.x values that the tests above left. On IPv6, any ff01 address not
                // decoded earlier lands here.
                type = IPAddressType.Multicast;
                return "Interface Multicast";
            }

            // link multicast
            if ((!fIPv6 && (addressValue & 0xFFFFFF00u) == 0xE0000000u) || (fIPv6 && first == 0xFF && second == 0x02))
            {
                type = IPAddressType.Multicast;
                return "Link Multicast";
            }

            // realm multicast
            if ((!fIPv6 && (addressValue & 0xFFFF0000u) == 0xEFFF0000u) || (fIPv6 && first == 0xFF && second == 0x03))
            {
                type = IPAddressType.Multicast;
                return "Realm Multicast";
            }

            // admin multicast
            if ((fIPv6 && first == 0xFF && second == 0x04))
            {
                // The admin and site scopes have IPv6 tests only.
                type = IPAddressType.Multicast;
                return "Administrator Multicast";
            }

            // site multicast
            if ((fIPv6 && first == 0xFF && second == 0x05))
            {
                type = IPAddressType.Multicast;
                return "Site Multicast";
            }

            // organization multicast
            if ((!fIPv6 && (addressValue & 0xFFFC0000u) == 0xEFC00000u) || (fIPv6 && first == 0xFF && second == 0x08))
            {
                type = IPAddressType.Multicast;
                return "Organization Multicast";
            }

            // global multicast
            if ((!fIPv6 && (addressValue >= 0xE0000100u) && (addressValue <= 0xE000FFFFu)) || 
                (fIPv6 && first == 0xFF && second == 0x0E))
            {
                type = IPAddressType.Multicast;
                return "Global Multicast";
            }

            // non-specific multicast
            if ((!fIPv6 && (addressValue & 0xF0000000u) == 0xE0000000u) || (fIPv6 && first == 0xFF))
            {
                type = IPAddressType.Multicast;
                return "Multicast";
            }

            // Anything unmatched, public unicast addresses included, ends here with no
            // description.
            type = IPAddressType.WorldArea;
            return null;
        }

        /// <summary>
        /// Load aliases from multicasts.txt file.
        /// </summary>
        private static void Deserialize()
        {
            // fIPv6 switches on for good once a line reads exactly IPV6. Lines before it are
            // parsed as IPv4 entries and lines after it as IPv6 entries. The relative path
            // resolves against the current working directory, and FileMode.Open throws
            // FileNotFoundException when the file is absent. Any parse exception ends the whole
            // load, but entries already stored in _map stay.
            bool fIPv6 = false;
            using (FileStream fs = new FileStream("multicasts.txt", FileMode.Open, FileAccess.Read))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    // read each line
                    string line;
                    // Each line is trimmed first. A line with no space, tab or dash, such as an
                    // empty one, finds no separator and is skipped in either section.
                    while ((line = reader.ReadLine()) != null)
                    {
                        // remove whitespace
                        line = line.Trim();
                        if (fIPv6)
                        {
                            // find first space, tab, or dash
                            int current;
                            if ((current = line.IndexOfAny(new char[] { ' ', '\t', '-' })) >= 0)
                            {
                                // parse alias
                                string alias = line.Substring(current).Trim();

                                // parse address into 8 hex groups
                                string address = line.Substring(0, current).Trim();
                                // Only fully written addresses with exactly eight colon-separated
                                // groups are used. A compressed form such as FF02::1 splits into
                                // three parts, so the line is ignored.
                                string[] groups = address.Split(new char[] { ':' });
                                if (groups.Length == 8)
                                {
                                    byte[] value = new byte[16];
                                    // special 0X address?
                                    if (groups[0] == "FF0X")
                                    {
                                        // A first group written literally as FF0X, in uppercase,
                                        // is a template. It expands into seven addresses, one per
                                        // scope code, and the alias is used as a format string
                                        // whose {0} becomes the scope name. For example,
                                        // FF0X:0:0:0:0:0:0:1 with alias {0} Multicast—All Nodes
                                        // yields FF02::1 named Link Multicast—All Nodes. An alias
                                        // with unbalanced braces makes String.Format throw and
                                        // ends the load.
                                        value[0] = 0xFF;
                                        byte[] replace = new byte[] { 0x01, 0x02,
                                            0x03, 0x04, 0x05, 0x08, 0x0E };
                                        string[] scopeStrings = new string[7] { "Interface",
                                            "Link", "Realm", "Admin", "Site", "Organization", "Global" };
                                        for (int select = 0; select < 7; select++)
                                        {
                                            // replace 0X by replace preset value
                                            value[1] = replace[select];

                                            // now fill address value based on groups
                                            for (int index = 1; index < 8; index++)
                                            {
                                                // Group text is parsed as hex. A group above FFFF or
                                                // with non-hex characters throws and ends loading.
                                                ushort groupValue = ushort.Parse(groups[index],
                                                    System.Globalization.NumberStyles.HexNumber);
                                                // GetBytes returns the group in machine order.
                                                // Placing bytes[1] at the even index and bytes[0] at
                                                // the odd one stores it big-endian on a
                                                // little-endian machine, so 0x0DB8 becomes 0D B8.
                                                byte[] bytes = BitConverter.GetBytes(groupValue);

                                                // reverse to establish network byte order
                                                value[(index * 2) + 1] = bytes[0];
                                                value[(index * 2)] = bytes[1];
                                            }

                                            // insert address
                                            IPAddress addressInstance = new IPAddress(value);
                                            // Template expansions never replace an existing key,
                                            // while explicit entries use the indexer and always
                                            // replace. So an explicitly listed address wins over a
                                            // template whichever comes first in the file, and
                                            // among overlapping templates the first one wins.
                                            if (!_map.ContainsKey(addressInstance))
                                            {
                                                _map.Add(addressInstance, String.Format(alias, scopeStrings[select]));
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // fill address value based on groups
                                        for (int index = 0; index < 8; index++)
                                        {
                                            ushort groupValue = ushort.Parse(groups[index],
                                                System.Globalization.NumberStyles.HexNumber);
                                            byte[] bytes = BitConverter.GetBytes(groupValue);

                                            // reverse to establish network byte order
                                            value[(index * 2) + 1] = bytes[0];
                                            value[(index * 2)] = bytes[1];
                                        }

                                        // insert address
                                        IPAddress addressInstance = new IPAddress(value);
                                        // Explicit entries overwrite, so a later line for the same
                                        // address replaces an earlier alias.
                                        _map[addressInstance] = alias;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 239.0.51.1 Micro talk by ICDC Networks
                            // find first space, tab, or dash
                            int current;
                            // The switch line must read exactly IPV6 after trimming, and case
                            // matters.
                            if (line == "IPV6")
                            {
                                fIPv6 = true;
                            }
                            else if ((current = line.IndexOfAny(new char[] { ' ', '\t', '-' })) >= 0)
                            {
                                string addressString = line.Substring(0, current).Trim();
                                byte[] fillBytes = new byte[4];
                                // A dash right after the first address marks a range written as
                                // start-end description. A space or tab there marks a single
                                // address.
                                if (line[current] == '-')
                                {
                                    // multiple range

                                    // try to parse from IP address
                                    int endStart = current + 1;
                                    // The end address runs from just after the dash to the next
                                    // space or tab. A range line with nothing after its end
                                    // address has no such separator and is skipped.
                                    current = line.IndexOfAny(new char[] { ' ', '\t' }, endStart);
                                    if (current >= 0)
                                    {
                                        // get end IP address
                                        string addressEnd = line.Substring(endStart,
                                            current - endStart).Trim();
                                        string description = line.Substring(current).Trim();

                                        // build lhs address
                                        string[] parts = addressString.Split(new char[] { '.' });
                                        // Both ends must have four dotted parts or the line is
                                        // skipped. byte.Parse throws on an octet above 255 or on
                                        // non-numeric text, which ends the load.
                                        if (parts.Length == 4)
                                        {
                                            // create byte array
                                            for (int i = 0; i < 4; i++)
                                            {
                                                fillBytes[3 - i] = byte.Parse(parts[i]);
                                            }

                                            // convert to uint value
                                            uint start = BitConverter.ToUInt32(fillBytes, 0);

                                            // build rhs address
                                            parts = addressEnd.Split(new char[] { '.' });
                                            if (parts.Length == 4)
                                            {
                                                // create byte array
                                                for (int i = 0; i < 4; i++)
                                                {
                                                    fillBytes[3 - i] = byte.Parse(parts[i]);
                                                }

                                                // convert to uint value
                                                uint end = BitConverter.ToUInt32(fillBytes, 0);

                                                // fill list
                                                for (ulong addressValue = start; addressValue <= end; addressValue++)
                                                {
                                                    fillBytes = BitConverter.GetBytes((uint)addressValue);
                                                    // Reversing turns the counted number back into
                                                    // network byte order for the IPAddress constructor.
                                                    Array.Reverse(fillBytes);

                                                    // insert address
                                                    IPAddress addressInstance = new IPAddress(fillBytes);
                                                    _map[addressInstance] = description;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // single address
                                    IPAddress address = IPAddress.Parse(line.Substring(0, current).Trim());
                                    // IPAddress.Parse throws FormatException on text it cannot
                                    // read, which ends the load. The description is the rest of
                                    // the line from the separator, trimmed.
                                    string description = line.Substring(current).Trim();
                                    _map[address] = description;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load aliases from multicasts.txt file and local network infrastructure.
        /// </summary>
        public static void Init()
        {
            // clear dictionary
            _map.Clear();

            // read multicast and loopback from file
            try
            {
                // A missing file just leaves _map empty. Any other failure is logged, and loading
                // stops at the failing line with earlier entries kept.
                Deserialize();
            }
            catch (FileNotFoundException)
            {
                // ignore not found exceptions
                // it just means there's no multicast list
            }
            catch (Exception e)
            {
                Logger.Log("Exception while loading static aliases:\n" + e.Message + "\n");
            }

            // read local ip, gateway, and dns addresses
            int ipv4Count = 1;
            int ipv6Count = 1;
            int ipv4CountGateway = 1;
            int ipv6CountGateway = 1;
            int ipv4CountDns = 1;
            int ipv6CountDns = 1;
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only Ethernet and 802.11 wireless adapters are read; loopback, tunnel and other
                // interface types are skipped entirely.
                if (adapter.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 ||
                    adapter.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                {
                    bool fOpenVpnAdapter = false;
                    // The tunnel names depend on an exact match of the adapter description; any
                    // other description gets numbered names.
                    if (adapter.Description == "WELTERIX VPN Virtual Network Adapter")
                    {
                        fOpenVpnAdapter = true;
                    }
                    foreach (UnicastIPAddressInformation unicast in adapter.GetIPProperties().UnicastAddresses)
                    {
                        IPAddress address = unicast.Address;
                        // Only IPv4 and IPv6 addresses are kept.
                        if (address.AddressFamily == AddressFamily.InterNetwork ||
                            address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            string name;
                            if (address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                if (fOpenVpnAdapter)
                                {
                                    name = "This PC—IPv4 OpenVPN Tunnel";
                                }
                                else
                                {
                                    name = String.Format("This PC—IPv4 Address {0}", ipv4Count);
                                    // The count advances before Add, so when Add fails on a
                                    // duplicate address, that number is skipped in later names.
                                    ipv4Count++;
                                }
                            }
                            else
                            {
                                if (fOpenVpnAdapter)
                                {
                                    name = "This PC—IPv6 OpenVPN Tunnel";
                                }
                                else
                                {
                                    name = String.Format("This PC—IPv6 Address {0}", ipv6Count);
                                    ipv6Count++;
                                }
                            }
                            try
                            {
                                // Dictionary.Add throws ArgumentException on an existing key, and
                                // the catch keeps the first name. Unicast entries are added before
                                // the same adapter's gateways, so they win over a gateway with the
                                // same address.
                                _localMap.Add(address, name);
                            }
                            catch
                            {
                                // we have this value already - this means it's a local adapter
                                // for a direct multicast - ignore for now
                            }
                        }
                    }
                    // Gateways share _localMap with unicast addresses, so Lookup names them the
                    // same way and reports them as LocalArea.
                    foreach (GatewayIPAddressInformation gateway in adapter.GetIPProperties().GatewayAddresses)
                    {
                        IPAddress address = gateway.Address;
                        if (address.AddressFamily == AddressFamily.InterNetwork ||
                            address.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            string name;
                            if (address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                if (fOpenVpnAdapter)
                                {
                                    name = "Internet Gateway—IPv4 OpenVPN Tunnel";
                                }
                                else
                                {
                                    name = String.Format("Internet Gateway—IPv4 Address {0}", ipv4CountGateway);
                                    ipv4CountGateway++;
                                }
                            }
                            else
                            {
                                if (fOpenVpnAdapter)
                                {
                                    name = "Internet Gateway—IPv6 OpenVPN Tunnel";
                                }
                                else
                                {
                                    name = String.Format("Internet Gateway—IPv6 Address {0}", ipv6CountGateway);
                                    ipv6CountGateway++;
                                }
                            }
                            try
                            {
                                _localMap.Add(address, name);
                            }
                            catch
                            {
                                // we have this value already - this means it's a local adapter
                                // for a direct multicast - ignore for now
                            }
                        }
                    }
                    foreach (IPAddress address in adapter.GetIPProperties().DnsAddresses)
                    {
                        // Rebuilding from the raw bytes gives the key an IPv6 scope id of zero,
                        // whatever the adapter reported.
                        IPAddress cleanAddress = new IPAddress(address.GetAddressBytes());
                        if (cleanAddress.AddressFamily == AddressFamily.InterNetwork ||
                            cleanAddress.AddressFamily == AddressFamily.InterNetworkV6)
                        {
                            string name;
                            if (cleanAddress.AddressFamily == AddressFamily.InterNetwork)
                            {
                                if (fOpenVpnAdapter)
                                {
                                    name = "DNS Server—IPv4 OpenVPN Tunnel";
                                }
                                else
                                {
                                    name = String.Format("DNS Server—IPv4 Address {0}", ipv4CountDns);
                                    ipv4CountDns++;
                                }
                            }
                            else
                            {
                                if (fOpenVpnAdapter)
                                {
                                    name = "DNS Server—IPv6 OpenVPN Tunnel";
                                }
                                else
                                {
                                    name = String.Format("DNS Server—IPv6 Address {0}", ipv6CountDns);
                                    ipv6CountDns++;
                                }
                            }
                            try
                            {
                                // DNS servers go into _dns, separate from _localMap, so one
                                // address can sit in both. Lookup tries _localMap first, and
                                // IsDNSAddress reads only _dns.
                                _dns.Add(cleanAddress, name);
                            }
                            catch
                            {
                                // we have this value already - this means it's a local adapter
                                // for a direct multicast - ignore for now
                            }
                        }
                    }
                }
            }
        }
    }
}

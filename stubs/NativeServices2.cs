/*
 * STAND-IN for the maker's reputation service (WhoIs for names, GeoLocation for
 * addresses), which cannot be reached from here.
 *
 * It answers from reputation.txt in the working folder: one line a host or address,
 * then key=value fields (reputation, organization, isp, country, city, state,
 * contact, street1, email, telephone, message), all separated by tabs. A name it
 * does not hold fails, as a lookup that did not go through.
 *
 * It is a paid service: unless a test's own call has set it subscribed, every answer
 * is the one a lapsed subscription gets, the message Expired and no data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;

[assembly: InternalsVisibleTo("Tests")]

namespace TtcCommon
{
    public static class NativeServices2
    {
        private const string AnswersFile = "reputation.txt";

        internal static bool Subscribed { get; set; }

        public static Dictionary<string, string> WhoIs(TRHandle handle)
        {
            return Ask(handle);
        }

        public static Dictionary<string, string> GeoLocation(TRHandle handle)
        {
            return Ask(handle);
        }

        private static Dictionary<string, string> Ask(TRHandle handle)
        {
            // the round trip to the service
            Thread.Sleep(50);

            var answer = new Dictionary<string, string>();
            if (!Subscribed)
            {
                answer.Add("message", "Expired");
                return answer;
            }

            foreach (var line in File.ReadAllLines(AnswersFile))
            {
                var fields = line.Split('\t');
                if (!fields[0].Trim().Equals(handle.HashString, StringComparison.OrdinalIgnoreCase))
                    continue;

                for (int i = 1; i < fields.Length; i++)
                {
                    var eq = fields[i].IndexOf('=');
                    if (eq > 0)
                        answer[fields[i].Substring(0, eq).Trim()] = fields[i].Substring(eq + 1).Trim();
                }
                return answer;
            }
            throw new WebException("The reputation service has no answer for " + handle.HashString);
        }
    }
}

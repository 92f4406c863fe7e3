using System;
using UnityEngine;

namespace TorvaLix
{
    public static class CopyProtection
    {
        /// <summary>
        /// True unless the page the game runs in is on one of the hosts. A build that isn't a web
        /// page has no page, so it is always in violation.
        /// </summary>
        public static bool HasViolation(string[] hosts)
        {
            Uri url;
            return !Uri.TryCreate(Application.absoluteURL, UriKind.Absolute, out url) || Array.IndexOf(hosts, url.Host) < 0;
        }
    }
}

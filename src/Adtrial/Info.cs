using UnityEngine;
using System;

namespace Adtrial
{
    public static class Info
    {
        /// <summary>
        /// Current version of Adtrial Unity SDK
        /// </summary>
        public static readonly Version Version = new Version("1.6.1");

        /// <summary>
        /// Update status flags
        /// </summary>
        public enum UpdateStatus
        {
            UPTODATE = 0,
            OUTDATED = 1,
            CHECKING = 2,
        }
        /// <summary>
        /// Shared across the program; starts as UPTODATE because that enum member is zero, until
        /// something assigns another status.
        /// </summary>
        public static UpdateStatus version_status;
    }
}

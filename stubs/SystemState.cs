using System;

namespace Microsoft.WindowsMobile.Status
{
    /// <summary>
    /// Stand-in for the device's Microsoft.WindowsMobile.Status: the owner's name is this
    /// machine's user name.
    /// </summary>
    public static class SystemState
    {
        public static string OwnerName
        {
            get { return Environment.UserName; }
        }
    }
}

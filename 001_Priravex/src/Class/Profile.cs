/*
 * Holds a network name, an admin flag and a last date-time.
 */
using System;

namespace Priravex.Class
{
    public class Profile
    {
        public string Network { get; set; }
        public bool IsAdmin { get; set; }
        public DateTime LastDateTime { get; set; }
    }
}

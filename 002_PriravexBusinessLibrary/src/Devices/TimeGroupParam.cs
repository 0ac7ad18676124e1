/*
 * Data carrier with a days byte, a list of group ids, one byte array per weekly slot, and a delete
 * flag.
 */
using System.Collections.Generic;

namespace Priravex.BusinessLibrary.Devices
{
    public class TimeGroupParam
    {
        public byte Days;
        /// <summary>
        /// The number sets capacity only; the list starts empty, and each Data row starts null.
        /// </summary>
        public List<int> Groups = new List<int>( Device.NB_WEEKLY_GROUP );
        public byte [][]Data = new byte[Device.NB_WEEKLY_GROUP][];
        public bool DeleteGroup = false;
    }
}

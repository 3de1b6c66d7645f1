using Core.Items;
using UnityEngine;

namespace Core.Items
{
    /// <summary>
    /// context: execute use item
    /// </summary>
    class Play
    {
        /// <summary>
        /// reserved
        /// </summary>

        /* Creator */
        public Play() { }

    } // end class
}

/*
 * Formats numbers for display as short suffixed forms or zero-padded strings.
 */
using UnityEngine;

namespace Core {
        public class Numberic {

        public static string HideNumber(long num) {
            // Truncates to two decimals, so 1234567 gives "1.23m".
            if (num >= 1000 * 1000 * 1000) { return ((int)(num / 1000000000f * 100f) / 100f).ToString() + "g"; }
            if (num >= 1000 * 1000) { return ((int)(num / 1000000f * 100f) / 100f).ToString() + "m"; }
            if (num >= 1000) { return ((int)(num / 1000f * 100f) / 100f).ToString() + "k"; }

            return(num.ToString());
        }

        public static string SetNum2String(int num, int fixLength) {
            // For example, 7 with length 3 gives "007".
            return (num.ToString("d" + fixLength));
        }

    }
}

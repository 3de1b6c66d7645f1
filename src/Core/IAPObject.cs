/*
 * Static fields sharing store product details, with the no-ads product held separately.
 */
using UnityEngine;
using Dml;

namespace Core {
        public class IAPObject {
        public static ProductDetails[] data;
        public static ProductDetails noAds;
    }
}

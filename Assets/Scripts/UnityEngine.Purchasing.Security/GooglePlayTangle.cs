#if UNITY_ANDROID || UNITY_IPHONE || UNITY_STANDALONE_OSX || UNITY_EDITOR_OSX || UNITY_TVOS
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class GooglePlayTangle
    {
        public GooglePlayTangle() { }

        private static byte[] data = System.Convert.FromBase64String("ucZ1KlLeKlQ/bdaKVQa4uoyZsI4pvs7yOg13UP6p8Oj11vVbrPqfqdtwR7WSXhOLrn75ixU7UNcAXx4/ACRMOQ/LSJk4AaWGOdivFwq1gtBthHLAEawxkrFymNXpREBubk7syGE50Go/OXRcWxu4M3Cdd0PAqD/8MyLKtjCN5HsOpdKXbt6ELrma+5+6KjRaMWnWFNunaT++NOz8q3RSsD3ZHqg4YdITNrbGqCeS7LS6BN5fKpgbOCoXHBMwnFKc7RcbGxsfGhmYGxUaKpgbEBiYGxsanLrUrgiScT7zGvl2+FtMnFxfr32vafVyDeuSu+j8Hi/xip8p+1YPPt7bCSb2mn6YY20Gt5XnuZ2YiGM716kLJb0zcha3hsie1Zqm+RgZGxob");
        private static int[] order = new int[] { 8,12,7,3,5,7,13,9,13,13,12,11,12,13,14 };
        private static int key = 26;

        public static byte[] Data() {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
#endif

#if UNITY_ANDROID || UNITY_IPHONE || UNITY_STANDALONE_OSX || UNITY_EDITOR_OSX || UNITY_TVOS
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace UnityEngine.Purchasing.Security {
    public class AppleTangle
    {
        public AppleTangle() { }

        private static byte[] data = System.Convert.FromBase64String("pqmmrK67pqCh7466u6egvaa7tv7AUvI85Ibn1QcxAXp2wRaR0xkE8srPzE3OwM//Tc7FzU3Ozs8rXmbGlmjKxrPYj5ne0bsceETs9IhsGqB+/5cjlcv9Q6d8QNIRqrwwqJGqcwbWvTqSwRqwkFQ96sx1mkCCksI+va6su6asqu+8u667qqKqobu84f+27668vLqiqrzvrqysqr+7rqGsqg+s/Lg49cjjmSQVwO7BFXW81oB64++sqr27pqmmrK67qu+/oKOmrLbLydzNmpz+3P/eycyay8XcxY6/v+VJh0k4ws7OysrP/63+xP/GycyaRNZGETaEozrIZO3/zSfX8TefxhyoQMd77zgEY+PvoL958M7/Q3iMAMn/wMnMmtLczs4wy8r/zM7OMP/Sx+TJzsrKyM3O2dGnu7u/vPXg4LiwjmdXNh4FqVPrpN4fbHQr1OUM0E/b5B+miFu5xjE7pELhj2k4iIKw76Cp77unqu+7p6qh766/v6OmrK7Z/9vJzJrLzNzCjr+/o6rvnaCgu8gjsvZMRJzvHPcLfnBVgMWkMOQzeNRyXI3r3eUIwNJ5glORrAeET9ihq++soKGrprumoKG876Cp77q8qmcTse36BeoaFsAZpBtt6+zeOG5j/03LdP9NzGxvzM3Ozc3Ozf/CycYW+bAOSJoWaFZ2/Y00Fxq+UbFune+Mjv9Nzu3/wsnG5UmHSTjCzs7OTc7PycblSYdJOKyrys7/Tj3/5cm/o6rvnaCgu++Mjv/R2ML/+f/7/flWg+K3eCJDVBM8uFQ9uR24/4AOcTu8VCEdq8AEtoD7F23xNrcwpAf8+ZX/rf7E/8bJzJrLydzNmpz+3J2qo6auoayq76Ch77unprzvrKq9u6appqyuu6rvrbbvrqG277+uvbtaUbXDa4hElBvZ+PwEC8CCAdumHseR/03O3snMmtLvy03Ox/9Nzsv/ycya0sHL2cvb5B+miFu5xjE7pEKr+uzahNqW0nxbODlTUQCfdQ6Xn+stJB54vxDAii7oBT6ityIoetjYevViO8DBz13Efu7Z4bsa88IUrdnhj2k4iIKwx5H/0MnMmtLsy9f/2f/eycyay8XcxY6/v6Oq74ahrOH+tf9Nzrn/wcnMmtLAzs4wy8vMzc6jqu+Goazh/un/68nMmsvE3NKOv++uoavvrKq9u6appqyuu6agoe+/v6Oq74yqvbumqaasrrumoKHvjrrCycblSYdJOMLOzsrKz8xNzs7Pk62jqu+8u66hq669q++7qr2ivO+uhhe5UPzbqm64WwbizczOz85sTc67p6C9pru2/tn/28nMmsvM3MKOv/LpqO9F/KU4wk0AESRs4DacpZSr4P9ODMnH5MnOysrIzc3/TnnVTnz6/f77//z5ldjC/Pr//f/2/f77/9BeFNGInyTKIpG2S+Ik+W2Yg5oj0EpMStRW8oj4PWZUj0HjG35f3Re4uOGuv7+jquGsoKLgrr+/o6qsrkC8Tq8J1JTG4F19N4uHP6/3Udo66f/rycyay8Tc0o6/v6Oq74yqvbtkbL5diJyaDmDgjnw3NCy/Ailsg4qx0IOkn1mORgu7rcTfTI5I/EVOn2VFGhUrMx/GyPh/urru");
        private static int[] order = new int[] { 11,22,14,52,26,19,46,40,57,44,14,22,16,21,29,35,17,32,41,32,51,59,43,54,43,58,59,34,46,48,50,57,38,39,41,39,50,51,53,54,57,44,46,52,45,59,47,47,59,53,56,51,57,54,54,56,56,59,59,59,60 };
        private static int key = 207;

        public static byte[] Data() {
        	return Obfuscator.DeObfuscate(data, order, key);
        }
    }
}
#endif

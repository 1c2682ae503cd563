// Stand-in for the billing SDK's Obfuscator (Unity IAP receipt validation). The Tangle classes hide
// their data and this project decodes none of it, so DeObfuscate hands back the bytes it is given,
// unchanged.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key)
        {
            return data;
        }
    }
}

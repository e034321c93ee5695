// Stand-in for the app-store package's Obfuscator, which is not on these machines. It hands back
// the bytes it is given and decodes nothing.
namespace UnityEngine.Purchasing.Security
{
    public static class Obfuscator
    {
        public static byte[] DeObfuscate(byte[] data, int[] order, int key) => data;
    }
}

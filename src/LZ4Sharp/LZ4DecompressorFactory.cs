using System;

namespace LZ4Sharp
{
    /// <summary>
    /// Provides methods for creating ILZ4 Decompressor instances
    /// </summary>
    public static class LZ4DecompressorFactory
    {
        /// <summary>
        /// Creates a new LZ4 Decompressor instance depending on the machine architecture 32 or 64 bits
        /// </summary>
        /// <returns></returns>
        public static ILZ4Decompressor CreateNew()
        {
            // IntPtr.Size reflects the process bitness, not the machine's. Any size other than 4
            // gets the 64-bit decompressor.
            if (IntPtr.Size == 4) return new LZ4Decompressor32();
            return new LZ4Decompressor64();
        }
    }
}

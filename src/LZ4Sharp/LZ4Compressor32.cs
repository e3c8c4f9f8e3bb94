using System;

namespace LZ4Sharp
{
    /// <summary>
    /// Base 32 bit implementation of ILZ4Compressor interface.
    /// </summary>
    public partial class LZ4Compressor32 : ILZ4Compressor
    {
        private const int NOTCOMPRESSIBLE_CONFIRMATION = 6;
        private const int HASH_LOG = 12;
        private const int MAXD_LOG = 16;
        /// <summary>
        /// Match offsets must fit in 16 bits: (1 &lt;&lt; 16) - 1 = 65535.
        /// </summary>
        private const int MAX_DISTANCE = ((1 << MAXD_LOG) - 1);
        private const int MINMATCH = 4;
        private const int COMPRESSIONLEVEL = 12;

        const int MFLIMIT = 12;
        const int MINLENGTH = (MFLIMIT + 1);
        /// <summary>
        /// 65536 + 11 = 65547. Inputs shorter than this take the 64K path.
        /// </summary>
        const uint LZ4_64KLIMIT = ((1 << 16) + (MFLIMIT - 1));
        const int HASHLOG64K = ((HASH_LOG) + 1);
        const int HASHTABLESIZE = (1 << HASH_LOG);
        const int HASH_MASK = (HASHTABLESIZE - 1);
        const int LASTLITERALS = 5;
        const int SKIPSTRENGTH = 6;
        const int SIZE_OF_LONG_TIMES_TWO_SHIFT = 4;
        const int STEPSIZE = 4;

        private byte[] m_HashTable;

        /// <summary>
        /// Initializes a new instance of the <see cref="LZ4Compressor32"/> class.
        /// </summary>
        public LZ4Compressor32()
        {
            // 4096 entries of pointer size: 16384 bytes in a 32-bit process and 32768 in a 64-bit
            // one.
            m_HashTable = new byte[HASHTABLESIZE * IntPtr.Size];
            // Both sizes are multiples of 16, so this check passes whenever IntPtr.Size is 4 or 8.
            if ((m_HashTable.Length % (MAXD_LOG)) != 0) throw new Exception("Hash table size must be divisible by 16");
        }

        /// <summary>
        /// Compresses the array specified
        /// </summary>
        /// <param name="source">the array to compress</param>
        /// <returns>The compressed output as a new array of bytes</returns>
        public byte[] Compress(byte[] source)
        {
            // Worst case for incompressible input: 1000 bytes gives 1000 + 3 + 16 = 1019.
            int maximumCompressedLength = CalculateMaxCompressedLength(source.Length);
            byte[] output = new byte[maximumCompressedLength];
            int compressedLength = Compress(source, output);

            byte[] compressed = new byte[compressedLength];
            // Trims the oversized work buffer to the bytes actually written.
            Buffer.BlockCopy(output, 0, compressed, 0, compressedLength);
            return compressed;
        }

        /// <summary>
        /// Returns the maximum compressed length needed by the LZ4 native API
        /// </summary>
        /// <param name="uncompressedLength">The length of the buffer to be compressed</param>
        /// <returns></returns>
        public int CalculateMaxCompressedLength(int uncompressedLength)
        {
            return uncompressedLength + (uncompressedLength / 255) + 16;
        }


        /// <summary>
        /// Compresses the source array using the Dest array as output
        /// </summary>
        /// <param name="source"></param>
        /// <param name="dest"></param>
        /// <returns>The number of bytes in the dest array</returns>
        public unsafe int Compress(byte[] source, byte[] dest)
        {
            // An empty array pins as a null pointer.
            fixed (byte* key = source)
            {
                fixed (byte* output = dest)
                {
                    if (source.Length < LZ4_64KLIMIT)
                        return Compress64K(key, output, source.Length, dest.Length);
                    return Compress(key, output, source.Length, dest.Length);

                }
            }
        }

        /// <summary>
        /// Compresses the specified source.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="srcOffset">The necessary offset for the source.</param>
        /// <param name="count">The count of bytes to compress.</param>
        /// <param name="dest">The dest.</param>
        /// <param name="dstOffset">The necessary offset for the dest.</param>
        /// <returns></returns>
        public unsafe int Compress(byte[] source, int srcOffset, int count, byte[] dest, int dstOffset)
        {
            // Throws IndexOutOfRangeException when an offset equals its array length, including
            // any offset into an empty array.
            fixed (byte* key = &source[srcOffset])
            {
                fixed (byte* output = &dest[dstOffset])
                {
                    // The choice uses the whole source length, not count, so a short slice of a
                    // large array takes the general path.
                    if (source.Length < LZ4_64KLIMIT)
                        return Compress64K(key, output, count, dest.Length - dstOffset);
                    return Compress(key, output, count, dest.Length - dstOffset);

                }
            }
        }

        /// <summary>
        /// The DeBruijn bytes position needed by the "get index of first set bit" operation
        /// </summary>
        static byte[] DeBruijnBytePos = new byte[]
    {   0, 0, 3, 0, 3, 1, 3, 0, 3, 2, 2, 1, 3, 2, 0, 1,
		3, 3, 1, 2, 2, 2, 2, 0, 3, 1, 2, 0, 1, 0, 1, 1};
    }
}

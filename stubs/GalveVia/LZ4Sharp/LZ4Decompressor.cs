// Stands in for the LZ4Sharp library's decompressors, which the vendored copy under src/LZ4Sharp
// lacks. The block decoding is handed on to the K4os.Compression.LZ4 package.
using System;
using System.IO;
using K4os.Compression.LZ4;

namespace LZ4Sharp
{
    /// <summary>
    /// Decompresses one raw LZ4 block, as written by ILZ4Compressor.
    /// </summary>
    public interface ILZ4Decompressor
    {
        byte[] Decompress(byte[] compressed);
        int Decompress(byte[] compressed, byte[] decompressedBuffer);
    }

    public class LZ4Decompressor32 : ILZ4Decompressor
    {
        /// <summary>
        /// The block does not hold its decoded length, so the buffer grows fourfold until the block
        /// fits. LZ4 expands at most 255 times; a block that does not fit even then is corrupt.
        /// </summary>
        public byte[] Decompress(byte[] compressed)
        {
            long limit = compressed.Length * 255L + 16;
            for (long length = compressed.Length * 4L + 16; ; length *= 4)
            {
                byte[] buffer = new byte[Math.Min(length, limit)];
                int decoded = Decompress(compressed, buffer);
                if (decoded >= 0)
                {
                    Array.Resize(ref buffer, decoded);
                    return buffer;
                }
                if (buffer.Length == limit) throw new InvalidDataException("LZ4 block is corrupt");
            }
        }

        /// <returns>The number of bytes decoded; negative when the block is corrupt or does not
        /// fit into decompressedBuffer.</returns>
        public int Decompress(byte[] compressed, byte[] decompressedBuffer)
        {
            return LZ4Codec.Decode(compressed, 0, compressed.Length, decompressedBuffer, 0, decompressedBuffer.Length);
        }
    }

    /// <summary>
    /// K4os picks its word size by itself, so the 64-bit decompressor is the same code.
    /// </summary>
    public class LZ4Decompressor64 : LZ4Decompressor32
    {
    }
}

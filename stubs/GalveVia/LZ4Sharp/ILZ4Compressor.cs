// Stands in for the LZ4Sharp library's compressor interface, which the vendored copy under
// src/LZ4Sharp lacks.
namespace LZ4Sharp
{
    /// <summary>
    /// Compresses to a raw LZ4 block, which holds no length of its own.
    /// </summary>
    public interface ILZ4Compressor
    {
        int CalculateMaxCompressedLength(int uncompressedLength);
        byte[] Compress(byte[] source);
        int Compress(byte[] source, byte[] dest);
        int Compress(byte[] source, int srcOffset, int count, byte[] dest, int dstOffset);
    }
}

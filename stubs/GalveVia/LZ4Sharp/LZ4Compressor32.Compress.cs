// Stands in for the half of LZ4Sharp's LZ4Compressor32 that the vendored copy under src/LZ4Sharp
// lacks. The block encoding is handed on to the K4os.Compression.LZ4 package.
using K4os.Compression.LZ4;

namespace LZ4Sharp
{
    public partial class LZ4Compressor32
    {
        /// <summary>
        /// Writes src as one raw LZ4 block into dst.
        /// </summary>
        /// <returns>The number of bytes written; 0 when they do not fit into maxOutputSize.</returns>
        public unsafe int Compress(byte* src, byte* dst, int isize, int maxOutputSize)
        {
            int length = LZ4Codec.Encode(src, isize, dst, maxOutputSize);
            return length < 0 ? 0 : length;
        }

        /// <summary>
        /// The path for inputs under 64K. K4os picks its own 64K encoder by size, so this is the
        /// same call.
        /// </summary>
        public unsafe int Compress64K(byte* src, byte* dst, int isize, int maxOutputSize)
        {
            return Compress(src, dst, isize, maxOutputSize);
        }
    }
}

/*
 * Holds a native size as a single 32-bit unsigned field.
 */
namespace FFmpeg.AutoGen
{
    public struct size_t
    {
        public uint value;
    }
}

// Stand-in for the 7-Zip LZMA SDK's SevenZipHelper (SevenZip.Compression.LZMA): Compress/Decompress in the
// .lzma "alone" format (5 property bytes, 8-byte little-endian uncompressed size, data), done by Debian's
// liblzma (liblzma.so.5: lzma_alone_encoder / lzma_alone_decoder).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace SevenZip.Compression.LZMA
{
    /// <summary>
    /// The SDK's SevenZipHelper is managed code; this one needs the native liblzma.so.5 at run
    /// time, and its calls throw DllNotFoundException where that library is missing.
    /// </summary>
    public static unsafe class SevenZipHelper
    {
        // lzma_stream of liblzma 5.4 (base.h); LZMA_STREAM_INIT is all zeros.
        [StructLayout(LayoutKind.Sequential)]
        private struct LzmaStream
        {
            public byte* NextIn;
            public UIntPtr AvailIn;
            public ulong TotalIn;
            public byte* NextOut;
            public UIntPtr AvailOut;
            public ulong TotalOut;
            public IntPtr Allocator, Internal, ReservedPtr1, ReservedPtr2, ReservedPtr3, ReservedPtr4;
            public ulong SeekPos, ReservedInt2;
            public UIntPtr ReservedInt3, ReservedInt4;
            public int ReservedEnum1, ReservedEnum2;
        }

        private const string Lib = "liblzma.so.5";
        private const int LzmaOk = 0, LzmaStreamEnd = 1, LzmaFinish = 3;

        [DllImport(Lib)] private static extern int lzma_alone_encoder(ref LzmaStream strm, byte* options);
        [DllImport(Lib)] private static extern int lzma_alone_decoder(ref LzmaStream strm, ulong memlimit);
        [DllImport(Lib)] private static extern byte lzma_lzma_preset(byte* options, uint preset);
        [DllImport(Lib)] private static extern int lzma_code(ref LzmaStream strm, int action);
        [DllImport(Lib)] private static extern void lzma_end(ref LzmaStream strm);

        public static byte[] Compress(byte[] input)
        {
            // lzma_options_lzma is 112 bytes in 5.4; filled by lzma_lzma_preset, so kept opaque here.
            byte* options = stackalloc byte[256];
            new Span<byte>(options, 256).Clear();
            if (lzma_lzma_preset(options, 6) != 0)
            {
                throw new InvalidOperationException("lzma_lzma_preset failed");
            }
            var strm = new LzmaStream();
            Check(lzma_alone_encoder(ref strm, options), "lzma_alone_encoder");
            byte[] output = Run(ref strm, input);
            // The encoder writes size -1 (unknown); the SDK's helper writes the real size.
            BitConverter.TryWriteBytes(new Span<byte>(output, 5, 8), (long)input.Length);
            return output;
        }

        public static byte[] Decompress(byte[] input)
        {
            var strm = new LzmaStream();
            Check(lzma_alone_decoder(ref strm, ulong.MaxValue), "lzma_alone_decoder");
            return Run(ref strm, input);
        }

        private static byte[] Run(ref LzmaStream strm, byte[] input)
        {
            var output = new MemoryStream();
            var buffer = new byte[1 << 16];
            try
            {
                fixed (byte* pin = input, pout = buffer)
                {
                    strm.NextIn = pin;
                    strm.AvailIn = (UIntPtr)input.Length;
                    while (true)
                    {
                        strm.NextOut = pout;
                        strm.AvailOut = (UIntPtr)buffer.Length;
                        int ret = lzma_code(ref strm, LzmaFinish);
                        output.Write(buffer, 0, buffer.Length - (int)strm.AvailOut);
                        if (ret == LzmaStreamEnd)
                        {
                            return output.ToArray();
                        }
                        Check(ret, "lzma_code");
                    }
                }
            }
            finally
            {
                lzma_end(ref strm);
            }
        }

        private static void Check(int ret, string what)
        {
            if (ret != LzmaOk)
            {
                throw new InvalidDataException(what + " failed (lzma_ret " + ret + ")");
            }
        }
    }
}

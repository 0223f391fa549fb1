/*
 * Converts primitive values to and from byte arrays in little-endian order on every host by
 * wrapping System.BitConverter. GetBytes builds the native-order array and, on a big-endian
 * machine, reverses it through CheckEndianness. Each To method reads in native order and then, on
 * a big-endian machine, swaps the value's bytes with the matching ReverseBytes overload, so the
 * input bytes are read as little-endian. On little-endian hosts both directions pass straight
 * through to BitConverter.
 */
using System;

public static class JALVIBEXBitConverter
{
    /// <summary>
    /// Reverses the array in place and returns that same array; callers pass fresh arrays from
    /// BitConverter.GetBytes, so no caller-owned buffer is altered.
    /// </summary>
    private static byte[] CheckEndianness(byte[] v)
    {
        if (!BitConverter.IsLittleEndian)
            Array.Reverse(v);

        return v;
    }

    /// <summary>
    /// A bool encodes to a single byte, so CheckEndianness has no effect on it.
    /// </summary>
    public static byte[] GetBytes(bool v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    /// <summary>
    /// A char is written as its two-byte UTF-16 code unit, e.g. 'A' becomes {0x41, 0x00}.
    /// </summary>
    public static byte[] GetBytes(char v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(short v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(ushort v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    /// <summary>
    /// Worked example: 258 (0x00000102) gives {0x02, 0x01, 0x00, 0x00} on any host, because a
    /// big-endian host's native {0x00, 0x00, 0x01, 0x02} is reversed.
    /// </summary>
    public static byte[] GetBytes(int v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(uint v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(long v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(ulong v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(float v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    public static byte[] GetBytes(double v)
    {
        return CheckEndianness(BitConverter.GetBytes(v));
    }

    /// <summary>
    /// BitConverter.ToBoolean reads one byte and returns true for any non-zero value; swapping a
    /// single byte changes nothing.
    /// </summary>
    public static bool ToBoolean(byte[] bytes, int startIndex)
    {
        bool convVal = BitConverter.ToBoolean(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static char ToChar(byte[] bytes, int startIndex)
    {
        char convVal = BitConverter.ToChar(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static short ToInt16(byte[] bytes, int startIndex)
    {
        short convVal = BitConverter.ToInt16(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static ushort ToUInt16(byte[] bytes, int startIndex)
    {
        ushort convVal = BitConverter.ToUInt16(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    /// <summary>
    /// Trace for {0x02, 0x01, 0x00, 0x00}: a little-endian host reads 258 directly; a big-endian
    /// host first reads 0x02010000 and ReverseBytes turns it back into 258. BitConverter throws if
    /// bytes is null or fewer than four bytes remain from startIndex.
    /// </summary>
    public static int ToInt32(byte[] bytes, int startIndex)
    {
        int convVal = BitConverter.ToInt32(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static uint ToUInt32(byte[] bytes, int startIndex)
    {
        uint convVal = BitConverter.ToUInt32(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static long ToInt64(byte[] bytes, int startIndex)
    {
        long convVal = BitConverter.ToInt64(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static ulong ToUInt64(byte[] bytes, int startIndex)
    {
        ulong convVal = BitConverter.ToUInt64(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    /// <summary>
    /// For floating-point values the swap works on the raw IEEE 754 bit pattern, not on the numeric
    /// value, so the intermediate native read may be any float before it is swapped back.
    /// </summary>
    public static float ToSingle(byte[] bytes, int startIndex)
    {
        float convVal = BitConverter.ToSingle(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    public static double ToDouble(byte[] bytes, int startIndex)
    {
        double convVal = BitConverter.ToDouble(bytes, startIndex);
        if (!BitConverter.IsLittleEndian)
            convVal = ReverseBytes(convVal);

        return convVal;
    }

    // decided to call them ReverseBytes for faster reading through code...
    public static bool ReverseBytes(bool val)
    {
        // Swaps byte order by round-tripping through a temporary array: encode in native order,
        // reverse, decode; each overload below repeats this for its own type.
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToBoolean(bytes, 0);
    }

    public static char ReverseBytes(char val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToChar(bytes, 0);
    }

    public static ushort ReverseBytes(ushort val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToUInt16(bytes, 0);
    }

    public static short ReverseBytes(short val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToInt16(bytes, 0);
    }

    public static uint ReverseBytes(uint val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToUInt32(bytes, 0);
    }

    public static int ReverseBytes(int val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }

    public static ulong ReverseBytes(ulong val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToUInt64(bytes, 0);
    }

    public static long ReverseBytes(long val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToInt64(bytes, 0);
    }

    public static float ReverseBytes(float val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToSingle(bytes, 0);
    }

    public static double ReverseBytes(double val)
    {
        byte[] bytes = BitConverter.GetBytes(val);
        Array.Reverse(bytes);
        return BitConverter.ToDouble(bytes, 0);
    }
}

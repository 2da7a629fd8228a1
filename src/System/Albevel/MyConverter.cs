namespace System.Albevel
{
    /// <summary>
    /// Reads and sets single bits of a value. Bit 0 is the least significant bit.
    /// </summary>
    public static class MyConverter
    {
        //读取第bit位
        public static bool GetBitStatus(ulong value, int bit)
        {
            return ((value >> bit) & 1) == 1;
        }

        //设置第bit位
        public static void SetBitStatus(ref byte value, int bit, bool status)
        {
            ulong temp = value;
            SetBitStatus(ref temp, bit, status);
            value = (byte)temp;
        }

        public static void SetBitStatus(ref ushort value, int bit, bool status)
        {
            ulong temp = value;
            SetBitStatus(ref temp, bit, status);
            value = (ushort)temp;
        }

        public static void SetBitStatus(ref ulong value, int bit, bool status)
        {
            if (status)
                value |= 1UL << bit;
            else
                value &= ~(1UL << bit);
        }
    }
}

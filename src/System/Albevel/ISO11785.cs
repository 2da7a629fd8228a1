/*
 * Holds the fields of an ISO 11785 FDX-B animal ID and converts between two bit layouts.
 * Data64bit_Decoder unpacks an 8-byte value, read as a little-endian 64-bit number, into the flag,
 * reserved, data-block, country and national fields. Data128bit_Encoder goes the other way and
 * builds the 128-bit frame. That frame has an 11-bit header, then the same fields least
 * significant bit first with a 1 inserted after every eight bits, then a CRC16 from FDXB_CRC16
 * over the 64 ID bits, then zeroed extension bits. Both methods share the public fields, so a
 * decode followed by an encode turns an 8-byte record into its 128-bit frame.
 */
namespace System.Albevel
{
    public class ISO11785
    {
        public bool AnimalFlag;  //动物标识
        /// <summary>
        /// Only the low 14 bits are decoded and encoded.
        /// </summary>
        public ushort ReservedData; //预留数字
        public bool DataBlock;  //是否有扩展数据
        /// <summary>
        /// 10 bits wide in both layouts, so values run from 0 to 1023.
        /// </summary>
        public ushort CountryCode;  //国家码
        /// <summary>
        /// 38 bits wide in both layouts; the encoder reads only bits 0..37.
        /// </summary>
        public ulong NationalCode;  //本国数字部分

        //构造函数1
        public ISO11785()
        {
            AnimalFlag = false;
            ReservedData = 0;
            DataBlock = false;
            CountryCode = 0;
            NationalCode = 0;
        }
        //构造函数2
        public ISO11785(bool animalflag,ushort reserved,bool datablock,ushort countrycode,ulong nationalcode)
        {
            AnimalFlag = animalflag;
            ReservedData = reserved;
            DataBlock = datablock;
            CountryCode = countrycode;
            NationalCode = nationalcode;
        }

        //64位数据解码
        public void Data64bit_Decoder(byte[] data64bit)
        {
            // data64bit needs at least 8 elements; any beyond index 7 are ignored.
            int i = 0;
            bool bitstatus = false;
            // Bit i of the 64-bit value (i = 0 is the top) sits in byte 7 - i/8 at bit 7 - i%8, so
            // byte 7 is most significant; i = 0 itself is the animal flag.
            AnimalFlag = MyConverter.GetBitStatus(data64bit[7], 7);

            ReservedData = 0;
            // Bits 1..14 fill ReservedData from its bit 13 down to bit 0; e.g. i = 1 reads byte 7
            // bit 6 into bit 13, and i = 14 reads byte 6 bit 1 into bit 0.
            for (i = 1; i < 15; i++)//解码预留信息
            {
                MyConverter.SetBitStatus(ref ReservedData, 14 - i, 
                    MyConverter.GetBitStatus(data64bit[7 - i/8], 7 - i%8));
            }
            // Bit 15 (byte 6, bit 0) is the extension-data flag.
            DataBlock = MyConverter.GetBitStatus(data64bit[6], 0);

            CountryCode = 0;
            // Bits 16..25 give the country code most significant first: i = 16 is byte 5 bit 7
            // into bit 9, and i = 25 is byte 4 bit 6 into bit 0.
            for (i = 16; i < 26; i++)//解码国家码
            {
                bitstatus = MyConverter.GetBitStatus(data64bit[7 - i / 8], 7 - i % 8);
                MyConverter.SetBitStatus(ref CountryCode, 9 - (i - 16), bitstatus);
            }

            NationalCode = 0;
            // The remaining 38 bits, down to byte 0 bit 0, are the national number, with i = 63
            // landing in its bit 0.
            for (i = 26; i < 64; i++) //解码本地信息
            {
                MyConverter.SetBitStatus(ref NationalCode, 37 - (i - 26), 
                    MyConverter.GetBitStatus(data64bit[7 - i/8], 7 - i%8));
            }
           
        }

        ///FDXB C    CRC16编码算法  (ISO3309)  多项式 X^16+X^12+X^5+1
        public ushort FDXB_CRC16(byte[] buf)
        {
            // Reflected CRC-CCITT that starts from 0. It feeds each byte in at the low end and
            // shifts right, folding in 33800 (0x8408, the bit-reversed form of the polynomial)
            // whenever a 1 drops out. An empty buffer yields 0.
            ushort crc = 0;
            for (int i = 0; i < buf.Length; i++)
            {
                crc ^= buf[i];  //先取异或
                for (int j = 0; j < 8; j++)
                {
                    if ((crc & 1) == 1)  //判断X^0项是否为1
                        crc = (ushort)((crc / 2) ^ 33800);     //x0为1右移异或
                    else
                        crc /= 2;  //x0不为1直接右移
                }
            }

            // Swapping bit i with bit 15 - i for i = 0..7 reverses all 16 bits, not just the two
            // bytes; e.g. 0x0001 becomes 0x8000 and 0x0003 becomes 0xC000.
            for (int i = 0; i < 8; i++)//转置最低8位和最高8位
            {
                bool high = MyConverter.GetBitStatus(crc, 15 - i);
                bool low = MyConverter.GetBitStatus(crc, i);
                MyConverter.SetBitStatus(ref crc, 15 - i, low);
                MyConverter.SetBitStatus(ref crc, i, high);
            }
            return crc;
        }

        //编成128位数据
        public byte[] Data128bit_Encoder()
        {
            // Frame bit i (0..127) is stored in byte i/8 at bit 7 - i%8, so each byte is filled
            // from its most significant bit.
            byte[] data128bit = new byte[128 / 8];
            byte[] crcsource = new byte[64 / 8];
            int i = 0;
            int j = 0;
            ushort FDXB_CRCvalue = 0;

            // Bits 0..10 are the header: ten 0s and then a 1, which 0x20 places at bit 10 in byte
            // 1.
            data128bit[0] = 0x00;
            data128bit[1] = 0x20;

            // Positions where (i - 10) % 9 == 0 (19, 28, 37 ... 127) are control bits forced to 1.
            // Every other position takes the next field bit, least significant first. Here 42
            // positions minus 4 control bits carry the 38 national-code bits.
            for (i = 11; i < 53; i++) //本地编码
            {
                if ((i - 10) % 9 == 0) //每行第一个为1
                {
                    MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, true);
                    continue;
                }
                MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8,
                    MyConverter.GetBitStatus(NationalCode, j));
                j++;
            }

            j = 0;
            // Positions 53..64 carry the 10 country-code bits around control bits 55 and 64.
            for (i = 53; i < 65; i++) //国家码
            {
                if ((i - 10) % 9 == 0)
                {
                    MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, true);
                    continue;
                }
                MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8,
                    MyConverter.GetBitStatus(CountryCode, j));
                j++;
            }

            i = 65;  //扩展位
            MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, DataBlock);
            j = 0;
            // Positions 66..80 carry the 14 reserved bits around control bit 73.
            for (i = 66; i < 81; i++) //预留位
            {
                if ((i - 10) % 9 == 0)
                {
                    MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, true);
                    continue;
                }
                MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8,
                    MyConverter.GetBitStatus(ReservedData, j));
                j++;
            }

            i = 81;  //动物标识
            MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, AnimalFlag);  //1b
            // Bit 82 (byte 10, bit 5) is the control bit after the animal flag, set directly
            // rather than by a loop.
            MyConverter.SetBitStatus(ref data128bit[10], 7 - (i + 1) % 8, true); //1c

            j = 0;
            // Copies the 64 non-control bits of positions 11..82, in frame order, into crcsource,
            // filling each byte from bit 0 upward, so the CRC covers the ID in transmission order.
            for (i = 11; i < 83; i++)    //CRC
            {
                if ((i - 10) % 9 != 0)
                {
                    MyConverter.SetBitStatus(ref crcsource[j / 8], j % 8, MyConverter.GetBitStatus(
                        data128bit[i / 8], 7 - i % 8));
                    j++;
                }
            }
            FDXB_CRCvalue = FDXB_CRC16(crcsource);

            j = 0;
            // Positions 83..100 take the 16 CRC bits, least significant first, around control bits
            // 91 and 100.
            for (i = 83; i < 101; i++)
            {
                if ((i - 10) % 9 == 0)
                {
                    MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, true);
                    continue;
                }
                MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, MyConverter.GetBitStatus(
                    FDXB_CRCvalue, j));
                j++;
            }

            // The last 27 positions are three control 1s (109, 118, 127) and 24 zero extension
            // bits.
            for (i = 101; i < 128; i++)  //附加比特
            {
                if ((i - 10) % 9 == 0)
                {
                    MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, true);
                    continue;
                }
                else
                    MyConverter.SetBitStatus(ref data128bit[i / 8], 7 - i % 8, false);
            }

            return data128bit;
        }
    }
}

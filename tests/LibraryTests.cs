using System.Albevel;
using System.Text;
using Xunit;

namespace Handlerusbgetter.Tests
{
    public class LibraryTests
    {
        [Fact]
        public void Data64bitDecoderReadsTheFieldsOfARecord()
        {
            ISO11785 tag = new ISO11785();
            tag.Data64bit_Decoder(new byte[] { 0x14, 0x1a, 0x99, 0xbe, 0xdc, 0xf9, 0x00, 0x80 });
            Assert.True(tag.AnimalFlag);
            Assert.Equal(0, tag.ReservedData);
            Assert.False(tag.DataBlock);
            Assert.Equal(999, tag.CountryCode);
            Assert.Equal(123456789012UL, tag.NationalCode);
        }

        [Fact]
        public void FdxbCrc16IsTheReflectedCrcBitReversed()
        {
            Assert.Equal(0x9184, new ISO11785().FDXB_CRC16(Encoding.ASCII.GetBytes("123456789")));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Data128bitEncoderFramesEveryFieldBetweenControlBitsWithItsCrc(bool animalFlag)
        {
            ISO11785 tag = new ISO11785(animalFlag, 0x2A5, true, 999, 123456789012);
            byte[] frame = tag.Data128bit_Encoder();
            bool Bit(int i) => ((frame[i / 8] >> (7 - i % 8)) & 1) == 1;

            byte[] data = new byte[8];
            int crc = 0;
            for (int i = 0, j = 0, k = 0; i < 128; i++)
            {
                if (i < 10)
                    Assert.False(Bit(i), "header bit " + i);
                else if ((i - 10) % 9 == 0)
                    Assert.True(Bit(i), "control bit " + i);
                else if (i < 83)
                    data[j / 8] |= (byte)((Bit(i) ? 1 : 0) << (j++ % 8));
                else if (i < 101)
                    crc |= (Bit(i) ? 1 : 0) << k++;
            }
            Assert.Equal(tag.FDXB_CRC16(data), crc);

            ISO11785 decoded = new ISO11785();
            decoded.Data64bit_Decoder(data);
            Assert.Equal(animalFlag, decoded.AnimalFlag);
            Assert.Equal(0x2A5, decoded.ReservedData);
            Assert.True(decoded.DataBlock);
            Assert.Equal(999, decoded.CountryCode);
            Assert.Equal(123456789012UL, decoded.NationalCode);
        }

        [Fact]
        public void ReaderPacketChecksTheXorOfItsCommandAndData()
        {
            ReaderPacket packet = new ReaderPacket(0x01, new byte[] { 0x00, 0x01, 0x08 });
            Assert.Equal(0x08, packet.Xor);
            Assert.True(packet.CheckPacket());
            packet.Data[2] = 0x10;
            Assert.False(packet.CheckPacket());
        }
    }
}

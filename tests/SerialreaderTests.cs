using System.Albevel;
using System.Threading;
using Xunit;

namespace Handlerusbgetter.Tests
{
    public class SerialreaderTests
    {
        static readonly byte[] Address0 = { 0x00, 0x00, 0x00 };

        [Fact]
        public void OpensThePortChecksTheModuleAndClosesIt()
        {
            using (ReaderStandIn standIn = new ReaderStandIn())
            {
                Serialreader reader = new Serialreader(standIn.Port, 9600);
                Assert.True(reader.IsOpen);
                Assert.True(reader.SendATEnable());
                reader.Close();
                Assert.False(reader.IsOpen);
            }
        }

        [Fact]
        public void DiscoversConnectsToAListedReaderOnlyAndDisconnects()
        {
            using (ReaderStandIn standIn = new ReaderStandIn())
            using (Serialreader reader = new Serialreader(standIn.Port, 9600))
            {
                Assert.Equal(ReaderStandIn.Devices, reader.SendATDiscover());
                Assert.False(reader.SendATConnect(2));
                Assert.True(reader.SendATConnect(1));
                reader.SendATDisconnect();
                Thread.Sleep(200);
                Assert.Null(reader.ReadRecord(Address0));
            }
        }

        [Fact]
        public void ReadsRecordsByAddressThatDecodeToTheStoredTags()
        {
            using (ReaderStandIn standIn = new ReaderStandIn("141a99bedcf90080", "405aa89820840080"))
            using (Serialreader reader = new Serialreader(standIn.Port, 9600))
            {
                Assert.True(reader.SendATConnect(0));
                ISO11785 tag = new ISO11785();
                tag.Data64bit_Decoder(reader.ReadRecord(new byte[] { 0x00, 0x00, 0x08 }));
                Assert.Equal(528, tag.CountryCode);
                Assert.Equal(140000123456UL, tag.NationalCode);
                Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, reader.ReadRecord(new byte[] { 0x00, 0x00, 0x10 }));
            }
        }

        [Fact]
        public void EraseLeavesEveryRecordEmpty()
        {
            using (ReaderStandIn standIn = new ReaderStandIn("141a99bedcf90080"))
            using (Serialreader reader = new Serialreader(standIn.Port, 9600))
            {
                Assert.True(reader.SendATConnect(0));
                Assert.True(reader.Erase());
                Assert.Equal(new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, reader.ReadRecord(Address0));
            }
        }
    }
}

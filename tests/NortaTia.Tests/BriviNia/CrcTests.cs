using BriviNia.CommunicationHandlers;
using Xunit;

namespace NortaTia.Tests.BriviNia
{
    public class CrcTests
    {
        [Fact]
        public void AddedCrcChecksAndACorruptedFrameFails()
        {
            byte[] frame = Crc.Add(System.Text.Encoding.ASCII.GetBytes("123456789"));
            // CRC-16/XMODEM of "123456789" is 0x31C3, appended low byte first.
            Assert.Equal(new byte[] { 0xC3, 0x31 }, new[] { frame[9], frame[10] });
            Assert.True(Crc.Check(frame));

            // A frame that starts with two zero bytes gets no lenient fallback: a changed byte fails.
            byte[] zeroLed = Crc.Add(new byte[] { 0, 0, 7, 8, 9 });
            Assert.True(Crc.Check(zeroLed));
            zeroLed[3] ^= 0x01;
            Assert.False(Crc.Check(zeroLed));
        }

        [Theory]
        [InlineData(101)]
        [InlineData(141)]
        public void AZeroLedFrameTooShortForTheRstWindowFailsWithABadCrc(int length)
        {
            byte[] frame = new byte[length];
            frame[length - 1] = 1;
            Assert.False(Crc.Check(frame));
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using HFReaderDevice;
using Xunit;

namespace HFReader.Tests
{
    /// <summary>
    /// These tests drive HFReaderAPI against the reader stand-in, each test in its own temporary folder
    /// made the working directory so that "COM3:" resolves there (the tests of one class run one at a time).
    /// </summary>
    public class HFReaderTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so this records the folder that was
        /// current before the test moved.
        /// </summary>
        private readonly string oldDir = Directory.GetCurrentDirectory();
        private readonly string dir = Directory.CreateTempSubdirectory().FullName;
        private readonly HFReaderAPI api = new HFReaderAPI();

        public HFReaderTests()
        {
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            api.Dispose();
            Directory.SetCurrentDirectory(oldDir);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PowerOpenAndEveryCardCommand()
        {
            using (new Reader(dir))
            {
                Assert.True(api.PowerOn());
                Assert.True(api.PowerStatus());
                Assert.True(api.Open(3));
                Assert.Equal(0, api.ChangeToTypeA());
                byte[] atqa;
                Assert.Equal(0, api.Inventory(0x52, out atqa));
                Assert.Equal(new byte[] { 0x04, 0x00 }, atqa);
                int error;
                byte[] uid = api.Anticoll(out error);
                Assert.Equal(0, error);
                Assert.Equal(4, uid.Length);
                byte cardtype;
                Assert.Equal(0, api.Select(uid, out cardtype));
                Assert.Equal(0x08, cardtype);
                Assert.Equal(0, api.Authorize(4, new byte[] { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF }, 0x60));
                // Holds every byte that frames escape.
                byte[] data = { 0x02, 0x03, 0x10, 0x10, 0x41, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0xFE, 0xFF, 0x00 };
                Assert.Equal(0, api.Write(4, data));
                byte[] read;
                Assert.Equal(0, api.Read(4, out read));
                Assert.Equal(data, read);
                Assert.Equal(0, api.InitWallet(5, BitConverter.GetBytes(1000)));
                Assert.Equal(0, api.IncreaseWallet(5, BitConverter.GetBytes(250)));
                Assert.Equal(0, api.DecreaseWallet(5, BitConverter.GetBytes(100)));
                // 1000 + 250 − 100 = 1150. The backup steps must then carry that value from block
                // 5 to block 6.
                Assert.Equal(1150, BitConverter.ToInt32(api.ReadWallet(5, out error), 0));
                Assert.Equal(0, api.WalletBackupStep1(5));
                Assert.Equal(0, api.WalletBackupStep2(6));
                Assert.Equal(1150, BitConverter.ToInt32(api.ReadWallet(6, out error), 0));
                Assert.Equal(0, error);
                Assert.Equal(0, api.Sleep());
                api.Close();
                Assert.False(api.IsOpened);
            }
            // These are checked after the Reader is disposed, so powering off and reading its
            // status must work with no device present.
            Assert.True(api.PowerOff());
            Assert.False(api.PowerStatus());
        }

        [Fact]
        public void NoDeviceAndBlockPastCardEnd()
        {
            // No Reader runs yet, so opening port 3 must fail.
            Assert.False(api.Open(3));
            using (new Reader(dir))
            {
                Assert.True(api.Open(3));
                byte[] data;
                // Block 64 lies past the card end, so the failed Read gives 1 and leaves data
                // null.
                Assert.Equal(1, api.Read(64, out data));
                Assert.Null(data);
                // This request's checksum is 0x10, so it goes escaped.
                Assert.Equal(1, api.Read(0xC1, out data));
                api.Close();
            }
        }

        [Fact]
        public void BadFramesThenNoAnswer()
        {
            Process pty = Reader.StartPty(dir, "peer");
            try
            {
                // A buffer size of 0 makes the stream unbuffered, so each Write reaches the API at
                // once.
                using (FileStream peer = new FileStream("peer", FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 0))
                {
                    Assert.True(api.Open(3));
                    // Answers the first request with checksum 00 where 2D is due, the second without
                    // its end byte, the third with 120 payload bytes.
                    byte[] longReply = new byte[126];
                    // The frame is a start byte, length 122 at index 3, 0x29 at index 4, 118 bytes
                    // of 0x41 at indexes 6 to 123, then the checksum and the end byte. The
                    // checksum sums indexes 3 to 123; bytes 1, 2 and 5 stay zero, so it is (122 +
                    // 41 + 118 × 65) mod 256 = 7833 mod 256 = 153 (0x99).
                    longReply[0] = 0x02;
                    longReply[3] = 122;
                    longReply[4] = 0x29;
                    for (int i = 6; i < 124; i++)
                    {
                        longReply[i] = 0x41;
                    }
                    longReply[124] = (byte)((122 + 0x29 + 118 * 0x41) % 256);
                    longReply[125] = 0x03;
                    Thread answer = new Thread(() =>
                    {
                        // Each Sleep request is 8 bytes: 02 00 00 10 03 29 2C 03.
                        peer.ReadExactly(new byte[8]);
                        peer.Write(new byte[] { 0x02, 0x00, 0x00, 0x04, 0x29, 0x00, 0x00, 0x03 }, 0, 8);
                        peer.ReadExactly(new byte[8]);
                        peer.Write(new byte[] { 0x02, 0x00, 0x00, 0x04, 0x29, 0x00, 0x2D }, 0, 7);
                        peer.ReadExactly(new byte[8]);
                        peer.Write(longReply, 0, longReply.Length);
                    });
                    answer.Start();
                    // The two malformed answers each give -2, and the long answer is accepted with
                    // 0.
                    Assert.Equal(-2, api.Sleep());
                    Assert.Equal(-2, api.Sleep());
                    Assert.Equal(0, api.Sleep());
                    answer.Join();
                    // The answering thread has ended, so nothing replies and Sleep gives -1.
                    Assert.Equal(-1, api.Sleep());
                    api.Close();
                }
            }
            finally
            {
                // Killing the process in finally keeps the peer from outliving a failed assertion.
                pty.Kill();
                pty.WaitForExit();
            }
        }
    }
}

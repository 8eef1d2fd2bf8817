// Drives the card reader on COM3: through HFReaderAPI; run it in the folder holding the COM3: link.
using System;
using HFReader;

namespace HFReaderDemo
{
    class Program
    {
        static void Main()
        {
            // Every result is only printed and never checked, so a failing step does not stop the
            // steps after it. Arrays that such calls leave null are handled by Hex and by the null
            // tests below.
            HFReaderAPI api = new HFReaderAPI();
            Console.WriteLine("PowerOn: " + api.PowerOn() + ", status " + api.PowerStatus());
            Console.WriteLine("Open(3): " + api.Open(3));
            Console.WriteLine("ChangeToTypeA: " + api.ChangeToTypeA());
            byte[] atqa;
            Console.WriteLine("Inventory(0x52): " + api.Inventory(0x52, out atqa) + ", " + Hex(atqa));
            int error;
            byte[] uid = api.Anticoll(out error);
            Console.WriteLine("Anticoll: " + error + ", UID " + Hex(uid));
            byte cardtype;
            Console.WriteLine("Select: " + api.Select(uid, out cardtype) + ", card type " + cardtype.ToString("X2"));
            // The six-byte key and 0x60 authorize block 4, which is the block the Write and Read
            // below use.
            byte[] key = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
            Console.WriteLine("Authorize(4): " + api.Authorize(4, key, 0x60));
            // The data is bytes 00 to 0F, so the Read line can be matched against the Write line
            // by eye.
            byte[] data = new byte[16];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)i;
            }
            Console.WriteLine("Write(4): " + api.Write(4, data) + ", " + Hex(data));
            byte[] read;
            Console.WriteLine("Read(4): " + api.Read(4, out read) + ", " + Hex(read));
            // GetBytes gives the four bytes of the int in the machine's byte order, and ToInt32
            // below reads them back the same way. After 1000 + 250 − 100 the wallet should read
            // 1150.
            Console.WriteLine("InitWallet(5, 1000): " + api.InitWallet(5, BitConverter.GetBytes(1000)));
            Console.WriteLine("IncreaseWallet(5, 250): " + api.IncreaseWallet(5, BitConverter.GetBytes(250)));
            Console.WriteLine("DecreaseWallet(5, 100): " + api.DecreaseWallet(5, BitConverter.GetBytes(100)));
            byte[] wallet = api.ReadWallet(5, out error);
            Console.WriteLine("ReadWallet(5): " + error + ", " + Hex(wallet) + " = " + (wallet == null ? "" : BitConverter.ToInt32(wallet, 0).ToString()));
            Console.WriteLine("WalletBackupStep1(5): " + api.WalletBackupStep1(5));
            Console.WriteLine("WalletBackupStep2(6): " + api.WalletBackupStep2(6));
            // After the two backup steps, the tests expect block 6 to read the same 1150 as block
            // 5.
            wallet = api.ReadWallet(6, out error);
            Console.WriteLine("ReadWallet(6): " + error + ", " + Hex(wallet) + " = " + (wallet == null ? "" : BitConverter.ToInt32(wallet, 0).ToString()));
            Console.WriteLine("Sleep: " + api.Sleep());
            api.Close();
            Console.WriteLine("Close, PowerOff: " + api.PowerOff() + ", status " + api.PowerStatus());
        }

        static string Hex(byte[] bytes)
        {
            // BitConverter.ToString throws on null, so a missing array prints as a dash instead.
            return bytes == null ? "-" : BitConverter.ToString(bytes);
        }
    }
}

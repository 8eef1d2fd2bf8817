/*
 * Wraps each reader command in one method with the same steps: build a payload of a Command code
 * plus its arguments, frame it with SerialPortEx.Package, send it through SerialPortEx.Send with a
 * 5-second wait, and read the unframed reply. Every reply is checked the same way. Byte 0 must
 * echo the command code, byte 1 is the reader's status, and any data follows from byte 2. Open
 * must succeed before any card command, because Send writes to the serial port that SerialPortEx
 * creates there. The power methods call LC.Device and are separate from opening the port.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

namespace HFReader 
{
    /// <summary>
    /// Driver for the contactless reader; every card command is one request/response over the port,
    /// returning 0 on success, -1 on timeout, -2 on an echo mismatch, a broken frame or a checksum
    /// failure, or the reader's own status byte.
    /// </summary>
    public class HFReaderAPI:IDisposable
    {
        /// <summary>
        /// Created once in the constructor and never reassigned, so it is non-null for the object's
        /// life; Open and Close only change the SerialPort held inside it.
        /// </summary>
        private SerialPortEx port;

        public bool IsOpened
        {
            get { if (port == null) { return false; } return port.IsOpened(); }
        }

        public HFReaderAPI()
        { 
            port = new SerialPortEx();
        }

        /// <summary>
        /// Returns the LC.Device call's result unchanged; it does not open the serial port.
        /// </summary>
        public bool PowerOn()
        {
            return LC.Device.EnableGpsModule();
        }

        public bool PowerOff()
        {
            return LC.Device.DisableGpsModule();
        }

        public bool PowerStatus()
        {
            // Only a status of exactly 1 counts as powered; 0 and every other value give false.
            if (LC.Device.GetGpsPowerStatus() != 1)
            {
                return false;
            }
            return true;
        }

        

        public bool Open(int comport)//19200
        {
            // For example, comport 3 gives "COM3:"; the baud rate is fixed at 19200 and cannot be
            // passed in.
            string szName = string.Format("COM{0}:",comport);
            return port.Open(szName, 19200);
        }

        public void Close()
        {
            // Does nothing if the port was never opened or is already closed, since
            // SerialPortEx.Close checks for a null port first.
            port.Close();
        }  

        public int ChangeToTypeA()
        {
            int errorcode = 0;
            List<byte> data = new List<byte>();
            data.Add(Command.SET_TYPE_A);
            // Sent as the single argument after SET_TYPE_A; the reply carries only the echo and
            // the status byte.
            data.Add(0x41);
            byte[] pack = port.Package(data.ToArray());
            // A non-zero code from Send means rpack may be null, so the reply bytes are read only
            // when the code is 0.
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.SET_TYPE_A)
                {
                    // The status byte is 0 to 255, so it never clashes with the negative driver
                    // codes; 0 means success.
                    errorcode = rpack[1];
                }
                else
                {
                    // A reply echoing a different command code is reported as -2, the same code a
                    // broken frame gives.
                    errorcode = -2;
                }
            }
            return errorcode;
        }  

        /// <summary>
        /// cardtype is sent unchanged after the command byte. On status 0 the two bytes rpack[2]
        /// and rpack[3] are returned in data; otherwise data stays null.
        /// </summary>
        public int Inventory(byte cardtype,out byte[] data)
        {
            int errorcode = 0;
            data = null;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.INVENTORY);
            bytelist.Add(cardtype);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.INVENTORY)
                {
                    errorcode = rpack[1];
                    if (errorcode == 0)
                    {
                        data = new byte[2];
                        Buffer.BlockCopy(rpack, 2, data, 0, 2);
                    }
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// Unlike most methods, this one returns the data and passes the code out. The result is
        /// null on any failure and the four bytes from rpack[2] on status 0. Those four bytes can
        /// be passed straight to Select as its uid.
        /// </summary>
        public byte[] Anticoll( out int errorcode)
        {
            errorcode = 0;
            byte[] data = null;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.ANTICOLLISION);
            bytelist.Add(0x04);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.ANTICOLLISION)
                {
                    errorcode = rpack[1];
                    if (errorcode == 0)
                    {
                        data = new byte[4];
                        Buffer.BlockCopy(rpack, 2, data, 0, 4);
                    }
                }
                else
                {
                    errorcode = -2;
                }
            }
            return data;
        }

        /// <summary>
        /// The uid bytes are appended as given, so their count sets the frame's length byte. On
        /// status 0 cardtype is rpack[2]; otherwise it stays 0.
        /// </summary>
        public int Select(byte[] uid ,out byte cardtype)
        {
            int errorcode = 0;
            cardtype = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.SELECT);
            bytelist.AddRange(uid);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.SELECT)
                {
                    errorcode = rpack[1];
                    if (errorcode == 0)
                    {
                        cardtype = rpack[2];
                    }
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// On the wire the order is keytype, then blockno, then the key bytes, which differs from
        /// the parameter order. The key is appended at whatever length it has.
        /// </summary>
        public int Authorize(byte blockno, byte[] key,byte keytype)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.AUTHORIZE);
            bytelist.Add(keytype);
            bytelist.Add(blockno);
            bytelist.AddRange(key);
           
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.AUTHORIZE)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// On status 0 copies 16 bytes starting at rpack[2] into data; on any other result data
        /// stays null.
        /// </summary>
        public int Read(byte blockno, out byte[] data)
        {
            int errorcode = 0;
            data = null;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.READ);
            bytelist.Add(blockno);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.READ)
                {
                    errorcode = rpack[1];
                    if (errorcode == 0)
                    {
                        data = new byte[16];
                        Buffer.BlockCopy(rpack, 2, data, 0, 16);
                    }
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// data goes out byte for byte after the block number, whatever its length; the reply holds
        /// only the echo and the status.
        /// </summary>
        public int Write(byte blockno, byte[] data)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.WRITE);
            bytelist.Add(blockno);
            bytelist.AddRange(data);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.WRITE)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// Builds the same frame shape as Write: command, block number, then data as given.
        /// </summary>
        public int InitWallet(byte blockno, byte[] data)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.INIT_WALLET);
            bytelist.Add(blockno);
            bytelist.AddRange(data);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.INIT_WALLET)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// Returns the four bytes from rpack[2] on status 0 and null otherwise, with the code in
        /// errorcode. The bytes are copied raw and are not turned into a number.
        /// </summary>
        public byte[] ReadWallet(byte blockno,out int errorcode)
        {
            errorcode = 0;
            byte[] data = null;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.READ_WALLET);
            bytelist.Add(blockno);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.READ_WALLET)
                {
                    errorcode = rpack[1];
                    if (errorcode == 0)
                    {
                        data = new byte[4];
                        Buffer.BlockCopy(rpack, 2, data, 0, 4);
                    }
                }
                else
                {
                    errorcode = -2;
                }
            }
            return data;
        }

        /// <summary>
        /// The bytes in data are sent raw after the block number. The reply is only an echo and a
        /// status, so reading the resulting value takes a separate ReadWallet call.
        /// </summary>
        public int IncreaseWallet(byte blockno,byte[] data)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.INCREASE_WALLET);
            bytelist.Add(blockno);
            bytelist.AddRange(data);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.INCREASE_WALLET)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// Builds the same frame as IncreaseWallet, differing only in the command code.
        /// </summary>
        public int DecreaseWallet(byte blockno, byte[] data)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.DECREASE_WALLET);
            bytelist.Add(blockno);
            bytelist.AddRange(data);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.DECREASE_WALLET)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// Sends only the block number. Nothing in this class links step 1 to step 2, so any
        /// ordering between them is left to the caller.
        /// </summary>
        public int WalletBackupStep1(byte blockno)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.BACKUP_STEP1);
            bytelist.Add(blockno);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.BACKUP_STEP1)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// Same one-argument frame as step 1, with BACKUP_STEP2 as the command code.
        /// </summary>
        public int WalletBackupStep2(byte blockno)
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.BACKUP_STEP2);
            bytelist.Add(blockno);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.BACKUP_STEP2)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }

        /// <summary>
        /// The payload is the command byte alone, so the length byte is 3 and gets a 0x10 prefix.
        /// The checksum is 3 + 0x29 = 0x2C, which gives the frame 02 00 00 10 03 29 2C 03.
        /// </summary>
        public int Sleep()
        {
            int errorcode = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(Command.SLEEP);
            byte[] pack = port.Package(bytelist.ToArray());
            byte[] rpack = port.Send(pack, 5, out errorcode);
            if (errorcode == 0)
            {
                if (rpack[0] == Command.SLEEP)
                {
                    errorcode = rpack[1];
                }
                else
                {
                    errorcode = -2;
                }
            }
            return errorcode;
        }



        /// <summary>
        /// port is non-null after construction, so Close always runs; PowerOff is then called
        /// whether or not PowerOn was.
        /// </summary>
        public void Dispose()
        {
            if (port != null)
                Close();
            PowerOff();
        }
    }
}

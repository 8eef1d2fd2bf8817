/*
 * Frames outgoing payloads, writes them to a System.IO.Ports serial port and collects the reply.
 * Package adds a 0x02 start byte, two zero bytes, a length byte, the payload, an additive checksum
 * and a 0x03 end byte. It puts 0x10 before any length, payload or checksum byte equal to 0x02,
 * 0x03 or 0x10. Send writes a frame and polls a flag that the DataReceived handler sets on the
 * port's event thread, after that handler has read the port and stripped those 0x10 prefixes into
 * a shared buffer. Send then copies that buffer and passes it to Unpackage, which checks the frame
 * and returns just the payload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;

namespace HFReader 
{
    class SerialPortEx
    {
        /// <summary>
        /// Created by each Open and set to null by Close, so IsOpened and the receive handler treat
        /// null as closed.
        /// </summary>
        private SerialPort com;
        /// <summary>
        /// Starts at 100 bytes and grows to hold a longer reply.
        /// </summary>
        private byte[] byteActualReceiveData = new byte[100]; //实际接收到的数据
        /// <summary>
        /// Written by com_DataReceived and read by Send. Each event replaces the length rather than
        /// adding to it, and the buffer is rewritten from index 0.
        /// </summary>
        private Int32 intReceiveDataLen = 0; //实际收到的字节长度
        /// <summary>
        /// Cleared by Send before each write and set by the handler once it has stored a reply;
        /// Send's wait loop polls it.
        /// </summary>
        private bool replyReceived = false;

        public SerialPortEx()
        { }  

        //打开设备        
        public bool Open(string portname,int baudRate)
        {            
            try
            {
                com = new SerialPort();
                com.PortName = portname;
                com.BaudRate = baudRate;
                com.Parity = Parity.None;//校验设置
                com.StopBits = StopBits.One;
                com.DataBits = 8;//设置数据位                                   
                // Close removes this same handler before closing the port.
                com.DataReceived += new SerialDataReceivedEventHandler(com_DataReceived);
                com.Open();
                return com.IsOpen;
            }
            catch (Exception)
            {
                return false;
            }
        }
            
        public void Close()
        {            
            if (com != null)
            {
                com.DataReceived -= new SerialDataReceivedEventHandler(com_DataReceived);
                if (com.IsOpen)
                {                    
                    // Pending input is dropped only while the port is open, since
                    // SerialPort.DiscardInBuffer throws on a closed port.
                    com.DiscardInBuffer();
                }                
                com.Close();
                com = null;
            }
        }

        public bool IsOpened()
        {
            if (com == null)
            {
                return false;
            }
            return com.IsOpen;
        }  
        
        public byte[] Send(byte[] data,int timeout,out int errorcode)
        { 
            replyReceived = false;
            errorcode = 0;
            int count = 0;
            // timeout is in seconds. The API passes 5, which gives 5000 ms, that is, at most 100
            // sleeps of 50 ms.
            timeout *= 1000;
            // Drops stale input bytes so that an earlier reply is not taken as the answer to this
            // frame.
            com.DiscardInBuffer();
            com.Write(data, 0, data.Length);
            while (!replyReceived && count < timeout)
            {
                System.Threading.Thread.Sleep(50);
                count+=50;
            }
            // If the flag was set during the last poll, the reply is still used even though count
            // reached the limit.
            if ( count >= timeout && !replyReceived)
            {
                errorcode = -1;
                return null;
            }
            byte[] rpackage = null;
            // A zero-length receive is no reply: null with errorcode -1.
            if (intReceiveDataLen > 0)
            {
                rpackage = new byte[intReceiveDataLen];
                Buffer.BlockCopy(byteActualReceiveData, 0, rpackage, 0, intReceiveDataLen);
                // Unpackage sets errorcode to 0, -1 or -2, and returns null on either error.
                rpackage = Unpackage(rpackage, out errorcode);
            }
            else
            {
                errorcode = -1;
            }
            return rpackage;
        }
        
        public byte[] Package(byte[] data)
        {
            // Every API method passes at least its command byte, so this null case does not arise
            // from them.
            if (data == null || data.Length == 0)
            {
                return null;
            }
            long sum = 0;            
            byte count = 0;
            List<byte> bytelist = new List<byte>();
            bytelist.Add(0X02);
            // The two bytes after the start byte are left out of this sum, while Unpackage
            // includes them; the results agree because they are zero.
            bytelist.AddRange(new byte[2]);
            // The length byte is the payload length plus two. For example, a one-byte payload
            // gives 3, which then needs a 0x10 prefix.
            count = (byte)(data.Length + 2);
            if (count == 0x02 || count == 0x03 || count == 0x10)
            {
                bytelist.Add(0X10);
            }
            bytelist.Add(count);
            sum = count;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0X02 || data[i] == 0X03 || data[i] == 0X10)
                {
                    bytelist.Add(0X10);
                }
                bytelist.Add(data[i]);
                sum += data[i];
            }
            // The checksum is the length byte plus the payload bytes, mod 256. For example,
            // payload 3A 41 gives length 04 and sum 4+58+65=127=0x7F, so the frame is 02 00 00 04
            // 3A 41 7F 03.
            if (sum % 256 == 0x02 || sum % 256 == 0x03 || sum % 256 == 0x10)
            {
                bytelist.Add(0X10);
            }
            bytelist.Add((byte)(sum % 256));
            bytelist.Add(0X03);
            return bytelist.ToArray();            
        }        

        /// <summary>
        /// Takes an already unescaped frame; a missing start or end byte returns null with error -2.
        /// </summary>
        public byte[] Unpackage(byte[] data, out int error)
        {
            error = 0;
            if (data == null || data.Length < 2)
            {
                error = -1;
                return null;
            }
            int beginIndex = 0;
            int endIndex = data.Length;
            if (data[beginIndex] != 0x02 || data[endIndex - 1] != 0x03)
            {
                error = -2;
                return null;
            }
            // newData spans everything between the start and end bytes. Its last byte is the
            // checksum, and all the bytes before it are summed, including the two bytes after the
            // start byte and the length byte.
            byte[] newData = new byte[data.Length - 2];
            Buffer.BlockCopy(data, 1, newData, 0, newData.Length);
            long sum = 0;
            for (int i = 0; i < newData.Length - 1; i++)
            {               
                sum += newData[i];
            }
            sum = sum % 256;
            beginIndex = newData.Length - 1;
            if (newData[beginIndex] != sum)
            {
                error = -2;
                return null;
            }
            // Drops six bytes in all (start, the two following bytes, length, checksum and end),
            // leaving the payload: the echoed command, the status, then any data.
            newData = new byte[data.Length - 6];
            Buffer.BlockCopy(data, 4, newData, 0, newData.Length);
            return newData;
        }

        private void com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        { 
            if (com == null)
            {
                return;
            }            
            // Waits 100 ms so the rest of a reply can arrive before BytesToRead is taken; bytes
            // arriving later raise another event that overwrites this result.
            System.Threading.Thread.Sleep(100);
            byte[] receiveData = new byte[com.BytesToRead];                          
            com.Read(receiveData, 0, receiveData.Length);                                            
            // Unescaping never makes the data longer, so a buffer at least as long as the raw
            // bytes is enough.
            if (receiveData.Length > byteActualReceiveData.Length)
            {
                byteActualReceiveData = new byte[receiveData.Length];
            }
            int i;
            int j = 0;
            int escapePending = 0;
            // A lone 0x10 is dropped and the byte after it is kept as is, while two 0x10 in a row
            // give one 0x10. For example, 10 03 becomes 03, and 10 10 becomes 10.
            for(i = 0; i < receiveData.Length; i++)
            {                
                if (receiveData[i] != 0x10)
                {
                    byteActualReceiveData[j] = receiveData[i];
                    j++;
                    escapePending = 0;
                }
                else
                {
                    if (escapePending == 0)
                    {
                        escapePending = 1;
                    }
                    else
                    {
                        byteActualReceiveData[j] = receiveData[i];
                        j++;
                        escapePending = 0;
                    }
                }
            }
            // The length is stored before the flag is raised for Send.
            intReceiveDataLen = j;
            replyReceived = true;                        
        }  
    }
}

// Stands in for the contactless card reader on the handheld's serial port: a socat pseudo-terminal pair
// whose COM3: end is the port HFReaderAPI opens; the other end is answered here as a reader holding one
// card of 64 blocks of 16 bytes. Frames: 02 00 00 len payload checksum 03, len = payload length + 2,
// checksum = (len + payload) % 256, 0x10 before any 0x02, 0x03 or 0x10 in len, payload or checksum. A
// reply payload is the echoed command, a status (0 ok, 1 bad block, data or UID, 2 bad checksum, 3 unknown
// command) and data. Wallet values are 4 bytes little-endian, kept in a value-block layout.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

namespace HFReaderDevice
{
    public class Reader : IDisposable
    {
        private static readonly byte[] uid = { 0x5A, 0x3C, 0x10, 0x02 };
        private readonly byte[][] blocks = new byte[64][];
        private int transfer = 0;
        private readonly string[] links;
        private readonly Process pty;
        private readonly FileStream stream;

        /// <summary>
        /// Makes the pair in dir (COM3: and "reader") and answers on a background thread.
        /// </summary>
        public Reader(string dir)
        {
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = new byte[16];
            }
            links = new string[] { Path.Combine(dir, "COM3:"), Path.Combine(dir, "reader") };
            pty = StartPty(dir, "reader");
            stream = new FileStream(Path.Combine(dir, "reader"), FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 0);
            Thread thread = new Thread(Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Starts socat with the links COM3: and other in dir (replacing links left by a killed one) and
        /// waits until both are there.
        /// </summary>
        public static Process StartPty(string dir, string other)
        {
            File.Delete(Path.Combine(dir, "COM3:"));
            File.Delete(Path.Combine(dir, other));
            ProcessStartInfo info = new ProcessStartInfo("socat", "-d -d pty,link=COM3:,raw,echo=0 pty,link=" + other + ",raw,echo=0");
            info.WorkingDirectory = dir;
            Process process = Process.Start(info);
            for (int i = 0; i < 100 && !(File.Exists(Path.Combine(dir, "COM3:")) && File.Exists(Path.Combine(dir, other))); i++)
            {
                Thread.Sleep(50);
            }
            return process;
        }

        public void Dispose()
        {
            if (!pty.HasExited)
            {
                pty.Kill();
                pty.WaitForExit();
            }
            stream.Dispose();
            foreach (string link in links)
            {
                File.Delete(link);
            }
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    bool ok;
                    byte[] request = ReadFrame(out ok);
                    byte[] frame = Frame(Answer(request, ok));
                    stream.Write(frame, 0, frame.Length);
                }
            }
            catch (IOException)
            {
                // The pair was closed.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private int Next()
        {
            int b = stream.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        private int NextUnescaped()
        {
            int b = Next();
            return b == 0x10 ? Next() : b;
        }

        private byte[] ReadFrame(out bool ok)
        {
            while (Next() != 0x02)
            {
            }
            int zeros = Next() + Next();
            int len = NextUnescaped();
            byte[] data = new byte[len - 2];
            int sum = len;
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = (byte)NextUnescaped();
                sum += data[i];
            }
            int checksum = NextUnescaped();
            ok = zeros == 0 && checksum == sum % 256 && Next() == 0x03;
            return data;
        }

        private static byte[] Frame(byte[] payload)
        {
            List<byte> frame = new List<byte> { 0x02, 0x00, 0x00 };
            int len = payload.Length + 2;
            int sum = len;
            AddEscaped(frame, (byte)len);
            foreach (byte b in payload)
            {
                AddEscaped(frame, b);
                sum += b;
            }
            AddEscaped(frame, (byte)(sum % 256));
            frame.Add(0x03);
            return frame.ToArray();
        }

        private static void AddEscaped(List<byte> frame, byte b)
        {
            if (b == 0x02 || b == 0x03 || b == 0x10)
            {
                frame.Add(0x10);
            }
            frame.Add(b);
        }

        private static byte[] Reply(byte command, byte status, params byte[] data)
        {
            return new byte[] { command, status }.Concat(data).ToArray();
        }

        private byte[] Answer(byte[] request, bool ok)
        {
            byte command = request[0];
            if (!ok)
            {
                return Reply(command, 2);
            }
            switch (command)
            {
                case 0x3A: // type A
                case 0x29: // sleep
                    return Reply(command, 0);
                case 0x46: // inventory: the ATQA of a 1K card
                    return Reply(command, 0, 0x04, 0x00);
                case 0x47: // anticollision
                    return Reply(command, 0, uid);
                case 0x48: // select: the SAK of a 1K card
                    return request.Skip(1).SequenceEqual(uid) ? Reply(command, 0, 0x08) : Reply(command, 1);
            }
            if (command != 0x4A && (command < 0x4B || command > 0x52))
            {
                return Reply(command, 3);
            }
            // Authorize carries the key type before the block number; the others start with it.
            int at = command == 0x4A ? 2 : 1;
            if (request.Length <= at || request[at] >= blocks.Length)
            {
                return Reply(command, 1);
            }
            byte blockno = request[at];
            byte[] block = blocks[blockno];
            byte[] arg = request.Skip(at + 1).ToArray();
            int length = command == 0x4A ? 6 : command == 0x4C ? 16 : command == 0x4D || command == 0x4F || command == 0x50 ? 4 : 0;
            if (arg.Length != length)
            {
                return Reply(command, 1);
            }
            int value = BinaryPrimitives.ReadInt32LittleEndian(block);
            switch (command)
            {
                case 0x4B: // read
                    return Reply(command, 0, block);
                case 0x4C: // write
                    arg.CopyTo(block, 0);
                    break;
                case 0x4D: // init wallet
                    SetValue(block, BinaryPrimitives.ReadInt32LittleEndian(arg), blockno);
                    break;
                case 0x4E: // read wallet
                    return Reply(command, 0, block.Take(4).ToArray());
                case 0x50: // increase
                    SetValue(block, value + BinaryPrimitives.ReadInt32LittleEndian(arg), blockno);
                    break;
                case 0x4F: // decrease
                    SetValue(block, value - BinaryPrimitives.ReadInt32LittleEndian(arg), blockno);
                    break;
                case 0x51: // backup step 1, restore: the block's value into the transfer buffer
                    transfer = value;
                    break;
                case 0x52: // backup step 2, transfer: the buffer into the block
                    SetValue(block, transfer, blockno);
                    break;
            }
            return Reply(command, 0);
        }

        /// <summary>
        /// Value block: value, inverted value, value, then the block number, inverted, plain, inverted.
        /// </summary>
        private static void SetValue(byte[] block, int value, byte blockno)
        {
            BinaryPrimitives.WriteInt32LittleEndian(block.AsSpan(0), value);
            BinaryPrimitives.WriteInt32LittleEndian(block.AsSpan(4), ~value);
            BinaryPrimitives.WriteInt32LittleEndian(block.AsSpan(8), value);
            block[12] = block[14] = blockno;
            block[13] = block[15] = (byte)~blockno;
        }
    }
}

// Stands in for the contactless card reader on the handheld's serial port: makes the COM3: link in the
// working directory and answers as the reader until stopped.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace HFReaderDevice
{
    class Program
    {
        static void Main()
        {
            Reader reader = new Reader(Directory.GetCurrentDirectory());
            // Ends socat too when stopped by a signal.
            using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => reader.Dispose()))
            using (PosixSignalRegistration.Create(PosixSignal.SIGINT, c => reader.Dispose()))
            {
                Console.WriteLine("Reader ready on COM3:");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}

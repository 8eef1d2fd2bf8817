using System;
using System.IO;
using System.IO.Compression;
using PDADemo.Config;

namespace PDADemo
{
    public class Webservice
    {
        /// <summary>
        /// A proxy at the dataSrvUrl setting: 1 for the data calls, 2 for the update download,
        /// which may take longer.
        /// </summary>
        public static PDAService.PDAService GetWebservice(int type)
        {
            PDAService.PDAService service = new PDAService.PDAService();
            service.Url = Configuration.Instance.GetString("dataSrvUrl");
            service.Timeout = (type == 2) ? 300000 : 30000;
            return service;
        }
    }

    public class ConvertZip
    {
        /// <summary>
        /// Undoes the gzip that the service applies to a patch.
        /// </summary>
        public static byte[] DeCompress(byte[] data)
        {
            using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (MemoryStream result = new MemoryStream())
            {
                zip.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}

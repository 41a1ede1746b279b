using System;
using System.Net;

namespace BRALATRA.ZALSATIA.CYVOLIO.Shared.ServiceAgent
{
    public class ServiceRequest
    {
        public String Url { get; set; }
        public String MethodType { get; set; }
        public String ETag { get; set; }
        public String DataFormat { get; set; }
        public String Data { get; set; }
        public WebHeaderCollection Header { get; set; }
        public int Timeout { get; set; }
    }
}

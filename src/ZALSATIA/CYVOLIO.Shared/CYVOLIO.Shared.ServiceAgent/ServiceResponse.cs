/*
 * Holds one service call's result: the response body, ETag, AUTHKEY and DOCSFOUND header values,
 * and the numeric HTTP status.
 */
using System;

namespace BRALATRA.ZALSATIA.CYVOLIO.Shared.ServiceAgent
{
    public class ServiceResponse
    {
        public String Output { get; set; }
        /// <summary>
        /// Only a successful response fills this and DocsFound, so both stay null when the service
        /// returns an error status.
        /// </summary>
        public String Etag { get; set; }
        public String AuthKey { get; set; }
        public String DocsFound { get; set; }
        public int ResponseCode { get; set; }


    }
}

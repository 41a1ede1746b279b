using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;

namespace BRALATRA.ZALSATIA.CYVOLIO.Shared.ServiceAgent
{
    public static class ServiceMgr
    {
        /// <summary>
        /// Perform a web service call, return ServiceResponse object with result
        /// </summary>
        /// <param name="request">Web service request object</param>
        /// <returns>ServiceResponse object</returns>
        public static ServiceResponse ServiceCall(ServiceRequest request)
        {
            String url = String.Empty;
            String method = String.Empty;
            String etag = String.Empty;
            String dataFormat = String.Empty;
            String data = String.Empty;
            System.Net.WebHeaderCollection requestHeader = new WebHeaderCollection();
            int timeout = 0;
            if (request != null)
            {
                timeout = request.Timeout;
                url = request.Url;
                method = request.MethodType;
                etag = request.ETag;
                dataFormat = request.DataFormat;
                data = request.Data;
                if (request.Header != null)
                {
                    requestHeader = request.Header;
                }
            }

            //Create a http web request from the URL passed
            System.Net.HttpWebRequest httpWebRequest;
            httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
            httpWebRequest.Timeout = timeout;
            httpWebRequest.KeepAlive = false;
            httpWebRequest.Method = method;
            httpWebRequest.Accept = dataFormat;
            // Headers is replaced before the ETag conditions are added below, so this assignment
            // cannot discard them.
            httpWebRequest.Headers = requestHeader;
            // Only POST and PUT carry a body. ContentType has to be set before GetRequestStream,
            // after which request properties can no longer change.
            if ((method == "POST") || (method == "PUT"))
            {
                httpWebRequest.ContentType = dataFormat;
                //Encode any POST or PUT data passed
                byte[] bytes = Encoding.UTF8.GetBytes(data);
                Stream writeStream = httpWebRequest.GetRequestStream();
                writeStream.Write(bytes, 0, bytes.Length);
                writeStream.Flush();
                writeStream.Close();
            }

            //Handle PUT/DELETE and GET with ETAGs
            if (!String.IsNullOrEmpty(etag))
            {
                // If-Match makes the server apply a PUT or DELETE only while its current ETag
                // still matches. If-None-Match lets a GET come back as 304 Not Modified.
                if ((method == "PUT") || (method == "DELETE"))
                {
                    httpWebRequest.Headers.Add(HttpRequestHeader.IfMatch, etag);
                }
                else if (method == "GET")
                {
                    httpWebRequest.Headers.Add(HttpRequestHeader.IfNoneMatch, etag);
                }
            }
            //Create the Service Response object
            ServiceResponse response = new ServiceResponse();

            //Get the web response from the web service
            try
            {
                using (System.Net.HttpWebResponse resp = (System.Net.HttpWebResponse)httpWebRequest.GetResponse())
                {
                    //Extract the response message
                    System.IO.Stream responseStream = resp.GetResponseStream();
                    TextReader tr = new StreamReader(responseStream);
                    response.Output = tr.ReadToEnd();

                    httpWebRequest.Abort();

                    //Extract the ETag (if any)
                    response.Etag = resp.Headers[HttpResponseHeader.ETag];

                    //Handle header parameters (if any)
                    response.AuthKey = resp.Headers["AUTHKEY"];
                    response.DocsFound = resp.Headers["DOCSFOUND"];

                    //Extract response's HTTP status code
                    response.ResponseCode = Convert.ToInt32(resp.StatusCode);
                }
            }
            catch (WebException ex)
            {
                
                // A failed connection has no HTTP response to report, so it goes to the caller.
                if (ex.Status == WebExceptionStatus.ConnectFailure)
                {
                    throw ex;
                }
                // Any status that GetResponse throws on, such as 404 or 304, becomes a normal
                // ServiceResponse with that code. Failures without a response are rethrown.
                System.Net.HttpWebResponse resp = ex.Response as System.Net.HttpWebResponse;
                if (resp == null)
                {
                    throw;
                }
                // Error bodies are read as Windows-1252, unlike the success path, which uses
                // StreamReader's default UTF-8. Etag and DocsFound stay null on this path.
                Encoding enc = CodePagesEncodingProvider.Instance.GetEncoding(1252);
                StreamReader responseReader = new StreamReader(resp.GetResponseStream(), enc);
                
                //Extract the status code
                response.ResponseCode = Convert.ToInt32(resp.StatusCode);

                //Extract the response message
                response.Output = responseReader.ReadToEnd();

                //Extract any credentials on the header
                response.AuthKey = resp.Headers["AUTHKEY"];

            }
            return response;
        }



    }
}

using System;
using System.Net;
using Xunit;

namespace BRALATRA.ZALSATIA.CYVOLIO.Shared.ServiceAgent.Tests
{
    public class ServiceMgrTests
    {
        private const String Root = "http://127.0.0.1:18734/";

        static ServiceMgrTests()
        {
            DocService.Service.Start(Root);
        }

        private static ServiceResponse Call(String method, String path, String data = "", String etag = null, String authKey = null)
        {
            ServiceRequest request = new ServiceRequest { Url = Root + path, MethodType = method, Data = data, ETag = etag, DataFormat = "application/json", Timeout = 5000 };
            if (authKey != null)
            {
                request.Header = new WebHeaderCollection { { "AUTHKEY", authKey } };
            }
            return ServiceMgr.ServiceCall(request);
        }

        [Fact]
        public void FetchGivesBodyCodeETagAndDocsFound()
        {
            Call("PUT", "fetch", "{\"a\":1}");
            ServiceResponse response = Call("GET", "fetch");
            Assert.Equal(200, response.ResponseCode);
            Assert.Equal("{\"a\":1}", response.Output);
            Assert.Equal("\"1\"", response.Etag);
            Assert.True(int.Parse(response.DocsFound) >= 1);
        }

        [Fact]
        public void ConditionalFetchOfUnchangedResourceGives304()
        {
            Call("PUT", "conditional", "x");
            Assert.Equal(304, Call("GET", "conditional", etag: "\"1\"").ResponseCode);
        }

        [Fact]
        public void SentDataIsStoredAndReplaced()
        {
            Assert.Equal(201, Call("POST", "send", "first").ResponseCode);
            Assert.Equal(200, Call("PUT", "send", "second").ResponseCode);
            Assert.Equal("second", Call("GET", "send").Output);
        }

        [Fact]
        public void GuardedUpdateAndDeleteNeedTheCurrentETag()
        {
            Call("PUT", "guarded", "old");
            ServiceResponse stale = Call("PUT", "guarded", "new", "\"9\"");
            Assert.Equal(412, stale.ResponseCode);
            Assert.Equal("ETag \"9\" is not the current one", stale.Output);
            Assert.Equal(200, Call("PUT", "guarded", "new", "\"1\"").ResponseCode);
            Assert.Equal(412, Call("DELETE", "guarded", etag: "\"1\"").ResponseCode);
            Assert.Equal(200, Call("DELETE", "guarded", etag: "\"2\"").ResponseCode);
        }

        [Fact]
        public void CallersAuthKeyReachesTheService()
        {
            Assert.Equal("key-1", Call("PUT", "auth", "x", authKey: "key-1").AuthKey);
        }

        [Fact]
        public void ErrorAnswerComesBackWithCodeAndBody()
        {
            ServiceResponse response = Call("GET", "missing");
            Assert.Equal(404, response.ResponseCode);
            Assert.Equal("No document at /missing", response.Output);
        }

        [Fact]
        public void UnreachableServiceThrowsWebException()
        {
            ServiceRequest request = new ServiceRequest { Url = "http://127.0.0.1:18735/", MethodType = "GET", Timeout = 5000 };
            Assert.Throws<WebException>(() => ServiceMgr.ServiceCall(request));
        }
    }
}

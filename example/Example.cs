#:project ../src/ZALSATIA/CYVOLIO.Shared/CYVOLIO.Shared.ServiceAgent
// Usage: dotnet run example/Example.cs -- METHOD URL [DATA] [ETAG] [AUTHKEY]
using System;
using System.Net;
using BRALATRA.ZALSATIA.CYVOLIO.Shared.ServiceAgent;

ServiceRequest request = new ServiceRequest
{
    MethodType = args[0],
    Url = args[1],
    Data = args.Length > 2 ? args[2] : String.Empty,
    ETag = args.Length > 3 ? args[3] : String.Empty,
    DataFormat = "application/json",
    Timeout = 10000,
    Header = new WebHeaderCollection()
};
if (args.Length > 4)
{
    request.Header["AUTHKEY"] = args[4];
}
ServiceResponse response = ServiceMgr.ServiceCall(request);
Console.WriteLine("ResponseCode: " + response.ResponseCode);
Console.WriteLine("Etag: " + response.Etag);
Console.WriteLine("AuthKey: " + response.AuthKey);
Console.WriteLine("DocsFound: " + response.DocsFound);
Console.WriteLine(response.Output);

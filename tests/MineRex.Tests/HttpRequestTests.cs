using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace MineRex.Tests
{
    public class HttpRequestTests
    {
        [Fact]
        public void CallbackReceivesTheResponseOfTheGet()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();

            using (var listener = new HttpListener())
            using (var done = new ManualResetEvent(false))
            {
                string url = "http://127.0.0.1:" + port + "/versao/";
                listener.Prefixes.Add(url);
                listener.Start();
                string method = null, body = null;
                RequestState state = null;
                listener.BeginGetContext(ar =>
                {
                    try
                    {
                        var ctx = listener.EndGetContext(ar);
                        method = ctx.Request.HttpMethod;
                        byte[] data = Encoding.UTF8.GetBytes("1.2.3");
                        ctx.Response.OutputStream.Write(data, 0, data.Length);
                        ctx.Response.Close();
                    }
                    catch (Exception) { }
                }, null);

                new HttpWebRequest_BeginGetResponse().StartRequest(ar =>
                {
                    try
                    {
                        state = (RequestState)ar.AsyncState;
                        using (var response = state.request.EndGetResponse(ar))
                        using (var reader = new StreamReader(response.GetResponseStream()))
                            body = reader.ReadToEnd();
                    }
                    catch (Exception ex) { body = ex.Message; }
                    done.Set();
                }, url);

                Assert.True(done.WaitOne(TimeSpan.FromSeconds(20)), "no response");
                Assert.Equal("GET", method);
                Assert.Equal("1.2.3", body);
                Assert.NotNull(state.Thread);
                listener.Stop();
            }
        }

        [Fact]
        public void CallbackIsCalledWithTheCauseWhenTheRequestCannotStart()
        {
            using (var done = new ManualResetEvent(false))
            {
                IAsyncResult result = null;
                new HttpWebRequest_BeginGetResponse().StartRequest(ar => { result = ar; done.Set(); }, "endereço inválido");

                Assert.True(done.WaitOne(TimeSpan.FromSeconds(10)), "the callback was never called");
                Assert.IsType<UriFormatException>(((System.Threading.Tasks.Task)result).Exception.InnerException);
            }
        }
    }
}

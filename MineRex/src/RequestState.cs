/*
 * What HttpWebRequest_BeginGetResponse passes to the caller's callback as AsyncState: the thread
 * that started the request and the request, on which the callback calls EndGetResponse.
 */
using System.Net;
using System.Threading;

namespace MineRex
{
    public class RequestState
    {
        public HttpWebRequest request;

        public Thread Thread { get; set; }
    }
}

/*
 * Starts an HTTP GET for a URL on a new background thread and hands the asynchronous response to
 * the caller's callback, returning nothing itself. StartRequest stores the callback and URL and
 * starts the thread. DoRequest then creates the request and calls BeginGetResponse with a
 * RequestState holding the thread and request, which the callback receives as its AsyncState.
 * When the request can't start, the callback gets a faulted Task whose Exception holds the cause.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;

namespace MineRex
{
    public class HttpWebRequest_BeginGetResponse
    {
        #region Member Variables

        private Thread _thread;
        private AsyncCallback _callback;
        private String _url;

        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public HttpWebRequest_BeginGetResponse()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Starts The Request In A New Thread For Asyncronous Calls To BeginGetResponse.
        /// </summary>
        /// <param name="callback">The AsyncCallback Object To Initiate.</param>
        /// <param name="url">The Resource URL.</param>
        public void StartRequest(AsyncCallback callback, string url)
        {
            try
            {
                _callback = callback;
                _url = url;
                _thread = new Thread(DoRequest);
                // A background thread does not keep the process alive when it exits.
                _thread.IsBackground = true;
                _thread.Start();
            }
            catch
            {
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates RequestState Instance And Calls BeginGetResponse Method.
        /// </summary>
        private void DoRequest()
        {
            HttpWebRequest request = null;
            RequestState state = null;

            try
            {
                request = (HttpWebRequest)(WebRequest.Create(_url));
                request.Method = "GET";
                
                // store variables into the state object and use it to pass 
                //  along information to the EventHandler. 
                state = new RequestState();
                state.Thread = Thread.CurrentThread;
                state.request = request;

                // BeginGetResponse returns at once. The callback runs later and calls
                // EndGetResponse on state.request to get the response.
                request.BeginGetResponse(_callback, state);
            }
            catch (Exception ex)
            {
                // The callback still runs, with a faulted result that carries the cause, so the
                // caller does not wait forever; its EndGetResponse call then fails.
                TaskCompletionSource<WebResponse> failed = new TaskCompletionSource<WebResponse>(state);
                failed.SetException(ex);
                _callback(failed.Task);
                if (state != null && state.Thread != null)
                {
                    state.Thread.Abort();
                }
            }
        }
        
        #endregion

    }
}

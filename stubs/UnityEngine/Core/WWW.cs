// Stand-in for Unity's WWW: fetches a file:// address (read at once) or a loopback http address
// (on a worker task); other hosts are unreachable here and end with an error. A coroutine that
// yields it waits until isDone.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// The constructor chooses the route. A malformed or remote address fails at once, and a file
    /// is read synchronously. A loopback http(s) address downloads on a pool thread, which sets the
    /// volatile m_IsDone last, after the bytes and error.
    /// </summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private readonly string m_Url;
        private volatile bool m_IsDone;
        private byte[] m_Bytes;
        private string m_Error;

        public WWW(string url)
        {
            m_Url = url;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                Fail("Malformed URL: " + url);
            }
            else if (uri.IsFile)
            {
                ReadFile(uri.LocalPath);
            }
            else if ((uri.Scheme == "http" || uri.Scheme == "https") && uri.IsLoopback)
            {
                Task.Run(() => Download(uri));
            }
            else
            {
                Fail("Cannot resolve destination host: " + uri.Host);
            }
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public override bool keepWaiting
        {
            get { return !m_IsDone; }
        }

        // Null until done or when the fetch failed.
        public string error
        {
            get { return m_IsDone ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_IsDone && m_Bytes != null ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        // Form encoding, as Unity's: spaces become '+'.
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        /// <summary>
        /// Does nothing here, so a download still running goes on to its end.
        /// </summary>
        public void Dispose()
        {
        }

        private void ReadFile(string path)
        {
            try
            {
                m_Bytes = File.ReadAllBytes(path);
                m_IsDone = true;
            }
            catch (Exception e)
            {
                Fail("Couldn't open file " + path + ": " + e.Message);
            }
        }

        private void Download(Uri uri)
        {
            try
            {
                using (HttpResponseMessage response = s_Client.GetAsync(uri).GetAwaiter().GetResult())
                {
                    m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    if (!response.IsSuccessStatusCode)
                    {
                        m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
            m_IsDone = true;
        }

        private void Fail(string message)
        {
            m_Error = message;
            m_IsDone = true;
        }
    }
}

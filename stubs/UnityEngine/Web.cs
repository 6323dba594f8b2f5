// Stand-in for the Unity engine: WWW and WWWForm over HttpClient, in the background. HttpClient follows the
// machine's proxy setting (http_proxy).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static int s_Pending;
        int m_Done;
        string m_Error;
        string m_Text = string.Empty;

        /// <summary>A form-urlencoded POST.</summary>
        public WWW(string url, WWWForm form)
        {
            // Pending, which Unity's WWW lacks, counts requests until their task ends, whether it
            // succeeds or fails.
            Interlocked.Increment(ref s_Pending);
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields));
                    m_Text = await response.Content.ReadAsStringAsync();
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                if (m_Error != null) Console.WriteLine("WWW " + url + " failed: " + m_Error);
                Volatile.Write(ref m_Done, 1);
                Interlocked.Decrement(ref s_Pending);
            });
        }

        /// <summary>Requests sent and not yet answered.</summary>
        internal static int Pending { get { return Volatile.Read(ref s_Pending); } }
        internal bool isDone { get { return Volatile.Read(ref m_Done) == 1; } }
        public string error { get { return isDone ? m_Error : null; } }
        public string text { get { return isDone ? m_Text : string.Empty; } }
    }
}

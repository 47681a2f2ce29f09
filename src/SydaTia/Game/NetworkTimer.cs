/*
 * Fetches a time string over HTTP in a coroutine on the singleton and hands it to a callback.
 * GameMgr.s_GameInNet is set only on success.
 */
using SydaTia.Game;
using Ixberex;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace SydaTia.Game
{
    public class NetworkTimer : TMonoSingleton<NetworkTimer>
    {
        string m_ReqUrl = "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";

        /// <summary>
        /// 获取网络时间
        /// </summary>
        public void GetNetTime(Action<string> callback)
        {
            StartCoroutine(RequestTime(callback));
        }


        IEnumerator RequestTime(Action<string> callback)
        {
            UnityWebRequest www = UnityWebRequest.Get(m_ReqUrl);
            // The request gives up after 3 seconds. A timeout, a network error or a non-200 status
            // all invoke the callback with null.
            www.timeout = 3;
            yield return www.Send();

            if (www.isDone && !www.isError && www.responseCode == 200)
            {
                GameMgr.s_GameInNet = true;
                // Drops the first two characters of the response body before logging it and
                // passing it on.
                string theTime = www.downloadHandler.text.Substring(2);
                Log.i(theTime);
                callback.Invoke(theTime);
            }
            else
            {
                callback.Invoke(null);
            }
        }
    }
}

/*
 * Fetches the "more games" list. It waits for Unity's cache to be ready, posts a form naming the
 * request target and the android platform, and parses the JSON array response into MoreGameItem
 * objects. The result, or null on a request error, goes to the static onDownloaded event, and then
 * the helper destroys its own GameObject. While the helper exists, Update reports the request's
 * progress every frame, and 0 when no request is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Firebase.Auth;
using UnityEngine;
using SimpleJSON;

namespace QuizMaker
{

    public class MoreGameHelper : MonoBehaviour
    {
        /// <summary>
        /// These events are static and shared by every helper, so any subscriber receives every
        /// helper's results.
        /// </summary>
        public static Action<float> onDownloadProgress;
        public static Action<List<MoreGameItem>> onDownloaded;

        WWW download;

        public IEnumerator LoadFromFirebaseWithUrl(string url)
        {
            while (!Caching.ready)
            {
                yield return null;
            }

            WWWForm form = new WWWForm();
            form.AddField("target", "loadAllBannerByFlatform");
            form.AddField("flatform", "android");
            download = new WWW(url, form);

            yield return download;

            // On error, subscribers get null instead of an empty list, which is how they tell a
            // failure from an empty response.
            if (download.error != null)
            {
                Debug.Log(download.error);
                CompletedTask(null);
                download.Dispose();
                download = null;
            }
            else
            {
                JSONNode json = JSON.Parse(download.text);
                List<MoreGameItem> result = new List<MoreGameItem>();
                // Array elements are read in order, so the list keeps the server's order.
                for (int i = 0; i < json.Count;i++)
                {
                    MoreGameItem item = new MoreGameItem();
                    Debug.Log(json[i]["game_id"]);
                    item.game_id = json[i]["game_id"].Value;
                    item.game_banner_url = json[i]["game_banner_url"].Value;
                    item.game_store_url = json[i]["game_store_url"].Value;
                    item.game_android_url = json[i]["game_android_url"].Value;
                    item.android = json[i]["android"].AsBool;
                    item.ios = json[i]["ios"].AsBool;
                    result.Add(item);
                }
                CompletedTask(result);
                download.Dispose();
                download = null;


            }
        }

        /// <summary>
        /// Subscribers are called before Destroy, so the helper is still alive while they handle
        /// the list.
        /// </summary>
        void CompletedTask(List<MoreGameItem> moreGames)
        {
            if (onDownloaded != null)
            {
                onDownloaded(moreGames);
            }
            Destroy(gameObject);
        }

        void Update()
        {
            if (download != null)
            {
                if (onDownloadProgress != null)
                {
                    onDownloadProgress(download.progress);
                }
            }
            else
            {
                if (onDownloadProgress != null)
                {
                    onDownloadProgress(0);
                }
            }
        }
    }
}

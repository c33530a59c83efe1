/*
 * Loads general data from the server and passes it on through onGeneralDataLoaded. It first drops
 * topics whose minimum version is above the app's current version code, then downloads each
 * topic's image. If the server request fails, onFailed is called instead.
 */
using System.Collections;
using UnityEngine;

using System.Linq;

namespace QuizMaker {
    public class RemoteDataLoader : DataLoader {
        public override void loadData() {
            base.loadData ();
            Server.ServerAPI.getGeneralData(onLoadData);
        }

        void onLoadData(bool success, Server.GeneralDataResponse res) {
            if (success) {
                // For example, with version code 10, a topic with minimumVersion 12 is removed,
                // while topics at 10 or below are kept.
                Topic[] topics = res.data.topics.Where(t => {
                    return t.minimumVersion <= AppConfig.Instance.currentVersionCode;
                }).ToArray();

                res.data.topics = topics;
                StartCoroutine(loadTopicsImages(res.data));
            } else {
                if (null != onFailed) {
                    onFailed();
                }
            }
        }

        /// <summary>
        /// Images are downloaded one at a time. When a download fails, that topic keeps its topic
        /// entry but gets no Sprite.
        /// </summary>
        IEnumerator loadTopicsImages (GeneralData data) {
            foreach(Topic t in data.topics) {
                using WWW www = new WWW(t.imageUrl);
                yield return www;
                Texture2D texture = string.IsNullOrEmpty(www.error) ? www.texture : null;
                if (null != texture) {
                    t.Sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
            // Called once, after every topic image has been tried.
            generalDataIsReady(data);
        }

        void generalDataIsReady(GeneralData data) {
            if (null != onGeneralDataLoaded) {
                onGeneralDataLoaded(data);
            }
        }
    }
}

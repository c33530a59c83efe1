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

        IEnumerator loadTopicsImages (GeneralData data) {
            foreach(Topic t in data.topics) {
                WWW www = new WWW(t.imageUrl);
                yield return www;
                if (string.IsNullOrEmpty(www.error) && null != www.texture) {
                    t.Sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                }
            }
            generalDataIsReady(data);
        }

        void generalDataIsReady(GeneralData data) {
            if (null != onGeneralDataLoaded) {
                onGeneralDataLoaded(data);
            }
        }
    }
}

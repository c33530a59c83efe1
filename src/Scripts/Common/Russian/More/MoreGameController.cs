/*
 * Shows the "more games" list. Each Show creates a MoreGameHelper, which posts to a fixed endpoint
 * and reports the parsed list through a static event. For each entry, onDownloaded clones a hidden
 * template row under the scroll content. It wires the row's button to open the Android URL and
 * starts loading the banner image. Banners are cached as PNG files in persistentDataPath, named
 * after the URL with "/" replaced by "_". Hide destroys every row except the template.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Firebase.Auth;
using QuizMaker;
using SimpleJSON;
using System;
using UnityEngine.Events;

namespace QuizMaker
{
    /// <summary>
    /// One game entry, filled field by field from the JSON the helper receives.
    /// </summary>
    [System.Serializable]
    public class MoreGameItem
    {
        public string game_id;
        public string game_banner_url;
        public string game_store_url;
        public string game_android_url;
        public bool android;
        public bool ios;
    }

    public class MoreGameController : Panel
    {
        [SerializeField] RectTransform content;
        [SerializeField] RectTransform defaultItem;
        [SerializeField] ScrollRect scrollRect;
        [SerializeField] public PanelWaiting panelWaiting;
        MoreGameHelper helper;

        string urlToDownloadBundle = "http://moregames.example/moregames/moregames.php";
        void Start()
        {
            // The template stays inactive; only its clones are shown.
            defaultItem.gameObject.SetActive(false);
        }

        /// <summary>
        /// The helper's events are static, so subscribing only while enabled keeps a disabled panel
        /// from receiving results.
        /// </summary>
        void OnEnable()
        {
            MoreGameHelper.onDownloadProgress += onDownloadProgress;
            MoreGameHelper.onDownloaded += onDownloaded;
        }
        void OnDisable()
        {
            MoreGameHelper.onDownloadProgress -= onDownloadProgress;
            MoreGameHelper.onDownloaded -= onDownloaded;
        }

        public override void Show()
        {
            base.Show();
            LoadGames();
        }

        public override void Hide()
        {
            base.Hide();
            CleanOldItem();
        }

        /// <summary>
        /// Each call creates a new helper object; the helper destroys itself after it reports,
        /// whether the request succeeded or failed.
        /// </summary>
        void LoadGames()
        {
            panelWaiting.Show();
            var helperGO = new GameObject("MoreGameHelper");
            helper = helperGO.AddComponent<MoreGameHelper>();
            StartCoroutine(helper.LoadFromFirebaseWithUrl(urlToDownloadBundle));
        }

        void onDownloadProgress(float progress)
        {
        }

        /// <summary>
        /// A null list means the request failed. The waiting panel is hidden in both cases.
        /// </summary>
        void onDownloaded(List<MoreGameItem> list)
        {
            panelWaiting.Hide();
            Debug.Log("Asset loading is done!");
            if (list != null)
            {
                Debug.Log("Result : " + list.Count);
                HandleResponse(list);

            }
            else
            {
                Debug.Log("Result is null");
            }
        }
        void HandleResponse(List<MoreGameItem> list)
        {
            if (list.Count > 0)
            {

                int itemIsCount = list.Count;
                int spaceVertical = 10;
                // The bottom padding grows by 10 per item: for example, 4 items give 40.
                int spaceBotom = 10 * itemIsCount;
                int index = 1;

                for (int i = 1; i <= list.Count; i++)
                {

                    MoreGameItem item = list[i - 1];
                    RectTransform itemGO = Instantiate(defaultItem);
                    MoreGameItemUI game = itemGO.gameObject.GetComponent<MoreGameItemUI>();
                    game.name = "" + index;
                    game.isDefault = false;
                    // item is declared inside the loop, so each lambda captures its own entry
                    // rather than the last one.
                    game.button.onClick.AddListener(() => onClick(item));
                    itemGO.transform.SetParent(content);
                    itemGO.transform.localScale = new Vector3(1, 1, 1);
                    itemGO.gameObject.SetActive(true);
                    index++;

                    StartCoroutine(LoadImage(item.game_banner_url, game.image));

                }
                // The content is resized only for more than two items. For example, 4 items give
                // 220*4 + 40 + 10 = 930 in height, and the width is unchanged.
                if (itemIsCount > 2)
                {
                    float heightItem = 220;
                    content.sizeDelta = new Vector2(content.sizeDelta.x, heightItem * itemIsCount + spaceBotom + spaceVertical);
                }

            }
        }

        void SaveBannerToLocal(Sprite banner, string path)
        {
            byte[] bytes = banner.texture.EncodeToPNG();
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, path.Replace("/", "_")), bytes);
        }

        /// <summary>
        /// Every child of content is expected to carry MoreGameItemUI; the template, marked
        /// isDefault, is kept.
        /// </summary>
        public void CleanOldItem()
        {
            foreach (Transform tfr in content.transform)
            {
                if (!tfr.GetComponent<MoreGameItemUI>().isDefault)
                {
                    tfr.GetComponent<MoreGameItemUI>().button.onClick.RemoveAllListeners();
                    Destroy(tfr.gameObject);
                }
            }
        }


        /// <summary>
        /// Only the Android URL is used; entries without one do nothing when clicked.
        /// </summary>
        public void onClick(MoreGameItem item)
        {
            if (item != null && !string.IsNullOrEmpty(item.game_android_url)){

                Application.OpenURL(item.game_android_url);
            }
            
        }

        /// <summary>
        /// The cache check runs before the empty-URL check. A failed download leaves the image
        /// unchanged and writes nothing to the cache.
        /// </summary>
        public IEnumerator LoadImage(string url, Image image)
        {
            Debug.Log("Load avatar.......");
            if (!File.Exists(Path.Combine(Application.persistentDataPath, url.Replace("/", "_"))))
            {
                if (!string.IsNullOrEmpty(url))
                {
                    WWW www = new WWW(url);
                    yield return www;
                    if (string.IsNullOrEmpty(www.error) && null != www.texture)
                    {
                        Sprite banner = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
                        image.sprite = banner;
                        SaveBannerToLocal(banner, url);
                        yield break;
                    }
                }
            }
            else
            {
                LoadBannerFromLocal(image, url);
            }

        }

        void LoadBannerFromLocal(Image image, string path)
        {
            if (File.Exists(Path.Combine(Application.persistentDataPath, path.Replace("/", "_"))))
            {
                byte[] bytes = File.ReadAllBytes(Path.Combine(Application.persistentDataPath, path.Replace("/", "_")));
                Texture2D texture = new Texture2D(1, 1);
                texture.LoadImage(bytes);
                // The sprite is replaced only when the decoded texture has a positive size.
                if (texture != null && texture.width > 0 && texture.height > 0)
                {
                    image.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                }
            }
        }
    }
}

/*
 * Fills one leaderboard row and loads its player's avatar. initialize shows the row, sets "#
 * index", the score and the name, and shows the crown for index 3 or below. It then starts
 * loadOpponentAvatar, whose callback sets the row's image. The avatar comes from the first source
 * that works: a PNG cached under persistentDataPath/FacebookProfile/, then a 150x150 Facebook
 * Graph picture, which is saved to that cache, then the DefaultAvatar sprite from Resources.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.MenuScene {

    public class LeaderboardItem : MonoBehaviour {
        private const string PROFILE_IMG_PATH = "/FacebookProfile/";

        [SerializeField] private Text place;
        [SerializeField] private Text username;
        [SerializeField] private Text score;
        [SerializeField] private Image profilePic;
        [SerializeField] private Image imageCrown;

        /// <summary>
        /// Clears the texts and hides the row. The crown and the avatar sprite are left as they are
        /// until the next initialize.
        /// </summary>
        public void reset() {
            place.text = string.Empty;
            username.text = string.Empty;
            score.text = string.Empty;
            gameObject.SetActive(false);
        }
        public void initialize(Server.LeaderboardRow data, int index) {
            gameObject.SetActive(true);
            place.text = string.Format("# {0}", index);
            score.text = data.score.ToString();
            username.text = data.playerObject.displayname;

            if (index <= 3)
            {
                imageCrown.gameObject.SetActive(true);
            }
            else
            {
                imageCrown.gameObject.SetActive(false);
            }
            StartCoroutine(loadOpponentAvatar(data.playerObject, (profile) => {
                profilePic.sprite = profile.avatar;
            }));
        }

        /// <summary>
        /// Writes the resulting sprite into profile.avatar and also passes the profile to the
        /// callback. Each path calls the callback exactly once.
        /// </summary>
        public IEnumerator loadOpponentAvatar(UserProfile profile, System.Action<UserProfile> callback)
        {
            if (!string.IsNullOrEmpty(profile.fbID))
            {
                string url = string.Format("https://graph.facebook.com/{0}/picture?width=150&height=150", profile.fbID);

                // The cache key is "profile" plus the Facebook ID, for example "profile123".
                // ImportUrl turns it into a file name.
                string pathProfile = "profile" + profile.fbID;
                Texture2D cachedTexture = LoadImage(pathProfile);

                if (cachedTexture == null)
                {
                    WWW www = new WWW(url);
                    yield return www;
                    // A download error or a missing texture skips the yield break, so control
                    // falls through to the default avatar below.
                    if (string.IsNullOrEmpty(www.error) && null != www.texture)
                    {
                        profile.avatar = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));


                        // The 2x2 size is only a starting size; LoadImageIntoTexture resizes the
                        // texture to the downloaded image before it is encoded and saved.
                        Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                        www.LoadImageIntoTexture(tex);
                        SaveImage(tex, pathProfile);
                        callback(profile);

                        yield break;
                    }
                }
                else
                {
                    profile.avatar = Sprite.Create(cachedTexture, new Rect(0, 0, cachedTexture.width, cachedTexture.height), new Vector2(0.5f, 0.5f));
                    callback(profile);
                    yield break;
                }
            }

            // Reached when there is no fbID, or when the download failed.
            Texture2D texture = Resources.Load("Sprites/DefaultAvatar") as Texture2D;
            profile.avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            callback(profile);
        }


        /// <summary>
        /// Creates the cache folder on first use. Only IOException is caught and logged; other
        /// exceptions propagate to the coroutine.
        /// </summary>
        private void SaveImage(Texture2D img, string url)
        {
            try
            {
                url = ImportUrl(url);

                if (!System.IO.Directory.Exists(Application.persistentDataPath + PROFILE_IMG_PATH))
                {
                    System.IO.Directory.CreateDirectory(Application.persistentDataPath + PROFILE_IMG_PATH);
                }

                System.IO.File.WriteAllBytes(Application.persistentDataPath + PROFILE_IMG_PATH + url, img.EncodeToPNG());
            }
            catch (System.IO.IOException ex)
            {
                Debug.LogError("error save profile facebook : " + ex.Message);
            }
        }


        /// <summary>
        /// Returns null when no cached file exists, when LoadImage cannot decode its bytes, or when
        /// reading throws an IOException.
        /// </summary>
        private Texture2D LoadImage(string url)
        {
            Texture2D tex = null;
            try
            {
                url = ImportUrl(url);

                if (System.IO.File.Exists(Application.persistentDataPath + PROFILE_IMG_PATH + url))
                {
                    byte[] data = System.IO.File.ReadAllBytes(Application.persistentDataPath + PROFILE_IMG_PATH + url);

                    tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                    if (!tex.LoadImage(data))
                    {
                        tex = null;
                    }

                }
            }
            catch (System.IO.IOException ex)
            {
                Debug.LogError("error load profile facebook : " + ex.Message);
            }
            return tex;
        }

        /// <summary>
        /// Replaces "/" with "%" so that a key containing slashes stays a single file name inside
        /// the cache folder.
        /// </summary>
        private string ImportUrl(string url)
        {
            return url.Replace("/", "%");
        }

        /// <summary>
        /// Reverses ImportUrl, turning "%" back into "/".
        /// </summary>
        private string ExportUrl(string url)
        {
            return url.Replace("%", "/");
        }
    }
}

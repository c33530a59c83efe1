/*
 * One user row or card. initialize copies a profile's name, money, coins, level and top-win count
 * into whichever text fields are assigned, swaps in the avatar, and keeps the profile for click
 * handlers. The image's first sprite is saved as a placeholder, so a reused panel falls back to it
 * when a new profile has no avatar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker
{
    public class UserPanelController : MonoBehaviour
    {

        [SerializeField]
        Text username;
        [SerializeField]
        Image pic;
        [SerializeField]
        Text level;
        [SerializeField]
        Text money;
        [SerializeField]
        Text score;
        [SerializeField]
        Text coins;

        [SerializeField]
        Text textRank;

        [SerializeField]
        Text textTopWin;

        [SerializeField]
        Image imgBackground;

        public Button button;

        public bool isDefault = false;
        public UserProfile profile;

        Sprite backup;
        /// <summary>
        /// Ensures the backup is taken only once, from the sprite set in the editor, before any
        /// avatar replaces it.
        /// </summary>
        bool firstInit = false;

        // Use this for initialization
        void Start()
        {

        }

        public void initialize(UserProfile profile)
        {
            // The username and picture are set without null checks, so those fields must be
            // assigned. The money, coins, level and top-win fields are optional.
            username.text = profile.displayname;
            if (money != null) {
                money.text = string.Format("{0}$", NumberUtils.FormatNumber(profile.money));
            }
            if (coins != null) coins.text = profile.coins.ToString();
            if (!firstInit)
            {
                backup = pic.sprite;
                firstInit = true;
            } else
            {
                pic.sprite = backup;
            }
            // Without an avatar, the restored placeholder stays, so a reused row does not show the
            // previous user's picture.
            if (profile.avatar != null)
            {
                pic.sprite = profile.avatar;
            }else
            {

            }

            if(level != null) {
                level.text = "Level : " + NumberUtils.FormatNumber(profile.level);
            }
            if (textTopWin != null)
            {
                textTopWin.text = "" + NumberUtils.FormatNumber(profile.statistic.totalMillionaires);
            }
            this.profile = profile;
        }

        public void SetRank(int rank) {
            textRank.text = rank.ToString();
                }

        public void SetAvatar(Sprite avatar)
        {
            // Avatars arrive asynchronously, and this check skips images that were destroyed in
            // the meantime.
            if (!pic.IsDestroyed())
            { 
                pic.sprite = backup;
                pic.sprite = avatar;
            }
        }

        public void SetBgColor(Color color)
        {
            imgBackground.color = color;
        }

        public void SetUserName(string userName)
        {
            username.text = userName;
        }

        public void initializeWithCustom(UserProfile profile)
        {
            username.gameObject.SetActive(true);
            username.text = profile.displayname;
            pic.sprite = backup;
            pic.sprite = profile.avatar;
        }
    }
}

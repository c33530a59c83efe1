/*
 * Drives the sign-in and sign-up forms by passing the typed credentials to
 * ProfileManager.authManager and reacting to the static AuthManager success and failure events.
 * The forms animator's "IsVisiable" flag is the shared state. It decides whether a failure reopens
 * the forms or plays the error trigger for the form in currentForm. It also decides whether the
 * trobber switches along with the canvas group's interactability.
 */
using QuizMaker.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace QuizMaker.Auth
{
    public class AuthUI : MonoBehaviour
    {
        [SerializeField] private CanvasGroup cnvGroup;

        [Space(10)]
        [Header("Inputs")]
        [SerializeField] private InputField signIn_username;
        [SerializeField] private InputField signIn_password;
        [SerializeField] private InputField signUp_username;
        [SerializeField] private InputField signUp_password;
        [SerializeField] private Trobber trobber;
        
        [SerializeField] Animator formsAnimator;
        [SerializeField] Animator signInError;
        [SerializeField] Animator signUpError;

        /// <summary>
        /// Set by the panel-switch clicks and used only to choose which error animator fires after
        /// a failed attempt.
        /// </summary>
        private FormState currentForm;
        
        [SerializeField] private GameObject buttonBack;

        private enum FormState
        {
            SignIn,
            SignUp
        }
        
        private void Awake()
        {
            // With a stored token the forms stay hidden, so a later failure event reveals them
            // instead of playing an error.
            if (!ProfileManager.authManager.HasToken)
            {
                formsAnimator.SetBool("IsVisiable", true);
                buttonBack.SetActive(true);
            }
            else
            {
                buttonBack.SetActive(false);
            }
            
            // These events are static and outlive this object, so OnDestroy must unsubscribe the
            // same handlers.
            AuthManager.onAuthSuccessful += onAuthSuccessful;
            AuthManager.onAuthFailed += onAuthFailed;
            currentForm = FormState.SignIn;
        }

        private void OnDestroy()
        {
            AuthManager.onAuthSuccessful -= onAuthSuccessful;
            AuthManager.onAuthFailed -= onAuthFailed;
        }

        public void OnClickToSignUpPanel()
        {
            formsAnimator.SetBool("ToRight", true);
            SoundManager.FadeInSound();
            currentForm = FormState.SignUp;
        }
        
        public void OnClickToSignInPanel()
        {
            formsAnimator.SetBool("ToRight", false);
            SoundManager.FadeInSound();
            currentForm = FormState.SignIn;
        }

        public void OnClickSignIn()
        {
            // Input is locked only when SignIn returns true; a false return leaves the form as it
            // is and starts no loading state here.
            if (ProfileManager.authManager.SignIn(signIn_username.text, signIn_password.text))
                updateLoadingUI(false);
        }
        
        public void OnClickSignUp()
        {
            if (ProfileManager.authManager.SignUp(signUp_username.text, signUp_password.text))
                updateLoadingUI(false);
        }
        
        public void OnClickFacebookConnect()
        {
            // Input is locked before the connect starts, whatever the call returns.
            updateLoadingUI(false);
            ProfileManager.authManager.FacebookConnect();
        }

        /// <summary>
        /// Passing false locks the canvas group. The trobber switches only while the forms are
        /// hidden, for example after a success, not while a form is on screen.
        /// </summary>
        void updateLoadingUI(bool active)
        {
            cnvGroup.interactable = active;
            
            if (!formsAnimator.GetBool("IsVisiable"))
            {
                if (active) trobber.TurnOff();
                else trobber.TurnOn();
            }
        }

        private void onAuthFailed()
        {
            updateLoadingUI(true);
            
            if (!formsAnimator.GetBool("IsVisiable"))
            {
                formsAnimator.SetBool("IsVisiable", true);
                buttonBack.SetActive(true);
            }
            else
                errorAnimation();
        }

        private void onAuthSuccessful(UserProfile profile)
        {
            // Hiding the forms first makes the next call turn the trobber on as well as lock
            // input.
            formsAnimator.SetBool("IsVisiable", false);
            updateLoadingUI(false);
        }

        void errorAnimation()
        {
            switch (currentForm)
            {
                case FormState.SignIn:
                    signInError.SetTrigger("Error");
                    break;
                
                case FormState.SignUp:
                    signUpError.SetTrigger("Error");
                    break;
            }
        }

        public void BackHome()
        {
            AppStateMachine.StateMachine.ChangeState(AppStateMachine.State.ModeSelection);
        }
    }
}

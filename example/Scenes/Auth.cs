// Battle mode's sign-in scene: ProfileManager (first needed here), the state, and AuthUI with its forms (sign in,
// sign up; both on screen, the forms' slide being animation only), Facebook connect, back and the trobber.
using QuizMaker;
using QuizMaker.Auth;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    static void Auth()
    {
        PersistentProfile();
        Ui.Node(null, "AuthState").AddComponent<AuthState>();
        GameObject canvas = Ui.Node(null, "AuthUI");
        canvas.AddComponent<Canvas>();
        var ui = canvas.AddComponent<AuthUI>();
        Ui.Set(ui, "cnvGroup", canvas.AddComponent<CanvasGroup>());
        Transform root = canvas.transform;
        GameObject forms = Ui.Node(root, "Forms");
        Ui.Set(ui, "formsAnimator", Ui.Animator(forms));

        Transform signIn = Ui.Node(forms.transform, "SignInForm").transform;
        Ui.Text(signIn, "Title", "Sign in");
        Ui.Set(ui, "signIn_username", Ui.Add<InputField>(signIn, "Username"));
        Ui.Set(ui, "signIn_password", Ui.Add<InputField>(signIn, "Password"));
        Ui.Button(signIn, "SignIn", ui.OnClickSignIn);
        Ui.Button(signIn, "ToSignUp", ui.OnClickToSignUpPanel);
        Ui.Set(ui, "signInError", FormError(signIn, "SignInError", "Wrong username or password"));

        Transform signUp = Ui.Node(forms.transform, "SignUpForm").transform;
        Ui.Text(signUp, "Title", "Sign up");
        Ui.Set(ui, "signUp_username", Ui.Add<InputField>(signUp, "NewUsername"));
        Ui.Set(ui, "signUp_password", Ui.Add<InputField>(signUp, "NewPassword"));
        Ui.Button(signUp, "SignUp", ui.OnClickSignUp);
        Ui.Button(signUp, "ToSignIn", ui.OnClickToSignInPanel);
        Ui.Set(ui, "signUpError", FormError(signUp, "SignUpError", "This username can't be used"));

        Ui.Button(root, "FacebookConnect", ui.OnClickFacebookConnect);
        Ui.Set(ui, "buttonBack", Ui.Button(root, "Back", ui.BackHome).gameObject);
        Trobber trobber = Trobber(root, "Signing in...");
        trobber.transform.GetChild(0).gameObject.SetActive(false);
        Ui.Set(ui, "trobber", trobber);
    }

    /// <summary>A form's error: its "Error" clip shows the message for 3 s (a Trobber's TurnOn / TurnOff as the clip's events).</summary>
    static Animator FormError(Transform parent, string name, string message)
    {
        var error = Ui.Add<Trobber>(parent, name);
        Text text = Ui.Text(error.transform, "Error", message);
        text.gameObject.SetActive(false);
        Ui.Set(error, "spinner", text.gameObject);
        return Ui.Animator(error.gameObject, ("Error", null, 0f, "TurnOn"), ("Error", null, 3f, "TurnOff"));
    }
}

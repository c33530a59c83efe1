// The scenes the game loads by name, each a builder of its objects (scene data only).
using UnityEngine.SceneManagement;

public static partial class Scenes
{
    /// <summary>
    /// Binds each scene name to the static builder that creates that scene's objects.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Splash", Splash);
        SceneManager.Register("ModeSelection", ModeSelection);
        SceneManager.Register("_LoadGeneralData", LoadGeneralData);
        SceneManager.Register("InGameSingleMode", InGameSingleMode);
        SceneManager.Register("ConnectionFailed", ConnectionFailed);
        SceneManager.Register("Auth", Auth);
        SceneManager.Register("InitializeProfile", InitializeProfile);
        SceneManager.Register("MenuMultiplayerMode", MenuMultiplayerMode);
        SceneManager.Register("InGameMultiplayerMode", InGameMultiplayerMode);
        // The _en name runs the very same builder as InGameMultiplayerMode, so both names produce
        // identical scenes.
        SceneManager.Register("InGameMultiplayerMode_en", InGameMultiplayerMode);
        SceneManager.Register("Admin", Admin);
    }
}

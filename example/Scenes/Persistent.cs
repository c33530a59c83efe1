// The singletons the scripts expect to find alive: scene objects that keep themselves (DontDestroyOnLoad) and
// destroy a later duplicate, so a scene can hold them each time it loads.
using QuizMaker;
using QuizMaker.AppStateMachine;
using QuizMaker.Auth;
using QuizMaker.Server;
using QuizMaker.Sound;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>StateMachine and SoundManager (music, challenge music, songs; blank clips).</summary>
    static void Persistent()
    {
        new GameObject("StateMachine").AddComponent<StateMachine>();

        var settings = new SoundSettings { name = "SoundSettings" };
        Ui.Set(settings, "clicks", new[] { Clip("click", 0.2f) });
        foreach (var (field, seconds) in new[] { ("fadeIn", 0.3f), ("fadeOut", 0.3f), ("scroll", 0.2f),
            ("startPlaying", 1f), ("foundOpponent", 1f), ("win", 3f), ("lose", 3f), ("chooseAnswer", 1f),
            ("correct", 2f), ("wrong", 2f), ("draw", 2f), ("bubbleAppear", 0.5f), ("collectCoins", 1f),
            ("music2", 60f), ("fifty", 1.5f), ("sayGoodBye", 4f), ("presentation", 8f), ("questioning", 30f),
            ("failDialog", 4f), ("timeup", 2f) })
            Ui.Set(settings, field, Clip(field, seconds));
        var sound = new GameObject("SoundManager");
        SoundManager manager = sound.AddComponent<SoundManager>();
        Ui.Set(manager, "settings", settings);
        manager.musicSource = Source(sound.transform, "Music", Clip("music", 60f));
        manager.musicChallengeSource = Source(sound.transform, "ChallengeMusic", Clip("challenge", 30f));
        manager.musicSourceForSong = Source(sound.transform, "Song", null);
    }

    /// <summary>DataManager with its two loaders, showing the loading scene's trobber; ServerAPI, which the remote loader calls.</summary>
    static void PersistentData(Trobber trobber)
    {
        var go = new GameObject("DataManager");
        go.AddComponent<LocalDataLoader>();
        go.AddComponent<RemoteDataLoader>();
        go.AddComponent<DataManager>().trobber = trobber;
        new GameObject("ServerAPI").AddComponent<ServerAPI>();
    }

    /// <summary>ProfileManager with the AuthManager and GameManager that its Awake takes from its own object.</summary>
    static void PersistentProfile()
    {
        var go = new GameObject("ProfileManager");
        go.AddComponent<AuthManager>();
        go.AddComponent<GameManager>();
        go.AddComponent<ProfileManager>();
    }

    static AudioClip Clip(string name, float seconds)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    static AudioSource Source(Transform parent, string name, AudioClip clip)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        AudioSource source = go.AddComponent<AudioSource>();
        source.clip = clip;
        source.loop = clip != null;
        return source;
    }
}

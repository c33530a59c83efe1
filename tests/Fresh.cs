// Runs each test in a fresh copy of the game and the stand-ins, as Unity's domain reload gives each play
// session clean static state, with its own persistentDataPath and its own copy of the game's data files.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;

public static class Fresh
{
    /// <summary>The test's folders: Persistent (persistentDataPath) and Assets (the copy of src/Assets).</summary>
    public static string Persistent, Assets;

    /// <summary>Runs each start in a fresh game on the same folders: a second start sees what the first saved.</summary>
    public static void Run(params Action[] starts)
    {
        // Each Run gets a new GUID-named root under the temp folder, and all its starts share that
        // root.
        string root = Path.Combine(Path.GetTempPath(), "program-test-" + Guid.NewGuid().ToString("N"));
        Persistent = Path.Combine(root, "persistent");
        Assets = Path.Combine(root, "Assets");
        Directory.CreateDirectory(Persistent);
        string source = FindAssets();
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            // Only data files are copied, at the same relative paths; source files are left out.
            if (file.EndsWith(".cs")) continue;
            string to = Path.Combine(Assets, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(file, to);
        }
        // Both folders reach the game through these environment variables, which are set before
        // any start and cleared in finally.
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Persistent);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", Assets);
        try
        {
            // Starts run in order, and an exception in one skips the rest while cleanup still
            // happens.
            foreach (Action start in starts) RunFresh(start);
        }
        finally
        {
            Server.Stop();
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", null);
            Environment.SetEnvironmentVariable("UNITY_DATA_PATH", null);
            // Clears the settings a test may have set, so none carry over into the next test.
            foreach (string setting in new[] { "FB_USER_ID", "FB_USER_NAME", "UNITY_OFFLINE", "ADS_NO_VIDEO", "WWW_HOST_MAP" })
                Environment.SetEnvironmentVariable(setting, null);
            // An IOException while deleting is ignored, so it cannot replace the test's own
            // outcome.
            try { Directory.Delete(root, true); } catch (IOException) { }
        }
    }

    static void RunFresh(Action body)
    {
        // Each start gets its own collectible load context, so the game's static state begins
        // anew.
        var context = new TestContext();
        try
        {
            // Loads another copy of the test assembly into the context. Through the Load override,
            // Program, Stubs and Example are loaded into the context as well.
            Assembly tests = context.LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
            // The lambda's metadata token names the same method in the new copy, so the body runs
            // against that copy's statics.
            MethodBase method = tests.ManifestModule.ResolveMethod(body.Method.MetadataToken);
            // A non-null Target is replaced by the static "<>9" field of the declaring type in the
            // new copy, so the method is invoked on an instance from that copy.
            object target = body.Target == null ? null
                : method.DeclaringType.GetField("<>9", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
            Type fresh = tests.GetType(typeof(Fresh).FullName);
            // The new copy's Fresh has its own static fields, so the folder paths are copied into
            // it for the body to read.
            fresh.GetField("Persistent").SetValue(null, Persistent);
            fresh.GetField("Assets").SetValue(null, Assets);
            method.Invoke(target, null);
        }
        catch (TargetInvocationException e)
        {
            // Rethrows the body's own exception with its stack trace, in place of the reflection
            // wrapper, so the real failure is reported.
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
        finally
        {
            // Unloading lets the context and its statics be collected after each start.
            context.Unload();
        }
    }

    static string FindAssets()
    {
        // Walks up from the output folder to the first ancestor that contains src/Assets.
        for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            if (Directory.Exists(Path.Combine(dir.FullName, "src", "Assets")))
                return Path.Combine(dir.FullName, "src", "Assets");
        throw new DirectoryNotFoundException("src/Assets");
    }

    class TestContext : AssemblyLoadContext
    {
        public TestContext() : base(isCollectible: true)
        {
        }

        protected override Assembly Load(AssemblyName name)
        {
            string file = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            // Returning null for any other assembly leaves it to the default context, where it is
            // shared across starts.
            return name.Name == "Program" || name.Name == "Stubs" || name.Name == "Example" ? LoadFromAssemblyPath(file) : null;
        }
    }
}

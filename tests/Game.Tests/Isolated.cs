/*
 * Runs a test body in a fresh copy of the game: the game, the Unity stand-in and the host are
 * loaded anew into their own load context, so every run starts with the statics of a newly
 * launched player, and the saves go to a new temporary folder.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class Isolated
    {
        private static readonly string[] Fresh = { "Game", "UnityEngine", "Host", "Game.Tests", "LitJson", "Newtonsoft.Json" };

        private class Context : AssemblyLoadContext
        {
            public Context() : base(true)
            {
            }

            protected override Assembly Load(AssemblyName name)
            {
                if (Array.IndexOf(Fresh, name.Name) < 0) return null;
                return LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"));
            }
        }

        /// <summary>Runs the static method Scenarios.name in a fresh player, with an empty save folder unless one is given.</summary>
        public static void Run(string name, string saveFolder = null)
        {
            string folder = saveFolder ?? Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            Environment.SetEnvironmentVariable("GAME_LOG", "0");
            var context = new Context();
            try
            {
                Assembly tests = context.LoadFromAssemblyName(new AssemblyName("Game.Tests"));
                MethodInfo method = tests.GetType(typeof(Scenarios).FullName).GetMethod(name, BindingFlags.Public | BindingFlags.Static);
                method.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            finally
            {
                context.Unload();
            }
        }
    }
}

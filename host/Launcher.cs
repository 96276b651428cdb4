// Registers the scenes and prefabs the way the Unity project holds them, and starts the first scene.
using System;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;

namespace Host
{
    public static class Launcher
    {
        // Like a new start of the player: a fresh engine, the game's static state back to its initial values.
        public static void Setup(string prefsPath)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            Engine.Reset();
            foreach (Type t in typeof(PlayerData).Assembly.GetTypes())
                if (t.Namespace != "ConfigTables" && t != typeof(Language) && !t.ContainsGenericParameters)
                    Rerun(t.TypeInitializer);
            PlayerPrefs.FilePath = prefsPath;
            UnityEngine.Random.InitState(1);
            Scenes.Register();
            Prefabs.Register();
        }

        // ConstructorInfo.Invoke does not run a type initializer a second time; a call to it from emitted code does.
        static void Rerun(ConstructorInfo cctor)
        {
            if (cctor == null) return;
            DynamicMethod m = new DynamicMethod("Rerun", null, Type.EmptyTypes, cctor.Module, true);
            ILGenerator il = m.GetILGenerator();
            il.Emit(OpCodes.Call, cctor);
            il.Emit(OpCodes.Ret);
            m.Invoke(null, null);
        }

        public static void Start() { Engine.LoadFirstScene("Loading"); }
    }
}

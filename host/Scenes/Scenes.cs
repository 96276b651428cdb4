// The scenes of the build settings, each built from code as the Unity scene holds it.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        public static void Register()
        {
            Engine.RegisterScene("Loading", BuildLoading);
            Engine.RegisterScene("MainScene", BuildMainScene);
            Engine.RegisterScene("Battle", BuildBattle);
            Engine.RegisterScene("AfterBattle", BuildAfterBattle);
        }

        // The overlay canvas: its children's world positions are screen pixels.
        static Transform Canvas(string name)
        {
            return Build.Ui(name, null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height).transform;
        }

        static void BuildLoading()
        {
            Transform canvas = Canvas("Canvas");
            LoadingScene loading = Build.Add<LoadingScene>(Build.Go("LoadingScene", canvas));
            loading.ProgressText = Build.Text(canvas, "ProgressText");
            Build.Button(canvas, "Enter", loading, "OnEnterClick", null, 0f, -200f);
            Build.Button(canvas, "Notice", loading, "OnNoticeClick", null, 500f, 300f);
        }

        static void BuildAfterBattle()
        {
            Build.Add<AfterBattle>(Build.Go("AfterBattle"));
        }
    }
}

// The "Battle" scene: StageManager with its ObjectPool, the camera with the background, and the canvas with the battle's panels.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using static Host.Prefabs;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The layers of the ground blocks' colliders: the ground that the plane, crates, coins and waves find, and cave ceilings.</summary>
        public const int GroundLayer = 8, CeilLayer = 9;
        /// <summary>
        /// Each mask sets only its layer's bit: GroundMask is 1 &lt;&lt; 8 = 256 and CeilMask is 1
        /// &lt;&lt; 9 = 512. The missiles and the seismic wave below take GroundMask, so moving the
        /// ground blocks to another layer means changing GroundLayer, not the masks.
        /// </summary>
        public static readonly LayerMask GroundMask = 1 << GroundLayer, CeilMask = 1 << CeilLayer;

        /// <summary>
        /// Builds the battle in dependency order. StageManager comes first because the camera
        /// controller, battle panel and pause panel are each handed sm. The camera, background and
        /// canvas panels follow. Only at the end is everything wired into sm, in one Build.Set
        /// call.
        /// </summary>
        static void BuildBattle()
        {
            GameObject manager = Build.Go("StageManager");
            StageManager sm = Build.Add<StageManager>(manager);
            // The pool is added to the same GameObject as StageManager.
            BuildPool(Build.Add<ObjectPool>(manager));

            Camera camera = Build.Add<Camera>(Build.Go("Main Camera"));
            // Pulled back to z = -10 so that objects on the z = 0 plane lie ahead of the camera,
            // which looks along +z.
            camera.transform.position = new Vector3(0f, 0f, -10f);
            // The controller gets sm, m_Speed 20 and m_Distance 0 here, before sm's own fields are
            // set at the end of this method.
            CameraController cameraController = Build.Set(Build.Add<CameraController>(camera.gameObject), "m_StageManager", sm, "m_Speed", 20f, "m_Distance", 0f);

            // The background: far hills and the foreground (hidden in caves) roll past at their own rates
            BackGroundManager background = Build.Add<BackGroundManager>(Build.Go("Background", camera.transform));
            // The hills roll at ratio 0.3 and the front at 1.5, and both share the ±200 borders
            // from Roll. Only the front roll goes into the manager's m_FrontList.
            Roll(background.transform, "Hills", camera.transform, 0.3f);
            Build.Set(background, "m_FrontList", new List<BackGroundRoll> { Roll(background.transform, "Front", camera.transform, 1.5f) });

            Transform canvas = Canvas("Canvas");
            // The loading panel covers the whole screen (Screen.width × Screen.height at the
            // centre) and gets a CanvasGroup on the same object.
            LoadingPanel loading = Build.Add<LoadingPanel>(Build.Ui("LoadingPanel", canvas, 0f, 0f, Screen.width, Screen.height));
            Build.Add<CanvasGroup>(loading.gameObject);
            // The plane starts at (-600, -250), and the three clouds sit on the same row at x =
            // -300, 0 and 300. m_Length 1200 and m_StartX 40 are passed through as they stand.
            Build.Set(loading, "m_Background", Build.Image(loading.transform, "LoadingBackground"), "m_Plane", Build.Image(loading.transform, "LoadingPlane", -600f, -250f).transform,
                "m_Clouds", new[] { -300f, 0f, 300f }.Select(x => Build.Image(loading.transform, "Cloud", x, -250f)).ToArray(), "m_Length", 1200f, "m_StartX", 40f);

            // Arguments are evaluated left to right, so the battle, end and pause panels are
            // created in the order they appear here. The battle and pause panels also receive sm
            // directly.
            Build.Set(sm, "m_StageIds", new[] { 1 }, "m_PlaneId", 1, "m_Camera", cameraController, "m_Background", Build.Clip("BattleMusic"), "m_Failed", Build.Clip("Failed"),
                "m_LoadingPanel", loading, "m_BattlePanel", BuildBattlePanel(canvas, sm), "m_BattleEndPanel", BuildBattleEndPanel(canvas),
                "m_PausePanel", BuildPausePanel(canvas, sm), "m_ChryPanel", Build.Add<ChryPanel>(Build.Ui("ChryPanel", canvas)),
                "m_BackGroundManager", background, "m_BtnClip", Build.Clip("Click"));
        }

        /// <summary>
        /// Creates a named child of parent with a SpriteRenderer and a BackGroundRoll on the same
        /// object. Every roll gets the same borders of -200 and 200; only the name and ratio
        /// differ. The roll is returned so a caller can put it in a list.
        /// </summary>
        static BackGroundRoll Roll(Transform parent, string name, Transform camera, float ratio)
        {
            GameObject go = Build.Go(name, parent);
            return Build.Set(Build.Add<BackGroundRoll>(go), "m_LeftBroder", -200f, "m_RightBroder", 200f, "m_Ratio", ratio,
                "m_SpriteRenderer", Build.Add<SpriteRenderer>(go), "m_CameraTransform", camera);
        }

        // The pooled projectiles, hit effects, buff icons and the ogre's seismic wave.
        static void BuildPool(ObjectPool pool)
        {
            // Arrow and Spear share the Arrow component and differ only by name, while the two
            // stones use their own missile types. The hit effects and the six buff icons come from
            // the Effect and Icon factories below.
            Build.Set(pool, "m_ArrowPrefab", Missile<Arrow>("Arrow"), "m_SpearPrefab", Missile<Arrow>("Spear"),
                "m_AxeHitPrefab", Effect("AxeHit"), "m_ArrowHitPrefab", Effect("ArrowHit"), "m_CollisionPrefab", Effect("Collision"),
                "m_InvinciblePrefab", Icon("Invincible"), "m_IncreaseForcePrefab", Icon("IncreaseForce"), "m_IncreaseAgilityPrefab", Icon("IncreaseAgility"),
                "m_RecurePrefab", Icon("Recure"), "m_MoraleUpPrefab", Icon("MoraleUp"), "m_SummonIconPrefab", Icon("SummonIcon"),
                "m_OrgeWarriorStonePrefab", Missile<Stone>("OrgeWarriorStone"), "m_TrollWizardStonePrefab", Missile<TrollWizardBullet>("TrollWizardStone"),
                "m_SeismicWavePrefab", Engine.BuildAsset(() =>
                {
                    // The seismic wave finds ground through GroundMask, as the missiles do, with
                    // m_Speed 60 and m_Height 2.
                    GameObject go = Build.Go("SeismicWave");
                    Build.Add<SpriteRenderer>(go);
                    return Build.Set(Build.Add<SeismicWave>(go), "m_LayerMask", GroundMask, "m_Speed", 60f, "m_Height", 2f).gameObject;
                }));
        }

        /// <summary>
        /// Builds one missile of component type T with a sprite, a trail and GroundMask. T decides
        /// the sound fields: an Arrow (used by both Arrow and Spear) gets the shield and actor hit
        /// clips. Any other type gets one clip named after the object plus "Hit", e.g.
        /// "OrgeWarriorStone" loads "OrgeWarriorStoneHit".
        /// </summary>
        static GameObject Missile<T>(string name) where T : MonoBehaviour
        {
            return Engine.BuildAsset(() =>
            {
                GameObject go = Build.Go(name);
                Build.Add<SpriteRenderer>(go);
                // Build.Set hands back the component it was given, so missile keeps type T for the
                // check below.
                T missile = Build.Set(Build.Add<T>(go), "m_LayerMask", GroundMask, "m_Trail", Build.Add<TrailRenderer>(go));
                if (missile is Arrow) Build.Set(missile, "m_GotShield", Build.Clip("GotShield"), "m_GotActor", Build.Clip("GotActor"));
                else Build.Set(missile, "m_AtkHitClip", Build.Clip(name + "Hit"));
                return go;
            });
        }

        static GameObject Effect(string name)
        {
            return Engine.BuildAsset(() =>
            {
                GameObject go = Build.Go(name);
                // The Effect component sits on the root, with one particle child named
                // "Particles", handed over as a one-element m_Particles array.
                return Build.Set(Build.Add<Effect>(go), "m_Particles", new[] { Particles(go.transform, "Particles") }).gameObject;
            });
        }

        static GameObject Icon(string name)
        {
            return Engine.BuildAsset(() =>
            {
                GameObject go = Build.Go(name);
                // The icon's sprite is loaded under the same name as the object, e.g. "Recure".
                Build.Add<SpriteRenderer>(go).sprite = Build.Sprite(name);
                return Build.Add<BuffIcon>(go).gameObject;
            });
        }

        static BattleEndPanel BuildBattleEndPanel(Transform canvas)
        {
            // A full-screen end panel with four texts that start empty and are stacked 100 units
            // apart, from y = 200 down to -100.
            BattleEndPanel end = Build.Add<BattleEndPanel>(Build.Ui("BattleEndPanel", canvas, 0f, 0f, Screen.width, Screen.height));
            // The Continue button at y = -250 is built with no target, so no click handler is
            // attached here.
            return Build.Set(end, "m_ResultText", Build.Text(end.transform, "Result", "", 0f, 200f), "m_GoldText", Build.Text(end.transform, "EndGold", "", 0f, 100f),
                "m_KillText", Build.Text(end.transform, "Kills", "", 0f, 0f), "m_SoldierText", Build.Text(end.transform, "Survivors", "", 0f, -100f),
                "m_ContinueBtn", Build.Button(end.transform, "Continue", null, null, null, 0f, -250f));
        }

        // The pause panel: the stage's name and enemies (a head per kind, tapping one shows its info), resume and exit.
        static PausePanel BuildPausePanel(Transform canvas, StageManager sm)
        {
            PausePanel pause = Build.Add<PausePanel>(Build.Ui("PausePanel", canvas, 0f, 0f, Screen.width, Screen.height));
            GameObject info = Build.Ui("StageInfo", pause.transform);
            // StageInfo holds the stage texts and a 1650 × 200 scroll area for the enemy heads.
            ScrollRect scroll = Build.Add<ScrollRect>(Build.Ui("EnemyScroll", info.transform, 0f, 0f, 1650f, 200f));
            // One list of kind ids drives both the head's m_Sprites (sprite "Head" + id) and the
            // info panel's m_SkeletonDatas. Index k in each list therefore refers to the same
            // kind, and both lists have eight entries. A new kind needs only one entry here.
            int[] kinds = { 101, 102, 103, 111, 112, 121, 122, 123 };
            GameObject head = Engine.BuildAsset(() =>
            {
                // The head is a parentless button. Its own Image serves as m_EnemyImg, the button
                // itself as m_ShowInfoBtn, and the count label sits 60 units below.
                Button button = Build.Button(null, "EnemyHead", null, null);
                return Build.Set(Build.Add<EnemyHead>(button.gameObject), "m_EnemyImg", button.GetComponent<Image>(), "m_ShowInfoBtn", button,
                    "m_AttributeCountLable", Build.Text(button.transform, "EffectCount", "", 0f, -60f),
                    "m_Sprites", kinds.Select(id => Build.Sprite("Head" + id)).ToList()).gameObject;
            });
            EnemyInfoPanel enemy = Build.Add<EnemyInfoPanel>(Build.Ui("EnemyInfo", pause.transform));
            // Three effect rows at x = 200 and y = 100, 40 and -20. Each row gets a name text and
            // a level text 100 units to the right, in the same order as m_AttributesObjs.
            GameObject[] effects = Enumerable.Range(0, 3).Select(i => Build.Ui("Effect" + i, enemy.transform, 200f, 100f - 60f * i)).ToArray();
            Build.Set(enemy, "m_EnemyName", Build.Text(enemy.transform, "EnemyName", "", 0f, 250f), "m_AttributesCountLabel", Build.Text(enemy.transform, "EnemyEffects", "", 0f, 180f),
                "m_GroupTransform", enemy.transform, "m_AttributesObjs", effects.ToList(),
                "m_AttributesLabels", effects.Select(e => Build.Text(e.transform, "EffectName")).ToList(),
                "m_AttributesLvs", effects.Select(e => Build.Text(e.transform, "EffectLevel", "", 100f)).ToList(),
                "m_SkeletonDatas", kinds.Select(id => Build.Add<SkeletonGraphic>(Build.Ui("Preview" + id, enemy.transform, -200f))).ToList(),
                "m_CloseBtn", Build.Button(enemy.transform, "InfoClose", null, null, null, 500f, 250f));
            // The explicit RectTransform cast throws InvalidCastException if the Enemies object's
            // transform is not a RectTransform.
            Build.Set(pause, "m_StageManager", sm, "m_StageLabel", Build.Text(info.transform, "StageName", "", 0f, 250f),
                "m_StageTitle", Build.Text(info.transform, "StageDesc", "", 0f, 180f),
                "m_ResumeBtn", Build.Button(pause.transform, "Resume", null, null, null, 150f, -280f), "m_ExitBtn", Build.Button(pause.transform, "Exit", null, null, null, -150f, -280f),
                "m_EnemiesParent", (RectTransform)Build.Ui("Enemies", scroll.transform).transform, "m_ScrollRect", scroll,
                "m_EnemyHeadPrefab", head, "m_StageInfoPanel", info, "m_EnemyInfoPanel", enemy);
            // Hidden only after every field is wired, so the pause panel starts closed.
            pause.gameObject.SetActive(false);
            return pause;
        }
    }
}

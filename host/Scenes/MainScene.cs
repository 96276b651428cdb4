// The "MainScene" scene: the menus. MainScene sits on the overlay canvas; its panels are the canvas's children.
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the menu scene: a camera and AdManager first, then the overlay canvas with
        /// MainScene on it, then each panel in turn, with each panel's root stored in its MainScene
        /// field. Tip, Unlock and the reborn popup end up switched off.
        /// </summary>
        static void BuildMainScene()
        {
            Camera camera = Build.Add<Camera>(Build.Go("Main Camera"));
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Build.Add<AdManager>(Build.Go("AdManager"));

            Transform root = Canvas("MainScene");
            MainScene scene = Build.Add<MainScene>(root.gameObject);
            // m_Camera is assigned directly, while the other fields here go to Build.Set by name.
            scene.m_Camera = camera;
            // Eight button sounds, loaded in this order into one list.
            Build.Set(scene, "m_ButtonSounds", new List<AudioClip>(Build.Clips("StageStart", "Buy", "Click", "Tab", "Back", "Upgrade", "Coin", "UnitDrop")));

            Panel_Title title = Build.Add<Panel_Title>(Build.Ui("Title", root));
            Build.Text(title.transform, "Logo", "Planet Overlord", 0f, 200f);
            title.m_ArrowLeft = Build.Image(title.transform, "ArrowLeft", -150f, -150f).gameObject;
            title.m_ArrowRight = Build.Image(title.transform, "ArrowRight", 150f, -150f).gameObject;
            Build.Button(title.transform, "Play", scene, "OnPlayClick", null, 0f, -150f);
            Build.Button(title.transform, "Notice", scene, "OnNoticeClick", null, 560f, 300f);
            scene.m_Title = title.gameObject;

            scene.m_Main = BuildMain(root, scene);

            Panel_StageList stages = Build.Add<Panel_StageList>(Build.Ui("StageList", root));
            // m_StageCount is 15. m_ItemObj is a parentless button whose own Image becomes the
            // StageItem's m_Bg and whose child text shows the stage number.
            Build.Set(stages, "m_StageCount", 15);
            Build.Set(stages, "m_ItemGroupTransf", Build.Ui("Stages", stages.transform).transform);
            Build.Set(stages, "m_ItemObj", Engine.BuildAsset(() =>
            {
                Button button = Build.Button(null, "Stage", null, null);
                StageItem item = Build.Add<StageItem>(button.gameObject);
                Build.Set(item, "m_Bg", button.GetComponent<Image>());
                Build.Set(item, "m_YellowSprite", Build.Sprite("StageYellow"));
                Build.Set(item, "m_RedSprite", Build.Sprite("StageRed"));
                Build.Set(item, "m_StageLv", Build.Text(button.transform, "StageNumber"));
                return button.gameObject;
            }));
            // Tips, Next and Previous get no target here, while StageBack is wired to the same
            // OnPlayClick handler as Play.
            Build.Set(stages, "m_TipsBtn", Build.Button(stages.transform, "StageTips", null, null, null, 560f, 300f));
            Build.Set(stages, "m_NextBtn", Build.Button(stages.transform, "StageNext", null, null, null, 560f, 0f));
            Build.Set(stages, "m_PreviousBtn", Build.Button(stages.transform, "StagePrev", null, null, null, -560f, 0f));
            Build.Button(stages.transform, "StageBack", scene, "OnPlayClick", null, -560f, 300f);
            scene.m_StageList = stages.gameObject;

            // Tip and Unlock are built visible, filled, then switched off. Each close button calls
            // back into the scene.
            scene.m_Tip = Build.Ui("Tip", root);
            Transform tipBox = Build.Ui("TipBox", scene.m_Tip.transform).transform;
            Build.Text(tipBox, "TipText");
            Build.Button(tipBox, "TipClose", scene, "CloseTip", null, 0f, -100f);
            scene.m_Tip.SetActive(false);

            scene.m_Unlock = Build.Ui("Unlock", root);
            Transform unlockBox = Build.Ui("UnlockBox", scene.m_Unlock.transform).transform;
            UiUnit(unlockBox, "UnlockUnit");
            Build.Text(unlockBox, "UnlockText");
            Build.Button(unlockBox, "UnlockClose", scene, "OnCloseUnlock", null, 0f, -200f);
            scene.m_Unlock.SetActive(false);

            Panel_Reborn reborn = Build.Add<Panel_Reborn>(Popup(root, "RebornPanel"));
            Build.Text(reborn.transform, "RebornTitle", "Reborn", 0f, 250f);
            // CorpsArea is a 900 × 300 area between the title and the two buttons.
            reborn.CorpsArea = Build.Ui("Corpses", reborn.transform, 0f, 0f, 900f, 300f).transform;
            Build.Button(reborn.transform, "Reborn", scene, "OnReborn", null, 150f, -250f);
            Build.Button(reborn.transform, "RebornCancel", scene, "OnRebornCancel", null, -150f, -250f);
            scene.m_Reborn = reborn.gameObject;

            scene.m_Chry = Build.Add<ChryPanel>(Build.Ui("Chry", root)).gameObject;

            Panel_Shop shop = Build.Add<Panel_Shop>(Build.Ui("Shop", root));
            // The tabs pass 1 and 2 to OpenPage, diamonds first.
            Build.Set(shop, "m_ButtonMineral", Tab(shop.transform, "ShopDiamonds", shop, "OpenPage", 1, -200f, 300f));
            Build.Set(shop, "m_ButtonGold", Tab(shop.transform, "ShopGold", shop, "OpenPage", 2, 200f, 300f));
            Build.Set(shop, "m_PageMineral", ShopPage(shop.transform, "DiamondPage", "BuyDiamonds"));
            Build.Set(shop, "m_PageGold", ShopPage(shop.transform, "GoldPage", "BuyGold"));
            // The close button targets the shop's GameObject itself and calls SetActive(false) on
            // it.
            Build.Button(shop.transform, "ShopClose", shop.gameObject, "SetActive", false, 560f, 300f);
            scene.m_Shop = shop.gameObject;
        }

        // A UI unit: UIAnimateUnit on the root, its SkeletonGraphic on child 0.
        static UIAnimateUnit UiUnit(Transform parent, string name)
        {
            GameObject go = Build.Ui(name, parent);
            // The Skeleton child is created here before anything else is added under go, which
            // puts it at child 0.
            Build.Add<SkeletonGraphic>(Build.Ui("Skeleton", go.transform));
            return Build.Add<UIAnimateUnit>(go);
        }

        // A full-screen popup, hidden until the game shows it.
        static GameObject Popup(Transform root, string name)
        {
            // FixScreenSize goes on the same object, which is switched off before it is returned.
            GameObject go = Build.Ui(name, root);
            Build.Add<FixScreenSize>(go);
            go.SetActive(false);
            return go;
        }

        // A tab button whose child 0 marks its state.
        static Transform Tab(Transform parent, string name, Object target, string method, object arg, float x, float y)
        {
            // Build.Button wires the click to method on target with arg; the mark image is then
            // added as the tab's child.
            Transform tab = Build.Button(parent, name, target, method, arg, x, y).transform;
            Build.Image(tab, name + "Mark");
            return tab;
        }

        // Six shop packs: a Button with its icon, reward Text and cost Text (wired by Panel_Shop).
        static Transform ShopPage(Transform parent, string name, string item)
        {
            Transform page = Build.Ui(name, parent).transform;
            // Six packs along x = -500 + 200 × i, i.e. -500, -300, -100, 100, 300 and 500. Names
            // run item0 to item5, e.g. BuyGold3 with BuyGold3Amount and BuyGold3Price.
            for (int i = 0; i < 6; i++)
            {
                // Built with no target, so no click handler is attached here.
                Transform pack = Build.Button(page, item + i, null, null, null, -500f + 200f * i, 0f).transform;
                Build.Image(pack, "Icon");
                Build.Text(pack, item + i + "Amount");
                Build.Text(pack, item + i + "Price", "", 0f, -60f);
            }
            return page;
        }
    }
}

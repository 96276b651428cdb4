// The "MainScene" scene's Panel_Main: the top bar, Home with the reward buttons, Training, Barracks and Hangar.
using System;
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds Panel_Main: the top bar, the coin setup, Home with its rewards, and finally the
        /// three sub-panels stored on main. ShowComponent takes an index: Back sends 0, Training 1,
        /// Barracks 2 and Hangar 3.
        /// </summary>
        static GameObject BuildMain(Transform root, MainScene scene)
        {
            Panel_Main main = Build.Add<Panel_Main>(Build.Ui("Main", root));
            Transform t = main.transform;
            main.m_Txt_Gold = Build.Text(t, "Gold", "", -300f, 320f);
            // Both currency labels get a TweenNumber on the same object as their Text.
            Build.Add<TweenNumber>(main.m_Txt_Gold.gameObject);
            main.m_Txt_Diamond = Build.Text(t, "Diamonds", "", 100f, 320f);
            Build.Add<TweenNumber>(main.m_Txt_Diamond.gameObject);
            Build.Button(t, "AddGold", main, "OnAddGoldClick", null, -200f, 320f);
            Build.Button(t, "AddDiamond", main, "OnAddDiamondClick", null, 200f, 320f);
            // BtnBack stores the button's GameObject rather than the Button.
            main.BtnBack = Build.Button(t, "Back", main, "ShowComponent", 0, -580f, 320f).gameObject;
            Build.Button(t, "DebugClear", main, "OnDebugClear", null, 580f, 320f);
            // The soldier prefab comes from UiUnit, so its SkeletonGraphic is child 0 and
            // UIAnimateUnit is on the root.
            main.m_UIAnimationUnitObj = Engine.BuildAsset(() => UiUnit(null, "Soldier").gameObject);
            // Nine entries, with a null at index 3; removing it would shift every later skeleton
            // down by one index. The middle animation varies (attack, Aim, charge, attack1, throw)
            // and the death is either "dead" or "died".
            main.m_Animations = new List<SkeletonDataAsset>
            {
                UiSkeleton(10101, "attack", "dead"), UiSkeleton(10102, "Aim", "dead"), UiSkeleton(10103, "charge", "dead"), null,
                UiSkeleton(10111, "attack", "died"), UiSkeleton(10112, "attack", "dead"), UiSkeleton(10121, "attack1", "dead"),
                UiSkeleton(10122, "throw", "dead"), UiSkeleton(10123, "attack", "died"),
            };
            // m_GoldParentTransf is a 600 × 300 Coins area, m_GoldObj a parentless Coin image, and
            // m_GoldEndPosition the gold label's own transform.
            Build.Set(main, "m_GoldParentTransf", Build.Ui("Coins", t, 0f, 0f, 600f, 300f).transform);
            Build.Set(main, "m_GoldEndPosition", main.m_Txt_Gold.transform);
            Build.Set(main, "m_GoldObj", Engine.BuildAsset(() => Build.Image(null, "Coin").gameObject));

            Panel_Home home = Build.Add<Panel_Home>(Build.Ui("Home", t));
            // The squad strip is 1200 × 200, 100 units below centre. The plane image and troops
            // text sit above it, and the navigation buttons run along y = -280.
            Build.Set(home, "m_ActorGroup", Build.Ui("Squad", home.transform, 0f, -100f, 1200f, 200f).transform);
            home.m_PlayerPlane = Build.Image(home.transform, "PlayerPlane", 0f, 150f).gameObject;
            home.m_TextTroops = Build.Text(home.transform, "Troops", "", 0f, 250f);
            Build.Button(home.transform, "Battle", scene, "OnStartLevel", null, 500f, -280f);
            // Tip_Training and Tip_Callup are images nested inside the Training and Barracks
            // buttons, so they move and hide with those buttons.
            Build.Set(home, "Tip_Training", Build.Image(Build.Button(home.transform, "Training", main, "ShowComponent", 1, -500f, -280f).transform, "TrainingTip").transform);
            Build.Set(home, "Tip_Callup", Build.Image(Build.Button(home.transform, "Barracks", main, "ShowComponent", 2, -300f, -280f).transform, "BarracksTip").transform);
            Build.Button(home.transform, "Hangar", main, "ShowComponent", 3, -100f, -280f);
            // The reward popups go under root, while their buttons go under Home.
            BuildRewards(root, home.transform);
            main.m_Home = home.gameObject;

            // Each sub-panel builder returns its root GameObject, which main stores.
            main.m_Training = BuildTraining(t);
            main.m_Barracks = BuildBarracks(t);
            main.m_Hanger = BuildHangar(t);
            return main.gameObject;
        }

        // The UI skeleton of one soldier type: idle, its training animation and its death.
        static SkeletonDataAsset UiSkeleton(int actorId, string training, string dead)
        {
            // Every soldier skeleton has the same three animations, each paired with 1: idle, the
            // given training one and the given death. The actor id is passed as a string, e.g.
            // 10101 becomes "10101".
            return Build.Skeleton(actorId.ToString(), ("idle", 1f), (training, 1f), (dead, 1f));
        }

        // The timed gold and soldier gifts on Home (their buttons wired in code) and their claim panels.
        static void BuildRewards(Transform root, Transform home)
        {
            // Each reward has a hidden popup under root and a button on Home. The button's
            // component gets the popup, its own timer and amount labels, and the Button it sits
            // on.
            GoldRewardPanel goldPanel = Build.Add<GoldRewardPanel>(Popup(root, "GoldRewardPanel"));
            Build.Set(goldPanel, "m_GoldNumLbl", Build.Text(goldPanel.transform, "GoldRewardAmount"),
                "m_Button", Build.Button(goldPanel.transform, "GoldClaim", null, null, null, 0f, -150f));
            Button goldButton = Build.Button(home, "GoldReward", null, null, null, 560f, 150f);
            // GoldRewardBtn is added to the button's own GameObject; the button is built with no
            // click target here.
            Build.Set(Build.Add<GoldRewardBtn>(goldButton.gameObject), "m_GoldRewardPanel", goldPanel,
                "m_TimeOutLbl", Build.Text(goldButton.transform, "GoldTime", "", 0f, -50f),
                "m_GoldNumLbl", Build.Text(goldButton.transform, "GoldAmount"), "m_Button", goldButton);

            CharacterRewardPanel unitPanel = Build.Add<CharacterRewardPanel>(Popup(root, "CharacterRewardPanel"));
            // The character popup shows a UiUnit actor, with its amount 100 units below centre and
            // the claim button at -150.
            Build.Set(unitPanel, "m_ActorUnit", UiUnit(unitPanel.transform, "RewardUnit"),
                "m_CharacterNumLbl", Build.Text(unitPanel.transform, "CharacterRewardAmount", "", 0f, -100f),
                "m_Button", Build.Button(unitPanel.transform, "CharacterClaim", null, null, null, 0f, -150f));
            Button unitButton = Build.Button(home, "CharacterReward", null, null, null, 560f, 0f);
            // Eight sprites loaded by name in a fixed order and turned into a List through
            // Array.ConvertAll.
            Build.Set(Build.Add<CharacterRewardBtn>(unitButton.gameObject), "m_CharacterRewardPanel", unitPanel,
                "m_TimeOutLbl", Build.Text(unitButton.transform, "CharacterTime", "", 0f, -50f),
                "m_CharacterNumLbl", Build.Text(unitButton.transform, "CharacterAmount"),
                "m_ActorImg", Build.Image(unitButton.transform, "CharacterIcon"), "m_Button", unitButton,
                "m_Sprites", new List<Sprite>(Array.ConvertAll(new[] { "Warrior", "Archer", "Knight", "TrollWarrior",
                "TrollJavalin", "TrollWizard", "OrgeWarrior", "OrgeWizard" }, Build.Sprite)));
        }

        /// <summary>
        /// Training has two pages: TrainingMain with hero cards, effect rows and race tabs, and
        /// TrainingSub for a single hero. HeroBack returns from the sub page to the main page
        /// through OpenMainPanel.
        /// </summary>
        static GameObject BuildTraining(Transform parent)
        {
            PanelTraining training = Build.Add<PanelTraining>(Build.Ui("TrainingPanel", parent));
            TrainingMain page = Build.Add<TrainingMain>(Build.Ui("TrainingMain", training.transform));
            page.actorTypes = Build.Ui("Heroes", page.transform, 0f, 100f).gameObject;
            page.attrs = Build.Ui("Attrs", page.transform, 0f, -150f).gameObject;
            page.btnTypes = Build.Ui("Races", page.transform, 0f, 300f).gameObject;
            string[] races = { "Goblins", "Ogres", "Trolls" };
            // For i = 0 to 2, the hero cards sit at x = -300, 0 and 300, the effect rows at y = 0,
            // -80 and -160, and the race tabs at x = -200, 0 and 200.
            for (int i = 0; i < 3; i++)
            {
                Transform hero = Build.Ui("HeroCard" + i, page.actorTypes.transform, -300f + 300f * i, 0f).transform;
                Build.Text(Build.Ui("NamePlate", hero).transform, "HeroName" + i);
                UiUnit(hero, "HeroUnit" + i);
                Build.Button(hero, "Hero" + i, null, null);
                Build.Text(hero, "HeroTip" + i);
                TrainingAttr(page.attrs.transform, "Train" + i, page, i, true);
                // ChangeRace gets i + 1, so the tabs send 1, 2 and 3 rather than 0 to 2.
                Tab(page.btnTypes.transform, races[i], page, "ChangeRace", i + 1, -200f + 200f * i, 0f);
            }
            training.mainPage = page.gameObject;

            TrainingSub sub = Build.Add<TrainingSub>(Build.Ui("TrainingSub", training.transform));
            sub.unit = UiUnit(sub.transform, "SubHeroUnit");
            sub.txt_Name = Build.Text(sub.transform, "SubHeroName", "", 0f, 250f);
            sub.attrs = Build.Ui("SubAttrs", sub.transform, 0f, -150f).gameObject;
            // Rows on the sub page get no info button, unlike those on the main page.
            for (int i = 0; i < 3; i++) TrainingAttr(sub.attrs.transform, "HeroTrain" + i, sub, i, false);
            Build.Button(sub.transform, "HeroBack", training, "OpenMainPanel", null, -560f, 250f);
            training.subPage = sub.gameObject;
            return training.gameObject;
        }

        // One trainable effect: (on the main page, an info button as child 0,) name, level, and the upgrade button in its
        // affordable and unaffordable looks (only one shows, so both answer to the same name), each with its cost on child 1.
        static void TrainingAttr(Transform parent, string button, Object page, int index, bool info)
        {
            // The row sits at y = -80 × index, e.g. index 2 at -160. Its UITrainingAttr receives
            // the texts and both upgrade buttons.
            UITrainingAttr attr = Build.Add<UITrainingAttr>(Build.Ui(button + "Row", parent, 0f, -80f * index));
            if (info) Build.Button(attr.transform, "Info" + index, null, null, null, -300f, 0f);
            attr.txt_Type = Build.Text(attr.transform, button + "Effect", "", -150f, 0f);
            attr.txt_Lv = Build.Text(attr.transform, button + "Level");
            // Two passes build two identical buttons with the same name, target and index. The
            // first goes to btn_Enable and the second to btn_Disable, and both call
            // OnUpgradeClick(index) on page.
            foreach (string look in new[] { "btn_Enable", "btn_Disable" })
            {
                Transform upgrade = Build.Button(attr.transform, button, page, "OnUpgradeClick", index, 200f, 0f).transform;
                Build.Image(upgrade, "Coin");
                Build.Text(upgrade, button + "Cost");
                Build.Set(attr, look, upgrade);
            }
        }

        static GameObject BuildBarracks(Transform parent)
        {
            // The barracks: three groups in a row and a wide reserve below, the active-troops and
            // cost texts, the recruit button and a hidden two-page tutorial.
            PanelBarracks barracks = Build.Add<PanelBarracks>(Build.Ui("BarracksPanel", parent));
            Transform t = barracks.transform;
            // Group ids 1 to 3 run left to right at x = -400, 0 and 400, each 380 wide. The
            // reserve gets id 0, a width of 1200 and y = -180.
            barracks.Group1 = DropArea(t, "Group1", 1, -400f, 100f, 380f);
            barracks.Group2 = DropArea(t, "Group2", 2, 0f, 100f, 380f);
            barracks.Group3 = DropArea(t, "Group3", 3, 400f, 100f, 380f);
            barracks.Reserve = DropArea(t, "Reserve", 0, 0f, -180f, 1200f);
            barracks.TroopText = Build.Text(t, "ActiveTroops", "", 0f, 300f);
            barracks.CostText = Build.Text(t, "RecruitCost", "", 560f, -330f);
            Build.Button(t, "Recruit", barracks, "CallReserve", null, 460f, -330f);
            // DragLayer is created after the areas and texts, so it is drawn over them.
            barracks.DragLayer = Build.Ui("DragLayer", t).gameObject;

            TutorialSlider tutorial = Build.Add<TutorialSlider>(Build.Ui("Tutorial", t));
            // The two pages are plain texts. The tutorial is switched off after wiring and stored
            // in Tutorial.
            Build.Set(tutorial, "m_Pages", new[] { Build.Text(tutorial.transform, "TutorialPage0", "Tutorial 1/2").gameObject,
                Build.Text(tutorial.transform, "TutorialPage1", "Tutorial 2/2").gameObject });
            Build.Set(tutorial, "m_NextBtn", Build.Button(tutorial.transform, "TutorialNext", null, null, null, 560f, -300f));
            tutorial.gameObject.SetActive(false);
            barracks.Tutorial = tutorial.gameObject;
            return barracks.gameObject;
        }

        // A drop area of the barracks; its count label is a sibling (the area hides all its children on refresh).
        static GameObject DropArea(Transform parent, string name, int groupId, float x, float y, float width)
        {
            // Every area is 250 high. The count label goes on parent, not on the area, at y + 140:
            // 100 + 140 = 240 for the groups and -180 + 140 = -40 for the reserve.
            BarracksArea area = Build.Add<BarracksArea>(Build.Ui(name, parent, x, y, width, 250f));
            area.GroupId = groupId;
            area.GroupNum = Build.Text(parent, name + "Count", "", x, y + 140f);
            return area.gameObject;
        }

        static GameObject BuildHangar(Transform parent)
        {
            // Builds the hangar: the gold text, a preview with three labelled lines, the upgrade
            // side with three attribute rows and a weapon list, a two-slot loadout, and the page
            // buttons.
            PanelHanger hangar = Build.Add<PanelHanger>(Build.Ui("HangarPanel", parent));
            Transform t = hangar.transform;
            hangar.TextGold = Build.Text(t, "HangarGold", "", 0f, 300f);
            HangerPreview preview = Build.Add<HangerPreview>(Build.Ui("Preview", t, -300f, 100f));
            // The preview lines stand 50 apart: Plane at 0, KingRope at -50 and CurrentWeapon at
            // -100.
            preview.Plane = Labelled(preview.transform, "Plane", 0f);
            preview.KingRope = Labelled(preview.transform, "KingRope", -50f);
            preview.CurrentWeapon = Labelled(preview.transform, "CurrentWeapon", -100f);
            hangar.Preview = preview.gameObject;

            HangerUpgrade upgrade = Build.Add<HangerUpgrade>(Build.Ui("Upgrade", t, 300f, 0f));
            upgrade.Desp = Build.Text(upgrade.transform, "WeaponInfo", "", 0f, 200f);
            upgrade.Weapon = Labelled(upgrade.transform, "Weapon", 150f);
            upgrade.Attrs = Build.Ui("WeaponAttrs", upgrade.transform).gameObject;
            for (int i = 0; i < 3; i++)
            {
                // Rows sit 60 apart, at y = 0, -60 and -120. Upgrade i calls OnUpgradeWeapon(i) on
                // upgrade, and its cost text is the button's child.
                Transform row = Build.Ui("WeaponAttr" + i, upgrade.Attrs.transform, 0f, -60f * i).transform;
                Build.Text(row, "WeaponAttr" + i + "Name", "", -150f, 0f);
                Build.Text(row, "WeaponAttr" + i + "Power");
                Build.Text(Build.Button(row, "Upgrade" + i, upgrade, "OnUpgradeWeapon", i, 150f, 0f).transform, "Upgrade" + i + "Cost");
            }
            upgrade.WeaponListContent = Build.Ui("WeaponList", upgrade.transform, 0f, -250f).gameObject;
            // The slot prefab's click goes to the HangerWeaponSlot on the same button through a
            // persistent listener, not through a Build.Button target.
            upgrade.WeaponSlotPrefab = Engine.BuildAsset(() =>
            {
                Button button = Build.Button(null, "WeaponSlot", null, null);
                Build.Text(button.transform, "WeaponSlotName");
                button.onClick.AddPersistentListener(Build.Add<HangerWeaponSlot>(button.gameObject), "OnWeaponClick");
                return button.gameObject;
            });

            hangar.Loadout = Build.Ui("Loadout", t, -300f, -200f).gameObject;
            // Two loadout slots at x = 0 and 200 call OnSelectWeapon with 0 and 1.
            for (int i = 0; i < 2; i++)
                Build.Text(Build.Button(hangar.Loadout.transform, "Slot" + i, hangar, "OnSelectWeapon", i, 200f * i, 0f).transform, "Slot" + i + "Weapon");
            // Equip and the two page tabs call hangar methods with no argument.
            Build.Button(t, "Equip", hangar, "OnWeaponSetup", null, -300f, -280f);
            Build.Button(t, "WeaponsTab", hangar, "OnPageWeaponClick", null, -100f, 300f);
            Build.Button(t, "PlaneTab", hangar, "OnPagePlaneClick", null, 100f, 300f);
            hangar.Upgrade = upgrade.gameObject;
            return hangar.gameObject;
        }

        // An object whose child 0 is its label.
        static GameObject Labelled(Transform parent, string name, float y)
        {
            GameObject go = Build.Ui(name, parent, 0f, y);
            // The label text is added right after the object is created, so it is child 0.
            Build.Text(go.transform, name + "Text");
            return go;
        }
    }
}

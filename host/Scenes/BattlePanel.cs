// The Battle scene's HUD: BattlePanel with its weapon (airdrop), skill and fault panels.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.Prefabs;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Builds the HUD under three anchor groups (TopLeft, TopRight, BottomRight), then the
        /// weapon and skill panels, and wires everything into BattlePanel last. BuildFaultPanel
        /// runs inside that final argument list, so the fault panel is created after the skill
        /// panel.
        /// </summary>
        static BattlePanel BuildBattlePanel(Transform canvas, StageManager sm)
        {
            BattlePanel panel = Build.Add<BattlePanel>(Build.Ui("BattlePanel", canvas, 0f, 0f, Screen.width, Screen.height));
            Transform topLeft = Build.Ui("TopLeft", panel.transform).transform, topRight = Build.Ui("TopRight", panel.transform).transform;
            Transform bottomRight = Build.Ui("BottomRight", panel.transform).transform;
            // Each frame is the parent of its bar image (Hp, Oil), which becomes m_BloodBar or
            // m_OilBar.
            Image hpFrame = Build.Image(topLeft, "HpFrame", 200f, -40f), oilFrame = Build.Image(topLeft, "OilFrame", 200f, -90f);
            RectTransform pad = (RectTransform)Build.Image(panel.transform, "DirectionPad").transform;

            // The shoot button: pressed and held through its EventTrigger
            Image shoot = Build.Image(bottomRight, "Shoot", -150f, 150f);
            EventTrigger trigger = Build.Add<EventTrigger>(shoot.gameObject);
            // Each of the four pointer events calls a panel method named after the event.
            // "PointerDown".Substring(7) is "Down", giving OnShootBtnDown; the others give
            // OnShootBtnUp, OnShootBtnEnter and OnShootBtnExit. The 7 is the length of "Pointer",
            // so this naming only works for event types whose names start with that word.
            foreach (EventTriggerType type in new[] { EventTriggerType.PointerDown, EventTriggerType.PointerUp, EventTriggerType.PointerEnter, EventTriggerType.PointerExit })
            {
                EventTrigger.Entry entry = new EventTrigger.Entry { eventID = type };
                entry.callback.AddPersistentListener(panel, "OnShootBtn" + type.ToString().Substring(7));
                trigger.triggers.Add(entry);
            }
            // The five weapon names feed two sprite arrays in the same order: "Shoot" + name for
            // the weapon panel and "Weapon" + name for the HUD icon.
            string[] weapons = { "Cannon", "Cobblestone", "PaperPlane", "Tyre", "None" };

            // Airdrops: five slots (the plane's config opens some), each filled by a generator with a countdown
            BattleWeaponPanel weapon = Build.Add<BattleWeaponPanel>(Build.Ui("WeaponPanel", bottomRight));
            GameObject airdrops = Build.Ui("AirdropPanel", weapon.transform, -700f, 80f);
            // The five buff ids yield five button sprites and five image sprites, paired index for
            // index.
            int[] buffs = { 11, 12, 13, 14, 15 };
            // Five airdrop slots under AirdropPanel. Here the generator fields carry an m_Buff
            // prefix; the skill panel's do not.
            Slots(weapon, airdrops.transform, "Airdrop", 5, "m_EmptyItems", "m_BtnItems", "m_BuffGeneratorTransforms", "m_BuffGeneratorImages", "m_BuffGeneratorCounters");
            Build.Set(weapon, "m_ShootWeapon", shoot, "m_AirdropPanel", airdrops, "m_BuffBtnSprites", buffs.Select(id => Build.Sprite("AirdropBtn" + id)).ToArray(),
                "m_BuffImageSprites", buffs.Select(id => Build.Sprite("Airdrop" + id)).ToArray(), "m_WeaponSprites", weapons.Select(w => Build.Sprite("Shoot" + w)).ToArray());

            // Skills: three slots for the plane's own skills
            BattleSkillPanel skill = Build.Add<BattleSkillPanel>(Build.Ui("SkillPanel", panel.transform));
            // Only three skill slots are built, but the five skill ids below give five sprites of
            // each kind, so the sprite arrays are longer than the slot arrays.
            Slots(skill, skill.transform, "Skill", 3, "m_EmptyItems", "m_BtnItems", "m_GeneratorTransforms", "m_GeneratorImages", "m_GeneratorTexts");
            int[] skills = { 16, 17, 18, 19, 20 };
            Build.Set(skill, "m_SkillBtnSprites", skills.Select(id => Build.Sprite("SkillBtn" + id)).ToArray(), "m_SkillImageSprites", skills.Select(id => Build.Sprite("Skill" + id)).ToArray());

            // shoot is also the weapon panel's m_ShootWeapon. The icon and the cooldown image sit
            // at the same spot (-300, 100), and the cooldown is drawn over the icon because it is
            // created later.
            Build.Set(panel, "m_StageManager", sm, "m_WeaponPanel", weapon, "m_SkillPanel", skill, "m_FaultPanel", BuildFaultPanel(panel.transform),
                "m_BloodBar", Build.Image(hpFrame.transform, "Hp"), "m_BloodFrame", hpFrame, "m_OilBar", Build.Image(oilFrame.transform, "Oil"), "m_OilFrame", oilFrame,
                "m_WeaponIcon", Build.Image(bottomRight, "WeaponIcon", -300f, 100f), "m_WeaponCooldown", Build.Image(bottomRight, "WeaponCooldown", -300f, 100f),
                "m_WeaponAmount", Build.Text(bottomRight, "WeaponAmount", "", -300f, 50f),
                "m_BottomRightPanel", bottomRight, "m_TopLeftPanel", topLeft, "m_TopRightPanel", topRight,
                "m_DirectionPad", pad, "m_DirectionPadLever", Build.Image(pad, "Lever").transform,
                "m_PauseBtn", Build.Button(topRight, "Pause", null, null, null, -60f, -60f), "m_WeaponSprites", weapons.Select(w => Build.Sprite("Weapon" + w)).ToArray());
            return panel;
        }

        // Item slots: an empty frame with the button that turns on when its item is ready ("Airdrop0" -> OnItem1BtnClick),
        // and as many generators (an image with a countdown) as slots.
        static void Slots(MonoBehaviour owner, Transform parent, string name, int count, string empty, string buttons, string transforms, string images, string texts)
        {
            // Arguments run left to right, so the generators assignment inside the images pair
            // must stay before the transforms and texts pairs. Moved after them, those pairs would
            // read the array of nulls created here and throw NullReferenceException.
            Image[] generators = new Image[count];
            // Frame, button and generator for slot i all sit at x = 110 × i (0, 110, 220 …), so
            // they overlap. Button i calls OnItem(i+1)BtnClick on owner, and each countdown text
            // is a child of its generator.
            Build.Set(owner, empty, Enumerable.Range(0, count).Select(i => Build.Image(parent, name + "Empty" + i, 110f * i)).ToArray(),
                buttons, Enumerable.Range(0, count).Select(i => Build.Button(parent, name + i, owner, "OnItem" + (i + 1) + "BtnClick", null, 110f * i).GetComponent<Image>()).ToArray(),
                images, generators = Enumerable.Range(0, count).Select(i => Build.Image(parent, name + "Generator" + i, 110f * i)).ToArray(),
                transforms, generators.Select(g => g.transform).ToArray(),
                texts, generators.Select((g, i) => Build.Text(g.transform, name + "Countdown" + i)).ToArray());
        }

        // Faults: three rows, each a short and a long bar (background, red, green, frame) and its repair button "Repair0".."Repair2".
        static FaultPanel BuildFaultPanel(Transform parent)
        {
            // Builds the three rows, then wires the bar parts column by column, and returns the
            // panel that Build.Set hands back.
            FaultPanel fault = Build.Add<FaultPanel>(Build.Ui("FaultPanel", parent));
            Image[][] shorts = new Image[3][], longs = new Image[3][];
            Button[] buttons = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                // Rows stack 120 units apart, at y = 150, 30 and -90.
                Transform row = Build.Ui("Fault" + i, fault.transform, -200f, 150f - 120f * i).transform;
                shorts[i] = Bar(row, "ShortBar" + i);
                longs[i] = Bar(row, "LongBar" + i);
                // Repair i calls OnBtn(i+1)Click on the panel; for example, Repair0 calls
                // OnBtn1Click.
                buttons[i] = Build.Button(row, "Repair" + i, fault, "OnBtn" + (i + 1) + "Click", null, 200f);
            }
            // Six fault sprites serve three rows, each sprite loaded under its name as written.
            string[] faults = { "PrimaryFlightController", "IgnitionCoil", "BlandPipe", "FuelPump", "RadarDomeOcclusion", "LongHorizontalTail" };
            // Bar returns its parts in the order Background, Red, Green, Frame, so indexes 0 to 3
            // pick those parts. m_ShortBars and m_LongBars reach the bar object itself through the
            // background's parent.
            return Build.Set(fault, "m_ShortBackgrounds", shorts.Select(b => b[0]).ToArray(), "m_ShortRedBars", shorts.Select(b => b[1]).ToArray(),
                "m_ShortGreenBars", shorts.Select(b => b[2]).ToArray(), "m_ShortFrames", shorts.Select(b => b[3]).ToArray(),
                "m_LongBackgrounds", longs.Select(b => b[0]).ToArray(), "m_LongRedBars", longs.Select(b => b[1]).ToArray(),
                "m_LongGreenBars", longs.Select(b => b[2]).ToArray(), "m_LongFrames", longs.Select(b => b[3]).ToArray(),
                "m_ShortBars", shorts.Select(b => b[0].transform.parent.gameObject).ToArray(), "m_LongBars", longs.Select(b => b[0].transform.parent.gameObject).ToArray(),
                "m_Btns", buttons, "m_FaultSprites", faults.Select(Build.Sprite).ToArray());
        }

        static Image[] Bar(Transform row, string name)
        {
            Transform bar = Build.Ui(name, row).transform;
            // BuildFaultPanel indexes these parts by position, so changing this order would mix up
            // its fields.
            return new[] { "Background", "Red", "Green", "Frame" }.Select(part => Build.Image(bar, part)).ToArray();
        }
    }
}

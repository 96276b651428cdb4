/*
 * Static hub for scene-wide UI. Its GameObject references and Main are assigned outside this class
 * before use, and shared assets such as Spine data and button sounds live in its dictionary and
 * lists. It shows the tips, unlock and reborn popups, setting LockHome whenever the unlock or
 * reborn popup opens. It also pools UIAnimateUnit instances cloned from UiAnimateUnitObj.
 */
using System.Collections.Generic;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public static class UIManager
{
    public static int UnlockCharacter = 0;

    public static GameObject Tips;
    public static GameObject Unlock;
    public static GameObject Reborn;
    public static Panel_Main Main;
    public static bool LockHome = false;

    public static void ShowTips(string txt)
    {
        // The label is expected on the first child of the first child of Tips.
        Tips.transform.GetChild(0).GetChild(0).GetComponent<Text>().text = txt;
        Tips.SetActive(true);
    }
    public static void HideTips()
    {
        Tips.SetActive(false);
    }
    public static void OnCurrencyChange()
    {
        Main.OnCurrencyChange();
    }

    public static Dictionary<int, SkeletonDataAsset> CharacterAnimations = new Dictionary<int, SkeletonDataAsset>();
    public static List<AudioClip> ButtonSounds = new List<AudioClip>();

    public static GameObject UiAnimateUnitObj = null;
    public static List<UIAnimateUnit> AnimateUnitPool = new List<UIAnimateUnit>();
    public static UIAnimateUnit CreateUIAnimationUnit()
    {
        // Returns the first pooled unit whose object is inactive, still inactive, so the caller
        // must activate it. A new one is instantiated and added to the pool only when all existing
        // units are in use.
        for (int i = 0; i < AnimateUnitPool.Count; i++)
        {
            var unit = AnimateUnitPool[i];
            if (!unit.gameObject.activeInHierarchy)
                return unit;
        }

        var obj = GameObject.Instantiate(UiAnimateUnitObj);
        var script = obj.GetComponent<UIAnimateUnit>();
        AnimateUnitPool.Add(script);
        return script;
    }

    public static void ShowUnlock()
    {
        // Zero means no unlock is pending; it is reset to zero before showing, so each unlocked
        // character is shown once.
        if (UnlockCharacter == 0)
            return;

        var unit = Unlock.transform.GetChild(0).GetChild(0).GetComponent<UIAnimateUnit>();
        unit.SetCharacter(UnlockCharacter, -1, Helper.GetTrainningAnimationName(UnlockCharacter), true);

        // The character's display name is looked up in the 角色 table and translated through
        // Language.
        var charName = Language.GetValue(ConfigTables.角色.Items[UnlockCharacter].角色);
        Unlock.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = $"{charName}\n<size=32>unlocked</size>";
        UnlockCharacter = 0;
        Unlock.SetActive(true);

        LockHome = true;
    }

    public static void ShowReborn()
    {
        if (Reborn == null)
            return;

        Panel_Reborn script = Reborn.GetComponent<Panel_Reborn>();
        // The panel opens and the home lock is set only if SetRebornUnit reports true.
        if (script.SetRebornUnit())
        {
            script.Show();
            LockHome = true;
        }
    }
}

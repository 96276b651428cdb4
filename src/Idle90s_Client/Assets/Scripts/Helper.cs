/*
 * Static helpers used across the client: an unordered list removal that avoids shifting, a
 * training-camp upgrade cost read from a config table, effect-level growth stored in
 * PlayerData.Training, animation names looked up by actor id, re-ordering of children by height,
 * and a troop count summed over PlayerData.Battle. GetEffectUpgradeCost, EffectLvUp and
 * GetTotalTroopNum read or change the global ConfigTables and PlayerData state directly, so both
 * must be loaded before these three are called.
 */
using Qarth;
using System.Collections.Generic;
using UnityEngine;

public static class Helper
{
    /// <summary>
    /// 高效删除 - 交换删除
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="list"></param>
    /// <param name="idx"></param>
    /// <returns></returns>
    public static bool SwapRemoveAt<T>(this List<T> list, int idx)
    {
        // When idx is the last slot this is a plain RemoveAt that returns false. Otherwise the
        // last element is copied into idx and the tail is removed, so nothing shifts but order is
        // lost. True means a different element now sits at idx; e.g. [a,b,c] with idx 0 becomes
        // [c,b] and returns true.
        if (list.Count == idx + 1)
        {
            list.RemoveAt(idx);
            return false;
        }
        else
        {
            list[idx] = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            return true;
        }
    }

    public static long GetEffectUpgradeCost(int currentLv, float rate)
    {
        // The table's item count acts as the level cap. With 10 items, currentLv 10 gives nextLv
        // 11 and the sentinel -1, which callers must not treat as a price.
        var max = ConfigTables.训练营消耗.Items.Count;

        var nextLv = currentLv + 1;
        if (nextLv > max)
        {
            return -1; //-1为超出训练等级上限
        }

        // The cost is the next level's entry scaled by rate and floored; e.g. 125 * 0.9 = 112.5
        // gives 112.
        var costCurrency = (long)System.Math.Floor(ConfigTables.训练营消耗.Items[nextLv].消耗 * rate);
        //向下取整
        return costCurrency;
    }

    public static void EffectLvUp(int effectId, int addLv)
    {
        // An existing level grows by addLv and is clamped to 150. A new key is stored as addLv,
        // because the clamp applies only on the update branch.
        if (PlayerData.Training.EffectLevels.ContainsKey(effectId))
        {
            PlayerData.Training.EffectLevels[effectId] += addLv;

            if (PlayerData.Training.EffectLevels[effectId] > 150)
            {
                PlayerData.Training.EffectLevels[effectId] = 150;
            }
        }
        else
        {
            PlayerData.Training.EffectLevels.Add(effectId, addLv);
        }
    }

    public static string GetTrainningAnimationName(int actorId)
    {
        string name = string.Empty;

        // Ids not listed fall through and return the empty string.
        switch (actorId)
        {
            case 10101://吉姆
                name = "attack";
                break;
            case 10102://尤里
                name = "Aim";
                break;
            case 10103://妹子
                name = "charge";
                break;
            case 10111://李老头
                name = "attack";
                break;
            case 10112://阿忠
                name = "attack";
                break;
            case 10121://亮
                name = "attack1";
                break;
            case 10122://阿雄
                name = "throw";
                break;
        }

        return name;
    }

    public static string GetDeadAnimationName(int actorId)
    {
        // Two ids use the clip name "died"; every other id gets "dead".
        if (actorId == 10111 || actorId == 10123) //李老头与蒂娜
        {
            return "died";
        }

        return "dead";
    }

    public static void CorrectChildZ(Transform trans)
    {
        List<Transform> childs = new List<Transform>();

        for (int i = 0; i < trans.childCount; i++)
        {
            childs.Add(trans.GetChild(i));
        }

        // Children are sorted by world y, highest first, then given sibling indices from 1 upward
        // in that order. Children lower on screen therefore come later in the sibling order.
        childs.Sort((a, b) => b.position.y.CompareTo(a.position.y));

        int index = 1;
        foreach (var child in childs)
        {
            child.SetSiblingIndex(index);
            index++;
        }
    }

    public static int GetTotalTroopNum(bool includeReserve = false)
    {
        // Adds the Value of every entry in Group1, Group2 and Group3. Reserve units are counted
        // only when includeReserve is true.
        int totalNums = 0;
        var group1 = PlayerData.Battle.Group1;
        foreach (var unit in group1)
        {
            totalNums += unit.Value;
        }

        var group2 = PlayerData.Battle.Group2;
        foreach (var unit in group2)
        {
            totalNums += unit.Value;
        }

        var group3 = PlayerData.Battle.Group3;
        foreach (var unit in group3)
        {
            totalNums += unit.Value;
        }

        if (includeReserve)
        {
            var reserves = PlayerData.Battle.ReserveUnits;
            foreach (var unit in reserves)
            {
                totalNums += unit.Value;
            }
        }
        return totalNums;
    }
}

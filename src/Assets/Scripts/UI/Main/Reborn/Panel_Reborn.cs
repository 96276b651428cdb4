/*
 * Rolls which fallen units come back after a battle, shows them as corpses, and adds them back to
 * the army when the player confirms. SetRebornUnit rolls for each unit in the three dead-actor
 * groups and fills three id→count maps. Show spawns an animated dead unit for every revived unit.
 * OnComplete merges the maps into the matching battle groups and saves.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Panel_Reborn : MonoBehaviour
{
    public Transform CorpsArea;

    /// <summary>
    /// Revived counts per unit id for battle groups 1, 2 and 3, filled by SetRebornUnit and read by
    /// Show and OnComplete.
    /// </summary>
    Dictionary<int, int> RebornUnit1 = new Dictionary<int, int>();
    Dictionary<int, int> RebornUnit2 = new Dictionary<int, int>();
    Dictionary<int, int> RebornUnit3 = new Dictionary<int, int>();

    private bool IsShowed = false;

    // Use this for initialization
    void Start ()
    {
        
    }

    public void Show()
    {
        gameObject.SetActive(true);
        // Hides every existing child, including units spawned by an earlier Show, before new ones
        // are added.
        for (int i = 0; i < CorpsArea.childCount; i ++)
        {
            CorpsArea.GetChild(i).gameObject.SetActive(false);
        }

        SetAnimation(RebornUnit1);
        SetAnimation(RebornUnit2);
        SetAnimation(RebornUnit3);

        Helper.CorrectChildZ(CorpsArea);
    }

    /// <summary>
    /// 计算复活数据, 每个单位有60%几率重生
    /// </summary>
    /// <returns></returns>
    public bool SetRebornUnit()
    {
        // IsShowed is set and never cleared here, so only the first call on an instance rolls.
        // Later calls return false and leave the maps as they were.
        if (IsShowed)
        {
            return false;
        }
        RebornUnit1.Clear();
        RebornUnit2.Clear();
        RebornUnit3.Clear();
        CalcRebornUnit(PlayerData.DeadActors1, RebornUnit1);
        CalcRebornUnit(PlayerData.DeadActors2, RebornUnit2);
        CalcRebornUnit(PlayerData.DeadActors3, RebornUnit3);

        IsShowed = true;
        // True when at least one unit in any group revived, so the caller can skip the panel when
        // nothing came back.
        return RebornUnit1.Count + RebornUnit2.Count + RebornUnit3.Count > 0;
    }

    void CalcRebornUnit(Dictionary<int, int> source, Dictionary<int, int> target)
    {
        foreach (var kvp in source)
        {
            int id = kvp.Key;
            for (int i = 0; i < kvp.Value; i ++)
            {
                // The integer Random.Range excludes its upper bound, so this draws 0–100. Values
                // up to 60 pass, which is 61 of 101 outcomes, about 60%. A group holding 5 of one
                // id revives each of the 5 independently.
                if (Random.Range(0, 100 + 1) <= 60)
                {
                    if (target.ContainsKey(id))
                    {
                        target[id]++;
                    }
                    else
                    {
                        target.Add(id, 1);
                    }
                }
            }
        }
    }

    void SetAnimation(Dictionary<int, int> rebornUnit)
    {
        foreach (var kvp in rebornUnit)
        {
            int id = kvp.Key;
            for(int i = 0; i < kvp.Value; i ++)
            {
                UIAnimateUnit aniUnit = UIManager.CreateUIAnimationUnit();
                aniUnit.SetCharacter(id, -1, Helper.GetDeadAnimationName(id), false);
                aniUnit.transform.SetParent(CorpsArea);
                // Random spot within x −416..415 and y −200..9; the integer Range excludes the
                // upper bound.
                aniUnit.transform.localPosition = new Vector3(Random.Range(-416, 416), Random.Range(-200, 10), 0);
                aniUnit.gameObject.SetActive(true);
            }
        }
    }

    public void OnComplete()
    {
        RebornUnit(RebornUnit1, PlayerData.Battle.Group1);
        RebornUnit(RebornUnit2, PlayerData.Battle.Group2);
        RebornUnit(RebornUnit3, PlayerData.Battle.Group3);

        PlayerData.Battle.Save();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Adds revived counts to the battle group, creating an entry when the id is absent.
    /// </summary>
    void RebornUnit(Dictionary<int, int> source, Dictionary<int, int> target)
    {
        foreach(var kvp in source){
            int id = kvp.Key;
            if (target.ContainsKey(id))
            {
                target[id] += kvp.Value;
            }
            else
            {
                target.Add(id, kvp.Value);
            }
        }
    }

    void Debug1(Dictionary<int,int> data, string desp)
    {
        foreach (var kvp in data)
        {
            Debug.Log(desp + ", Id=" + kvp.Key + ",num=" + kvp.Value);
        }
    }
}

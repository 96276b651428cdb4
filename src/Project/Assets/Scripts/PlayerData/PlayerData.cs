/*
 * Keeps the player's saved state in public static fields, one per saveable section, alongside
 * runtime-only battle results. Init first builds default values for every section, then, unless
 * forceCreate is set, lets LoadAll overwrite them from PlayerPrefs. LoadAll and SaveAll find the
 * sections by reflecting over the public static fields and acting only on values that cast to
 * ISaveable, so a new section field is picked up automatically. Fields such as Loaded and the
 * dead-actor maps are skipped by that cast.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using PlayerDataClass;
using UnityEngine;

/// <summary>
/// 플레이어 데이터를 저장 및 로드. 
/// static field를 이용해서 다른 클래스 데이터와 구분.
/// </summary>
public static class PlayerData
{
    public static AccountInfo Account;
    public static BattleInfo Battle;
    public static TrainingInfo Training;
    public static PlaneInfo Planes;
    public static WeaponInfo Weapons;
    public static RewardInfo Reward;

    public static bool Loaded = false;
    public static int CurrStageLv;

    public static Dictionary<int, int> DeadActors1 = new Dictionary<int, int>();
    public static Dictionary<int, int> DeadActors2 = new Dictionary<int, int>();
    public static Dictionary<int, int> DeadActors3 = new Dictionary<int, int>();

    public static long BeforeBattleGold;

    /// <summary>
    /// Runs only once unless forceCreate is set. With forceCreate the defaults replace the current
    /// data and nothing is loaded; nothing is written to storage either. A fresh GUID is generated
    /// each time, and a saved AccountInfo replaces it during the load.
    /// </summary>
    public static void Init(bool forceCreate = false)
    {
        if (!forceCreate && Loaded) return;

        Account = new AccountInfo();
        Account.UUID = System.Guid.NewGuid().ToString();
        Account.StageLv = 0;
        Account.Gold = 1000;
        Account.Diamond = 20000;

        //플레이중 저장 변수
        Battle = new BattleInfo();
        Battle.PlaneId = 1;
        Battle.RopeId = 1;
        Battle.GoblinCount = 15;
        Battle.GoblinGroupCapacity = 5;
        Battle.Group1.Clear();
        Battle.Group2.Clear();
        Battle.Group3.Clear();
        Battle.ReserveUnits.Clear();
        Battle.Group1.Add(10101, 3);
        Battle.Group2.Add(10102, 3);

        //훈련소
        Training = new TrainingInfo();
        Training.EffectLevels.Clear();

        //비행기
        Planes = new PlaneInfo();
        Planes.Items.Clear();
        Planes.Items.Add(1, new PlayerDataClass.Plane(1));

        //광고 데이터
        Reward = new RewardInfo();
        Reward.GoldRewardNum = 1;
        Reward.GoldTime = 0;
        Reward.ActorRewardNum = 1;
        Reward.ActorTime = 0;
        Reward.ActorType = 0;


        Weapons = new WeaponInfo();
        Weapons.Items.Clear();
        //air bomb
        Weapons.Items.Add(1, new Weapon(1));
        //laser gun
        Weapons.Items.Add(2, new Weapon(2));
        //summon ufo
        Weapons.Items.Add(3, new Weapon(3));


        if (!forceCreate)
            LoadAll();

        Loaded = true;
        // Snapshot taken after loading, so it holds the stored gold, not the default 1000.
        BeforeBattleGold = Account.Gold;
    }

    public static bool IsNewestStage()
	{
        // True when the current stage is exactly one above the account's stage level, for example
        // stage 5 when StageLv is 4.
        return CurrStageLv == Account.StageLv + 1;
    }
    
	private static void LoadAll()
	{
        // GetFields with no flags returns only public fields, which here are all static.
        FieldInfo[] fields = typeof(PlayerData).GetFields();
        foreach (FieldInfo info in fields)
        {
            ISaveable obj = info.GetValue(null) as ISaveable;
            if (obj != null)
            {
                obj.Load();
            }
        }
        Debug.Log("Load data complete. Player=" + Account.UUID + ", StageLv=" + Account.StageLv + ", Gold=" + Account.Gold);
    }

    public static void SaveAll()
    {
        FieldInfo[] fields = typeof(PlayerData).GetFields();
        foreach (FieldInfo info in fields)
        {
            ISaveable saveable = info.GetValue(null) as ISaveable;
            if (saveable != null)
            {
                saveable.Save();
            }
        }
        // Each Save only sets keys, and PlayerPrefs.Save flushes them all to storage in one write.
        PlayerPrefs.Save();
        Debug.Log("Save All complete.");
    }
}

/*
 * Builds the home screen. BeforeShow fills the troop counter against the current stage's deploy
 * cap and toggles two hint markers. OnShow lays out a row of animated friendly units.
 * SetSquadAnimation hides the old children, sums the unit counts of the three battle groups, sizes
 * the row from that total and moves a shared X cursor leftward from half the row width. It calls
 * SetActorInfo for each group entry, and SetActorInfo spawns the units and advances the same
 * cursor, so the width and spacing fields must be computed first.
 */
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 主界面
/// </summary>
public class Panel_Home : FadeUI
{
    [SerializeField] Transform m_ActorGroup;
    [SerializeField] Transform Tip_Callup;
    [SerializeField] Transform Tip_Training;

    //底下友军飞机
    public GameObject m_PlayerPlane;
    public Text m_TextTroops;

    /// <summary>
    /// Each unit gets a random local Y in this range; the int overload of Random.Range excludes
    /// maxY, so Y runs from -120 to -1.
    /// </summary>
    int minY = -120;
    int maxY = 0;

    /// <summary>
    /// AllWidth, ActorPositionX and ActorSpace are working state rebuilt on each SetSquadAnimation
    /// call; GroupSpace is the gap placed before group 2 and before group 3.
    /// </summary>
    float AllWidth;
    float ActorPositionX;
    float ActorSpace;
    float GroupSpace = 100;
    void Start()
    {
        // Registers the friendly plane in the inherited animationUnits list, the same list that
        // spawned units join.
        animationUnits.Add(m_PlayerPlane);
    }

    public override void BeforeShow()
    {
        int maxTroop = ConfigTables.关卡.Items[PlayerData.Account.StageLv].出战上限;
        int troop = Helper.GetTotalTroopNum(false);
        m_TextTroops.text = string.Format("Troops<size=64> ({0} / {1})</size>", troop > maxTroop ? "<color=#E04E02>" + troop + "</color>" : troop + "", maxTroop);
        // The call-up hint shows only while troops are below the cap, and the training hint only
        // at 1000 gold or more.
        Tip_Callup.gameObject.SetActive(troop < maxTroop);
        Tip_Training.gameObject.SetActive(PlayerData.Account.Gold >= 1000);
    }

    public override void OnShow()
    {
        //友军飞机序列
        SetSquadAnimation();
    }

    public void SetSquadAnimation()
    {
        ActorPositionX = 0;
        AllWidth = 0;

        for(int i = 0; i < m_ActorGroup.childCount; i ++)
        {
            // Existing children are only deactivated here; the visible row is rebuilt by the
            // SetActorInfo calls below.
            m_ActorGroup.GetChild(i).gameObject.SetActive(false);
        }

        int troop = 0;
        foreach(var kvp in PlayerData.Battle.Group1) {
            troop += kvp.Value;
        }
        // The row width reserves a group gap only when the group has entries.
        if(PlayerData.Battle.Group2.Count > 0) {
            AllWidth += GroupSpace;
        }
        foreach (var kvp in PlayerData.Battle.Group2) {
            troop += kvp.Value;
        }
        if (PlayerData.Battle.Group3.Count > 0) {
            AllWidth += GroupSpace;
        }
        foreach (var kvp in PlayerData.Battle.Group3) {
            troop += kvp.Value;
        }

        // Example: 10 units in group 1 and 4 in group 2 give 100 + 14 × 50 = 800 width, a start X
        // of 400 and a spacing of 800 / 14 ≈ 57.1; 30 units alone would give 1500, capped to 1200,
        // for a spacing of 40.
        AllWidth += troop * 50;
        if (AllWidth > 1200f) {
            AllWidth = 1200f;
        }
        ActorPositionX = AllWidth * 0.5f;
        ActorSpace = AllWidth / troop;

        foreach(var kvp in PlayerData.Battle.Group1) {
            SetActorInfo(kvp.Key, kvp.Value);
        }

        // The cursor steps left by the group gap before group 2 and group 3 so each group reads as
        // its own cluster.
        ActorPositionX -= GroupSpace;
        foreach (var kvp in PlayerData.Battle.Group2) {
            SetActorInfo(kvp.Key, kvp.Value);
        }

        ActorPositionX -= GroupSpace;
        foreach (var kvp in PlayerData.Battle.Group3) {
            SetActorInfo(kvp.Key, kvp.Value);
        }

        // Runs only after every new unit is parented, so all of them are included.
        Helper.CorrectChildZ(m_ActorGroup);
    }

    public void SetActorInfo( int _cfgid, int count)
    {
        for (int i = 0;i < count; i++)
        {
            // Each unit is parented under the actor group and placed at the cursor with a random
            // Y, and then the cursor moves left by ActorSpace.
            UIAnimateUnit uiActor = UIManager.CreateUIAnimationUnit();
            uiActor.SetCharacter(_cfgid);
            uiActor.transform.SetParent(m_ActorGroup);

            int ry = UnityEngine.Random.Range(minY, maxY);
            uiActor.transform.localPosition = new Vector3(ActorPositionX, ry, 0f);
            ActorPositionX -= ActorSpace;

            GameObject ui = uiActor.gameObject;
            ui.SetActive(true);
            // The Contains check keeps a unit from being listed twice in animationUnits.
            if (!animationUnits.Contains(ui))
            {
                animationUnits.Add(ui);
            }
        }   
    }

}

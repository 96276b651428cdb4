using UnityEngine;
using System.Collections.Generic;

public class ActorGroupManager
{
    /// <summary>
    /// Living actors across all groups. RemoveActor moves an actor to mDeadActors and also removes
    /// it from its own group.
    /// </summary>
    private List<AttackableObject> mActors = new List<AttackableObject>();
    private List<AttackableObject> mDeadActors = new List<AttackableObject>();
    private int allActorCount;

    private StageManager mStageManager;
    public StageManager StageManager { get { return mStageManager; } }

    private ActorGroup group1;
    private ActorGroup group2;
    private ActorGroup group3;

    /// <summary>
    /// 의사 A/S를 통한 그룹간 이어하기 지원 시스템.
    /// 의사 A/S는 각 액터가 목표물(castle) 또는 그룹내 다른 액터를 타겟으로 잡고 있다는 것으로 가정한 한 즉사 시스템이다.
    /// 그렇기 때문에 서로에게 영향을 주지 않도록 하기 위해 한 그룹에 딱 한개만 사용할 수 있다.
    /// </summary>
    public ActorGroup Group1 { get { return group1; } }
    public ActorGroup Group2 { get { return group2; } }
    public ActorGroup Group3 { get { return group3; } }

    /// <summary>
    /// A camera controller must already exist, because InitActorGroup reads its position.
    /// </summary>
    public void InitActorGroupManager(StageManager _stageManager)
    {
        mStageManager = _stageManager;
        group1 = new ActorGroup(1);
        group1.InitActorGroup(this);
        group2 = new ActorGroup(2);
        group2.InitActorGroup(this);
        group3 = new ActorGroup(3);
        group3.InitActorGroup(this);
	}

    public List<AttackableObject> GetActorList()
    {
        return mActors;
    }

    public List<AttackableObject> GetDeadActorList()
    {
        return mDeadActors;
    }

    public void PushActorList(Actor _actor)
    {
        mActors.Add(_actor);
    }

    public void RemoveActor(Actor _actor)
    {
        mActors.Remove(_actor);
        _actor.ActorGroup.RemoveActor(_actor);
        mDeadActors.Add(_actor);
    }

    /// <summary>
    /// The cast holds because PushActorList only ever adds Actor instances.
    /// </summary>
    public void ActorWakeUp()
    {
        for (int i = 0; i < mActors.Count; i++)
        {
            ((Actor)mActors[i]).WakeUp();
        }
    }

    /// <summary>
    /// A snapshot of the living count. Later deaths do not change it.
    /// </summary>
    public void SetMaxActorCount()
    {
        allActorCount = GetActorList().Count;
    }

    public int GetMaxActorCount()
    {
        return allActorCount;
    }

    /// <summary>
    /// Each group rewrites its stored group and dead tally. Only BattleInfo is then written, and
    /// the dead tallies stay in memory.
    /// </summary>
    public void SaveGroupInfo()
    {
        PlayerData.DeadActors1.Clear();
        group1.SaveGroupInfo();
        PlayerData.DeadActors2.Clear();
        group2.SaveGroupInfo();
        PlayerData.DeadActors3.Clear();
        group3.SaveGroupInfo();

        //  PlayerData 의 필드에 변경됐으면 이렇게 Save할 수도 있다.
        PlayerData.Battle.Save();
    }
}

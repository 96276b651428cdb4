/*
 * Manages one of three actor formations, numbered 1 to 3, placed behind the camera along x. Group
 * 1 sits MinPlaneSpace from the anchor, group 2 sits a further group-1 width plus FormationSpace
 * back, and group 3 sits behind both. Each width is its current actor count plus
 * FormationMinWidth, so positions shift as actors are added or removed. InitActorGroup must run
 * before CreateActor, because creation reads the manager's StageManager. SaveGroupInfo turns the
 * survivors into saved PlayerData counts and per-stage losses.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActorGroup
{
    public class GroupInfo
	{
        public int configId;
        public int count;
    }

    private int mGroupIndex;
    public float CameraX;
    public float StartX;
    /// <summary>
    /// Counts every actor ever added to this group; RemoveActor does not lower it.
    /// </summary>
    private int maxActorCount;
    private ActorGroupManager actorGroupManager;

    List<Actor> mActors = new List<Actor>();

    public ActorGroup(int _index)
    {
        mGroupIndex = _index;
        maxActorCount = 0;
    }

    public int MaxActorCount { get { return maxActorCount; } }

    public int GetActorCount()
	{
        return mActors.Count;
	}

    public int GroupIndex { get { return mGroupIndex; } }

    /// <summary>
    /// Removes the actor from this group only; the manager's RemoveActor calls this and also
    /// updates its own lists.
    /// </summary>
    public void RemoveActor(Actor _actor)
    {
        mActors.Remove(_actor);
    }

    public List<Actor> GetActorList()
    {
        return mActors;
    }

    public void CreateActor(int _id, int _count, int _allCount, bool _isSummon = false)
    {

		GameObject _actorPrefab = actorGroupManager.StageManager.ActorPrefabs[_id];

		// Splits the z band between the front and back limits evenly across all actors of the
		// stage. For example, front 0, back 10 and an allCount of 5 give a slice 2 units deep.
		float _pointDist = (actorGroupManager.StageManager.BackLimitation - actorGroupManager.StageManager.FrontLimitation) / _allCount;
		
		for (int i = 0; i < _count; i++)
        {
            GameObject _actorObj = Object.Instantiate(_actorPrefab);
            // Anchored at the screen's left edge, with each new actor one unit further left than
            // the one before.
            float pointX = GetGroupStartX(true) - mActors.Count - Random.Range(0, 1);
            // The nth actor of this group gets a random z inside slice n, such as 4 to 6 for the
            // third actor with 2-unit slices. Because n counts only this group, slices from
            // different groups overlap.
            float pointZ = Random.Range(0, _pointDist) + actorGroupManager.StageManager.FrontLimitation + (mActors.Count * _pointDist);
            _actorObj.transform.position = new Vector3(pointX, 0, pointZ);
            Actor _actor = _actorObj.GetComponent<Actor>();
            _actor.ActorGroup = this;
            _actor.StageManager = actorGroupManager.StageManager;
            _actor.PointZ = pointZ;
            _actor.isShowSummonIcon = _isSummon;
            _actor.isSummonActor = _isSummon;
            mActors.Add(_actor);
            // Registers the actor in both this group and the manager's list of all actors.
            actorGroupManager.PushActorList(_actor);
            maxActorCount++;
        }
	}

    /// <summary>
    /// Adopts an already existing actor as a summon and gives it a random z across the whole band.
    /// It does not move the actor's x or set the summon icon flag.
    /// </summary>
    public void CreateActor(Actor _actor)
    {
        float pointZ =
            Random.Range(actorGroupManager.StageManager.FrontLimitation,
            actorGroupManager.StageManager.BackLimitation);

        _actor.ActorGroup = this;
        _actor.StageManager = actorGroupManager.StageManager;
        _actor.PointZ = pointZ;
        _actor.isSummonActor = true;
        mActors.Add(_actor);
        actorGroupManager.PushActorList(_actor);
        maxActorCount++;
    }

    public ActorGroupManager ActorGroupManager { get { return actorGroupManager; } }

    public void InitActorGroup(ActorGroupManager _actorGroupManager)
    {
        actorGroupManager = _actorGroupManager;
        CameraX = actorGroupManager.StageManager.CameraController.transform.position.x;
        StartX = CameraX - Cfg.HalfScreenUnitsWidth;
    }

    /// <summary>
    /// Actor count plus a minimum width, so an empty group still takes up FormationMinWidth.
    /// </summary>
    public float GroupWidth { get { return mActors.Count + Cfg.FormationMinWidth; } }

    /// <summary>
    /// Returns a positive distance behind the anchor, mirroring the offsets that GetGroupStartX
    /// subtracts, with a random spread inside this group's own width. An index outside 1 to 3 gives
    /// 0.
    /// </summary>
    public virtual float GetRandomPointX()
	{
        float Xpos = 0;
		switch (mGroupIndex)
		{
            case 1:
                Xpos = Cfg.MinPlaneSpace + Random.Range(0, GroupWidth);
                break;
            case 2:
                float g1X = this.ActorGroupManager.Group1.GroupWidth + Cfg.FormationSpace;
                Xpos = Cfg.MinPlaneSpace + g1X + Random.Range(0, GroupWidth);
                break;
            case 3:
                float g1X2 = this.ActorGroupManager.Group1.GroupWidth + Cfg.FormationSpace;
                float g2X = this.ActorGroupManager.Group2.GroupWidth + Cfg.FormationSpace;
                Xpos = Cfg.MinPlaneSpace + g1X2 + g2X + Random.Range(0, GroupWidth);
                break;
        }
        return Xpos;
    }

    public virtual float GetLeftLimitX()
    {
        float width = GroupWidth;
        // The left and right limits are the group start minus and plus one GroupWidth.
        float pos = GetGroupStartX() - width;
        return pos;
    }

    public virtual float GetRightLimitX()
    {
        float width = GroupWidth;
        float pos = GetGroupStartX() + width;
        return pos;
    }

    /// <summary>
    /// Reads the camera again on every call and updates CameraX and StartX as a side effect. With
    /// isStart the anchor is the screen's left edge (camera x minus half the screen width);
    /// otherwise it is the camera centre. An index outside 1 to 3 gives 0.
    /// </summary>
    public virtual float GetGroupStartX(bool isStart = false)
    {
        CameraX = ActorGroupManager.StageManager.CameraController.transform.position.x;
        StartX = CameraX - Cfg.HalfScreenUnitsWidth;

        float pointX = isStart == true ? StartX : CameraX;

        float xPos = 0;
        switch (mGroupIndex)
        {
            case 1:
                xPos = pointX - Cfg.MinPlaneSpace;
                break;
            case 2:
                float g1X = this.ActorGroupManager.Group1.GroupWidth + Cfg.FormationSpace;
                xPos = pointX - Cfg.MinPlaneSpace - g1X;
                break;
            case 3:
                float g1X2 = this.ActorGroupManager.Group1.GroupWidth + Cfg.FormationSpace;
                float g2X = this.ActorGroupManager.Group2.GroupWidth + Cfg.FormationSpace;
                xPos = pointX - Cfg.MinPlaneSpace - g1X2 - g2X;
                break;
        }

        return xPos;
    }

	/// <summary>
	/// Tallies the surviving non-summoned actors by config id and saves them as the group's new
	/// unit counts. Losses are computed against the previous counts first. For example, a saved
	/// Group1 of {10101: 3} with two survivors gives DeadActors1 {10101: 1}, and Group1 becomes
	/// {10101: 2}. If all three die, DeadActors1 becomes {10101: 3} and Group1 becomes empty.
	/// </summary>
	public void SaveGroupInfo()
	{
        List<GroupInfo> group = new List<GroupInfo>();
		foreach (var actor in this.mActors)
		{
            // Summoned actors are left out, so they are never saved as part of the formation.
            if (actor.isSummonActor)
                continue;

            GroupInfo info = group.Find((o) => o.configId == actor.ConfigID);
            if (info != null)
                info.count++;
			else
                group.Add(new GroupInfo() { configId = actor.ConfigID, count = 1 });
		}

        Dictionary<int, int> battleGroup = null;
        Dictionary<int, int> deadGroup = null;
		switch (this.mGroupIndex)
		{
            case 1:
                battleGroup = PlayerData.Battle.Group1;
                deadGroup = PlayerData.DeadActors1;
                break;
            case 2:
                battleGroup = PlayerData.Battle.Group2;
                deadGroup = PlayerData.DeadActors2;
                break;
            case 3:
                battleGroup = PlayerData.Battle.Group3;
                deadGroup = PlayerData.DeadActors3;
                break;
		}

        // With an unknown group index the saved data is left untouched.
        if(battleGroup == null || deadGroup == null)
		{
            Debug.LogError("invalid group number=" + this.mGroupIndex);
            return;
        }

        // Cleared first so repeated calls don't fail on duplicate keys when Add runs.
        deadGroup.Clear();
        foreach (var unit in battleGroup)
		{
            int id = unit.Key;
            int count = 0;
            GroupInfo info = group.Find((o) => o.configId == unit.Key);
            if (info != null)
			{
                //현재 전투 유닛 - 마지막 스테이지 유닛 = 이번 스테이지에서 죽은 유닛
                count = unit.Value - info.count;
            }
			else 
			{
                //현재 전투 유닛 = 이번 스테이지에서 죽은 유닛
                count = unit.Value;
			}
			// Configs with no losses are left out of the dead map.
			if (count != 0)
				deadGroup.Add(id, count);
		}

        // Overwritten only after the losses are computed, because the loss step reads the old
        // counts. Nothing is written to storage here.
        battleGroup.Clear();
        foreach (var info in group)
        {
            battleGroup.Add(info.configId, info.count);
        }
	}
}

/*
 * Implements a combat unit on the player, Evil or neutral side: it loads its stats from the 角色
 * config row at Awake, and InitializeActor later sizes its hit shape from the CharacterController
 * and applies effect levels. Effect levels come from player training or from the current stage's
 * 特效 string. Per-frame logic lives in subclasses, which call back into the helpers here for target
 * search, cooldown checks, pickups, screen-limit checks and hit geometry. The helpers share the
 * stage manager, the cooldown timestamps and the mTargetObjs list that FindTargets fills and
 * GetTarget/SetTarget read. Damage from ApplyDamage and ExplodeDamage goes through
 * ChangeCurrentHp. InitStageData (or the StageManager setter) must run before InitializeActor,
 * because the Evil branch and the summon icon both read the stage manager.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;

public class Actor : AttackableObject
{

    #region Config Data

    /// <summary>
    /// Row key into ConfigTables.角色, read by Awake through InitData; if the key is missing, the
    /// other serialized values keep their inspector settings.
    /// </summary>
    [SerializeField]
    private int m_ConfigID;
    [SerializeField]
    private float m_Gravity;
    [SerializeField]
    private float m_EngageRange;
    [SerializeField]
    private float m_AtkRadius;
    [SerializeField]
    private float m_AtkValue;
    [SerializeField]
    private float m_ForceValue;
    [SerializeField]
    private float m_AtkCD;
    [SerializeField]
    private float m_SkillCD;
    [SerializeField]
    private float m_Speed;
    [SerializeField]
    private float m_MaxSpeed;
    /// <summary>
    /// Scales Speed, MaxSpeed and GetActionTimeScale; SetAttribute overwrites it, and AddAgility
    /// clamps it to at least 1.
    /// </summary>
    [SerializeField]
    private float m_Agility;

    [SerializeField, Header("Side")]
    private Side m_Side;

    [HideInInspector]
    public List<AttackableObject> mTargetObjs = new List<AttackableObject>();

    [SerializeField, Header("躯干,用于中箭等效果")]
    private Transform m_BodyTransform;
    [SerializeField, Header("用于Buff等效果,不绑定骨骼")]
    private Transform m_BuffTransform;

    [HideInInspector]
    public float mDamageRadius = 8f;
    [SerializeField]
    private ActorBlood m_ActorBlood;

    /// <summary>
    /// Depth lane of this actor; for Evil actors InitializeActor either rolls it between the stage
    /// limits or copies the spawn z.
    /// </summary>
    private float mPointZ;
    /// <summary>
    /// Reaction-time bounds in seconds, converted from the millisecond pair in the config row by
    /// InitData.
    /// </summary>
    private float mMinWaitTime;
    private float mMaxWaitTime;
    /// <summary>
    /// Time.time stamps of the last attack and skill; IsAttackTime and IsSkillTime measure elapsed
    /// time against AtkCD and SkillCD.
    /// </summary>
    private float mAtkTimeOut;
    private float mSkillTimeOut;
    /// <summary>
    /// Start of the ten-second half-cooldown window set by HaflCDTimeOut; the initial
    /// float.MinValue keeps Time.time minus it far above 10, so no window is active until that
    /// call.
    /// </summary>
    private float mIsHalfCDTimeOut = float.MinValue;

    private ConfigData.角色Data actorData;

    /// <summary>
    /// When true, Evil actors get a random z lane on initialization; otherwise they keep their
    /// placed z.
    /// </summary>
    [SerializeField]
    private bool m_IsRandomZ = true;

    //游戏结束
    private bool mIsGameOver;

    /// <summary>
    /// Cached lazily by ShowDamageAni on the first hit.
    /// </summary>
    private MeshRenderer meshRenderer;

    [HideInInspector]
    public bool isShowSummonIcon;

    [HideInInspector]
    public bool isSummonActor;

    public ActorBlood ActorBlood
    {
        get
        {
            return m_ActorBlood;
        }
    }

    public int ConfigID
    {
        get
        {
            return m_ConfigID;
        }
    }

    public float Gravity
    {
        get
        {
            return m_Gravity;
        }
    }

    public float EngageRange
    {
        get
        {
            return m_EngageRange;
        }
    }

    public float AtkRadius
    {
        get
        {
            return m_AtkRadius;
        }
    }

    public float AtkValue
    {
        get
        {
            return m_AtkValue;
        }
    }

    public float AtkCD
    {
        get
        {
            // Effective cooldown shrinks with agility: raw 2 s at agility 50 gives a scale of 1.5,
            // so 2 / 1.5 ≈ 1.33 s. The setter stores the raw value without scaling.
            return m_AtkCD / GetActionTimeScale(1);
        }

        set
        {
            m_AtkCD = value;
        }
    }

    public float SkillCD
    {
        get
        {
            return m_SkillCD;
        }

        set
        {
            m_SkillCD = value;
        }
    }

    public float ForceValue
    {
        get
        {
            return m_ForceValue;
        }
    }

    public float Speed
    {
        get
        {
            // Agility adds 0.2% per point: base 5 with agility 50 gives 5 + 5 × 0.1 = 5.5.
            return m_Speed + m_Speed * (m_Agility * .002f);
        }
    }

    public float MaxSpeed
    {
        get
        {
            // Agility adds 0.4% per point here, twice the rate of Speed: base 10 with agility 50
            // gives 12.
            return m_MaxSpeed + m_MaxSpeed * (m_Agility * .004f);
        }
    }

    public float PointZ
    {
        get
        {
            return mPointZ;
        }

        set
        {
            mPointZ = value;
        }
    }

    public Side mSide
    {
        get
        {
            return m_Side;
        }
    }

    public bool IsGameOver
    {
        get
        {
            return mIsGameOver;
        }

        set
        {
            mIsGameOver = value;
        }
    }

    #endregion
    #region Common Data

    /// <summary> 角色控制组件 </summary>
    private CharacterController characterController;

    /// <summary> 关卡控制 </summary>
    private StageManager mStageManager;

    /// <summary> 军团控制 </summary>
    private ActorGroup mActorGroup;

    #endregion
    #region Life Cycle

    // 初始化
    public void Awake()
    {
        // Runs before InitializeActor, so the config stats are in place when effect levels are
        // added on top of them.
        InitData(ConfigID);

        if (m_ActorBlood != null)
        {
            // The blood bar stays hidden until InitializeActor hands it this actor.
            m_ActorBlood.gameObject.SetActive(false);
        }
    }

    public void WakeUp() { }

    public CharacterController CharacterController
    {
        get
        {
            return characterController;
        }
    }

    public Transform BodyTransform
    {
        get
        {
            return m_BodyTransform;
        }
    }

    public float AtkTimeOut
    {
        get
        {
            return mAtkTimeOut;
        }
        set
        {
            //处于半CD状态(10秒内)时，提前一半攻击CD
            if ((Time.time - mIsHalfCDTimeOut) <= 10)
            {
                // During the window, the stored stamp is moved back by half the effective
                // cooldown, so the next attack is ready after half of AtkCD. For example, with
                // AtkCD 2 and a stamp at T, the next attack is ready at T + 1.
                value -= AtkCD * 0.5f;
            }
            mAtkTimeOut = value;
        }
    }

    public float SkillTimeOut
    {
        get
        {
            return mSkillTimeOut;
        }
        set
        {
            //处于半CD状态(10秒内)时，提前一半技能CD
            if ((Time.time - mIsHalfCDTimeOut) <= 10)
            {
                // Same halving as AtkTimeOut, but it uses SkillCD, which is not scaled by agility.
                value -= SkillCD * 0.5f;
            }
            mSkillTimeOut = value;
        }
    }

    public StageManager StageManager
    {
        get
        {
            return mStageManager;
        }

        set
        {
            mStageManager = value;
        }
    }

    public ActorGroup ActorGroup
    {
        get
        {
            return mActorGroup;
        }

        set
        {
            mActorGroup = value;
        }
    }

    /// <summary>
    /// Finishes setup once the stage is known. The collision size comes from the controller scaled
    /// by the absolute transform scale, so a mirrored sprite with negative x scale still gets a
    /// positive radius.
    /// </summary>
    protected void InitializeActor(Side _side)
    {
        this.characterController = GetComponent<CharacterController>();

        float scaleX = Mathf.Abs(transform.localScale.x);
        float scaleY = Mathf.Abs(transform.localScale.y);
        // Radius and height feed Radius and Height in AttackableObject, which every collision test
        // below uses.
        InitAttackableObject(characterController.radius * scaleX, characterController.height * scaleY, characterController.radius * scaleX, _side);

        // Needs the stage's object pool, so the stage manager must already be assigned.
        ShowSummonIcon();

        if (m_ActorBlood != null)
        {
            m_ActorBlood.Init(this);
        }
        if (_side == Side.Player)
        {
            // Player units take every trained effect; Attribute ignores those whose target actor
            // id differs from ConfigID.
            foreach (var kvp in PlayerData.Training.EffectLevels)
            {
                Attribute(kvp.Key, kvp.Value);
            }
        }
        else if (_side == Side.Evil)
        {
            if (m_IsRandomZ)
            {
                // The lane is rolled between the stage's back and front limits, and the transform
                // is moved onto it.
                float pointZ = Random.Range(StageManager.BackLimitation, StageManager.FrontLimitation);
                PointZ = pointZ;
                transform.position = new Vector3(transform.position.x, transform.position.y, pointZ);
            }
            else
            {
                PointZ = transform.position.z;
            }
            //读取关卡里特效Id和特效等级
            int stageId = mStageManager.StageId;
            //读取关卡表
            if (!ConfigTables.关卡.Items.ContainsKey(stageId))
            {
                Debug.LogError("关卡配置表里没有这个关卡ID:" + stageId);
                return;
            }
            // Expected format is "id,level" pairs separated by '#'; the string "0" means the stage
            // adds no effects.
            string attributeStr = ConfigTables.关卡.Items[stageId].特效;
            if (attributeStr == "0")
            {
                return;
            }
            string[] attributes = attributeStr.Split('#');
            for (int i = 0; i < attributes.Length; i++)
            {
                string[] attributeInfo = attributes[i].Split(',');
                int _effectId = 0;
                int _effectLv = 0;
                // A malformed pair logs and stops, so pairs after it are not applied, while
                // earlier pairs stay applied.
                if (!int.TryParse(attributeInfo[0], out _effectId) || !int.TryParse(attributeInfo[1], out _effectLv))
                {
                    Debug.LogError("关卡配置表里特效信息配置不对，关卡ID:" + stageId);
                    return;
                }
                Attribute(_effectId, _effectLv);
            }
        }
    }

    /// <summary>
    /// 给角色赋值训练成就属性
    /// </summary>
    public void Attribute(int effectId, int effectLv)
    {
        // Applies one effect level to this actor only if the effect row's actor column parses to
        // an integer equal to ConfigID.
        if (!ConfigTables.特效.Items.ContainsKey(effectId))
        {
            Debug.LogError("特效配置表里没有这个ID:" + effectId);
            return;
        }
        string suitActor = ConfigTables.特效.Items[effectId].适用角色;
        int actorId = 0;
        if (!int.TryParse(suitActor, out actorId))
        {
            Debug.LogError("特效配置表里适用角色id不对，特效ID:" + effectId);
            return;
        }
        if (ConfigID == actorId)
        {
            string formulaStr = ConfigTables.特效.Items[effectId].公式;
            // The level is the formula's only input; the result is routed by the last five digits
            // of the id, so an id of 201011 reaches SetAttribute as 1011.
            double result = FormulaExcuter.ExcuteFormula(formulaStr, new double[] { effectLv });
            SetAttribute(effectId % 100000, result);
        }
    }
    #endregion

    #region InitValues

    /// <summary>
    /// 初始化角色表数据
    /// </summary>
    public void InitData(int _id)
    {
        //读取角色配置表数据
        if (ConfigTables.角色.Items.ContainsKey(_id))
        {
            // Missing rows log and leave every serialized stat unchanged, including the
            // reaction-time bounds.
            actorData = ConfigTables.角色.Items[_id];
        }
        else
        {
            Debug.LogError("角色id错误, 配置表中找不到id = " + _id + " 的角色");
            return;
        }
        m_Gravity = Cfg.Gravity;
        m_EngageRange = actorData.警戒距离;
        m_AtkRadius = actorData.攻击距离;
        m_AtkValue = actorData.攻击力;
        m_ForceValue = actorData.力量;
        m_Speed = actorData.移动速度;
        m_MaxSpeed = actorData.最大移动速度;

        //攻击CD处理
        m_AtkCD = 2f;
        
        InitActorProperties(actorData.生命值, actorData.免伤, actorData.重量);

        //角色自身反应时间赋值
        if (actorData.反应时间区间 == "0")
        {
            mMinWaitTime = 0;
            mMaxWaitTime = 0;
        }
        else
        {
            // Expects two comma-separated millisecond values: "300,800" gives 0.3 to 0.8 s. A
            // value that fails to parse logs, and its bound is left at 0.
            string[] strs = actorData.反应时间区间.Split(',');
            if (!float.TryParse(strs[0], out mMinWaitTime))
            {
                Debug.LogError("角色表，反应时间区间错误，角色ID = " + actorData.编号);
            }
            mMinWaitTime = mMinWaitTime * 0.001f;
            if (!float.TryParse(strs[1], out mMaxWaitTime))
            {
                Debug.LogError("角色表，反应时间区间错误，角色ID = " + actorData.编号);
            }
            mMaxWaitTime = mMaxWaitTime * 0.001f;
        }
    }
    #endregion

    /// <summary>
    /// 每局游戏开始时进行初始化（除必要的单例数据外，每局游戏请时记得重新初始化）
    /// </summary>
    public virtual List<Actor> InitStageData(StageManager _stageManager)
    {
        // The base version only stores the stage manager and returns an empty list; subclasses are
        // virtual and can add actors.
        mStageManager = _stageManager;
        List<Actor> actorList = new List<Actor>();

        return actorList;
    }

    #region Update

    public void Update()
    {
        // Buffs tick every frame even on dead or game-over actors, since no state is checked
        // first.
        UpdateBuff();
    }

    #endregion
    #region Helpers
    /// <summary>
    /// 碰撞检测
    /// </summary>
    public static bool IsCollided(Actor actor1, Actor actor2)
    {
        if (actor1.dead || actor2.dead)
        {
            return false;
        }

        //Y轴不在范围内
        Vector3 diff = actor2.transform.position - actor1.transform.position;
        // A check is made on each side: actor2 must not start at or above actor1's top, and actor1
        // must not start at or above actor2's top.
        if (diff.y >= actor1.Height || -diff.y >= actor2.Height)
        {
            return false;
        }

        //球形碰撞检测
        float radiusSum = actor2.Radius + actor1.Radius;
        if (diff.sqrMagnitude <= radiusSum * radiusSum)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Tests whether a rider sweeping from startPoint to endPoint along x hits this actor, using
    /// only x and the mid-height of the sweep.
    /// </summary>
    public bool IsStrook(Vector3 startPoint, Vector3 endPoint, float riderRadius, float riderHeight)
    {
        if (dead)
        {
            return false;
        }

        float diffX = endPoint.x - startPoint.x;
        float myDiffX = transform.position.x - startPoint.x;
        // Rejects actors on the opposite side of the start from the direction of travel. For
        // example, from x 0 to 10, an actor at −0.5 gives a negative product and is skipped.
        if (myDiffX * diffX < 0f)
        {
            return false;
        }

        //Y轴不在范围内
        float diffY = (startPoint.y + endPoint.y) * .5f - transform.position.y;
        if (diffY >= riderHeight || -diffY >= riderHeight)
        {
            return false;
        }

        float radius = Radius + riderRadius;
        //加上单方向检测,确保Actor不会僵直
        float maxX = diffX >= 0f ? endPoint.x + radius : startPoint.x + radius;
        float minX = diffX >= 0f ? startPoint.x - radius : endPoint.x - radius;
        if (transform.position.x >= minX && transform.position.x <= maxX)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true and calls ActorGoBack when the actor is dead, outside the group's x limits, or
    /// outside the camera's half width. The flag passed is true only when the actor is still on
    /// screen.
    /// </summary>
    public bool IsFallBehind(bool isLimitX = true)
    {
        if (dead)
        {
            return true;
        }

        bool limitX = false;
        if (isLimitX)
        {
            limitX = transform.position.x < ActorGroup.GetLeftLimitX()
            || transform.position.x > ActorGroup.GetRightLimitX();
        }

        // Measures from the camera center to the actor's x minus its radius; being either too far
        // behind or too far ahead counts as off screen.
        bool outOfScreen = Mathf.Abs(mStageManager.CameraController.transform.position.x - transform.position.x - Radius) > Cfg.HalfScreenUnitsWidth;

        if (limitX || outOfScreen)
        {
            ActorGoBack(!outOfScreen);
            return true;
        }

        return false;
    }

    public bool IsCrossBorder()
    {
        if (Side != Side.Player)
        {
            return false;
        }
        // While the camera scrolls the check is skipped, so soldiers can run ahead during the
        // move.
        if (StageManager.CameraController.States == CameraController.CameraStates.Moving)
        {
            return false;
        }
        if (transform.position.x > StageManager.CameraController.transform.position.x)
        {
            ActorGoBack(false);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only player units pick up bonuses. Gold and unused entries are skipped, and the first
    /// successful pick returns, so at most one bonus is taken per call.
    /// </summary>
    public bool CheckBonus()
    {
        if (Side != Side.Player)
        {
            return false;
        }

        List<Bonus> bonuses = mStageManager.Bonuses;
        Vector3 currentPos = transform.position;
        float x1 = currentPos.x - Radius;
        float x2 = currentPos.x + Radius;
        float y1 = currentPos.y;
        float y2 = currentPos.y + Height;
        // Walks from the end of the list, which keeps the indices still to visit stable if picking
        // changes the list's tail.
        for (int i = bonuses.Count - 1; i >= 0; --i)
        {
            Bonus bonus = bonuses[i];
            if (bonus.Type == Bonus.BonusType.Gold || bonus.States == Bonus.BonusStates.Unused)
            {
                continue;
            }

            //士兵的拾取方式为覆盖式检测,防止很多时候拾取不到道具
            if (bonus.IsSoldierCollided(x1, y1, x2, y2) && bonus.Pick(this))
            {
                //播放拾取动作
                PlayAni_PickUp();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Checks every airdrop whose target side matches this actor; a hit applies the effect and
    /// removes the airdrop from the stage list.
    /// </summary>
    public void CheckAirdrops()
    {
        List<Airdrop> airdrops = mStageManager.Airdrops;
        Vector3 currentPos = transform.position;
        float x1 = currentPos.x - Radius;
        float x2 = currentPos.x + Radius;
        float y1 = currentPos.y;
        float y2 = currentPos.y + Height;
        // Backward iteration keeps the indices still to visit valid when entry i is swap-removed.
        for (int i = airdrops.Count - 1; i >= 0; --i)
        {
            Airdrop airdrop = airdrops[i];
            if (airdrop.States == Airdrop.AirdropStates.Unused)
            {
                continue;
            }
            if (airdrop.PickTarget == Airdrop.PickTargets.Soldiers && Side != Side.Player)
            {
                continue;
            }
            if (airdrop.PickTarget == Airdrop.PickTargets.Enemies && Side != Side.Evil)
            {
                continue;
            }
            if (airdrop.IsCollided(x1, y1, x2, y2, this))
            {
                airdrop.DoEffect(this);
                Helper.SwapRemoveAt(airdrops, i);
            }
        }
    }

    public float GetHitForce(float _force)
    {
        // Heavier actors get less push: a force of 20 on weight 10 gives 2.
        return _force / Weight;
    }

    public Vector3 GetCameraPosition
    {
        get
        {
            return StageManager.CameraController.transform.position;
        }
    }

    /// <summary>
    /// Returns −1 when the target is null, dead or not valid per PositionIsTrue, so callers must
    /// test for −1 before comparing ranges.
    /// </summary>
    public float GetTargetDistance(AttackableObject _targetObj)
    {
        if (_targetObj == null || _targetObj.dead)
        {
            return -1;
        }
        if (!PositionIsTrue(_targetObj, mSide))
        {
            return -1;
        }

        return (this.transform.position - _targetObj.transform.position).magnitude;
    }

    /// <summary>
    /// Same rules as GetTargetDistance but squared, which avoids a square root; −1 still marks an
    /// invalid target.
    /// </summary>
    public float GetTargetDistanceSqr(AttackableObject _targetObj)
    {
        if (_targetObj == null || _targetObj.dead)
        {
            return -1;
        }
        if (!PositionIsTrue(_targetObj, mSide))
        {
            return -1;
        }

        return (this.transform.position - _targetObj.transform.position).sqrMagnitude;
    }

    /// <summary>
    /// 矫正角色的位置
    /// </summary>
    public void CorrectPosition()
    {
        // Clamps z: below FrontLimitation it snaps to FrontLimitation; otherwise, above
        // BackLimitation it snaps to BackLimitation.
        if (transform.position.z < StageManager.FrontLimitation)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, StageManager.FrontLimitation);
        }
        else if (transform.position.z > StageManager.BackLimitation)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, StageManager.BackLimitation);
        }
    }

    /// <summary>
    /// 获得最大攻击距离
    /// </summary>
    public float MaxAtkDistance(AttackableObject _targetObj, float atkRadius = -1)
    {
        if (atkRadius == -1)
        {
            atkRadius = AtkRadius;
        }
        return Radius + _targetObj.Radius + atkRadius;
    }

    /// <summary>
    /// 是否在攻击半径内
    /// </summary>
    public bool IsAtkRadius(AttackableObject _targetObj, float atkRadius = -1)
    {
        if (atkRadius == -1)
        {
            atkRadius = AtkRadius;
        }
        // Compared squared: with a reach of 3, a target is in range when its squared distance is 9
        // or less. The −1 sentinel from an invalid target always fails.
        float distanceSqr = GetTargetDistanceSqr(_targetObj);
        float maxDistance = MaxAtkDistance(_targetObj, atkRadius);

        if (distanceSqr != -1 && distanceSqr <= maxDistance * maxDistance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 角色死亡掉落
    /// </summary>
    public void CreateBonus()
    {
        // Zero means this actor drops nothing; any other value must be a key of the 掉落组 table.
        int groupId = actorData.金币掉落;
        if (groupId == 0)
        {
            return;
        }

        string[] temp = ConfigTables.掉落组.Items[groupId].掉落组.Split(';');
        Dictionary<int, int> goods = new Dictionary<int, int>();
        int totalWeight = 0;

        for (int i = 0; i < temp.Length; i++)
        {
            // Each ';' entry is "id,weight". Unparseable entries log and are skipped, zero weights
            // are dropped, and only the first occurrence of a repeated id counts.
            string[] prop = temp[i].Split(',');
            int id;
            if (!int.TryParse(prop[0], out id))
            {
                Debug.LogError("掉落组配置错误, 无法解析道具id, 组id = " + groupId + ", id = " + prop[0]);
                continue;
            }
            int weight;
            if (!int.TryParse(prop[1], out weight))
            {
                Debug.LogError("掉落组配置错误, 无法解析道具权重, 组id = " + groupId + ", weight = " + prop[1]);
                continue;
            }
            if (weight == 0 || goods.ContainsKey(id))
            {
                continue;
            }
            totalWeight += weight;
            goods.Add(id, weight);
        }

        if(totalWeight == 0)
        {
            return;
        }

        //权重算法
        int value = Random.Range(0, totalWeight);
        int randomBonusId = 0;
        foreach(var id in goods.Keys)
        {
            randomBonusId = id;
            int weight = goods[id];
            value -= weight;
            if(value < 0)
            {
                break;
            }
        }

        // Id 0 drops nothing.
        if(randomBonusId == 0)
        {
            return;
        }

        //金币先临时处理
        if(randomBonusId <= 10 && randomBonusId != 1)
        {
            int count = Random.Range(2, randomBonusId + 1);
            float radianOffset = 120f / (count + 1f);
            for(int i = 0; i < count; ++i)
            {
                float radian = 150f - radianOffset * i;
                var bonus = mStageManager.ObjectPool.CreateBonus(1);
                // Bonuses start at the top of the actor on the z = 0 plane, and the stage
                // reference is passed on to them.
                bonus.Show(new Vector3(transform.position.x, transform.position.y + Height, 0), radian, StageManager);
            }
            return;
        }

        // Any other id spawns one bonus launched at a random angle between 60 and 120; a null
        // result from the pool skips the drop.
        float randomRadian = Random.Range(60f, 120f);
        var tb = mStageManager.ObjectPool.CreateBonus(randomBonusId);
        if(tb != null)
        {
            tb.Show(new Vector3(transform.position.x, transform.position.y + Height, 0), randomRadian, StageManager);
        }
    }

    /// <summary>
    /// 获得角色的反应时间
    /// </summary>
    /// <returns></returns>
    public float GetRangeWaitTime()
    {
        // Float Random.Range with both bounds at 0 (a "0" config) always returns 0.
        return Random.Range(mMinWaitTime, mMaxWaitTime);
    }

    /// <summary>
    /// 攻击命中目标之后创建的数据
    /// </summary>
    /// <param name="_force"></param>
    /// <returns></returns>
    public GotHitData GetApplyHitData(float _force)
    {
        // Forces below a fifth of the weight cause no knockback while the actor is alive: at
        // weight 10, any |force| under 2 returns null.
        if (Mathf.Abs(_force) < Weight * 0.2f && CurrentHp > 0f)
        {
            return null;
        }
        return new GotHitData
        {
            force = _force,
            radian = _force > 0f ? Mathf.PI * 0.25f : Mathf.PI * 0.75f
        };
    }

    /// <summary>
    /// 爆炸影响到角色的特效数值
    /// </summary>
    /// <param name="_force"></param>
    /// <param name="explosionPoint"></param>
    /// <returns></returns>
    public GotHitData GetExplodeHitData(float _force, Vector3 explosionPoint)
    {
        // Same knockback threshold as GetApplyHitData.
        if (Mathf.Abs(_force) < Weight * 0.2f && CurrentHp > 0f)
        {
            return null;
        }
        GotHitData hitData = new GotHitData();
        hitData.force = _force;
        Vector3 diff = transform.position - explosionPoint;
        // The knockback angle points from the explosion to the actor, so an explosion directly
        // below launches it straight up.
        hitData.radian = Mathf.Atan2(diff.y, diff.x);
        return hitData;
    }

    /// <summary>
    /// 角色是否处于可攻击状态
    /// </summary>
    public bool IsAttackTime
    {
        get
        {
            // Reads the stamp after any half-cooldown adjustment; since AtkCD depends on agility,
            // raising agility can make an attack ready sooner.
            return Time.time - AtkTimeOut >= AtkCD;
        }
    }

    /// <summary>
    /// 角色是否处于可释放技能状态
    /// </summary>
    public bool IsSkillTime
    {
        get
        {
            // A stamp of 0 counts as never used, so the first skill is always available.
            return SkillTimeOut == 0 || Time.time - SkillTimeOut >= SkillCD;
        }
    }

    public void ShowBuffIcon(BuffTypes _type)
    {
        mStageManager.ObjectPool.CreateBuffIcon(_type, m_BuffTransform);
    }

    public void ShowSummonIcon()
    {
        // Spawns the icon at the buff anchor once, then clears the flag so later calls do nothing.
        if (isShowSummonIcon)
        {
            mStageManager.ObjectPool.CreateSummonIcon(m_BuffTransform);
            isShowSummonIcon = false;
        }
    }

    public void SetBloodImg()
    {
        if (m_ActorBlood == null)
        {
            return;
        }

        m_ActorBlood.SetBloodImg(CurrentHp, Hp);
    }

    /// <summary>
    /// 获取时间增幅
    /// </summary>
    /// <param name="_nowScale"></param>
    /// <returns></returns>
    public float GetActionTimeScale(float _nowScale = 1f)
    {
        return m_Agility * 0.01f * _nowScale + _nowScale;
    }

    /// <summary>
    /// Ignores hits on dead or invincible actors, zero damage and game-over. Death is reported to
    /// the source and counted, but dead is not set here.
    /// </summary>
    private void ChangeCurrentHp(uint damage, AttackableObject source)
    {
        if (dead || invincible || damage == 0 || IsGameOver)
        {
            return;
        }

        //计算护甲
        float realDamage = damage - Armor;
        if (realDamage < 0f)
        {
            realDamage = 1;
        }

        //计算生命值
        CurrentHp -= realDamage;

        SetBloodImg();

        //伤害动画
        ShowDamageAni();

        //死亡检查
        if (CurrentHp <= 0)
        {
            // Explosion damage passes a null source, so those kills credit nobody, but an Evil
            // death still counts toward KillEnemyCount.
            if (source != null)
            {
                source.TargetDead(this);
            }

            //统计杀敌数量
            if (Side == Side.Evil)
            {
                StageManager.KillEnemyCount++;
            }
        }
    }

    /// <summary>
    /// 概率是否触发
    /// </summary>
    public bool IsTriggering(float _value)
    {
        //判断是否暴击
        float valueNum = Random.Range(0f, 1f);
        // Random.Range with floats includes both ends, so 0.25 fires about a quarter of the time
        // and any value of 1 or more always fires.
        if (valueNum <= _value)
        {
            return true;
        }
        return false;
    }

    public void ShowDamageAni()
    {
        if (meshRenderer == null)
        {
            meshRenderer = GetComponent<MeshRenderer>();
            if (meshRenderer == null) return;
        }

        // Switches the material to the Spine fill shader and flashes it white at fill 0.6, then
        // after 0.1 s fades the fill to 0 over 0.2 s.
        meshRenderer.material.shader = Shader.Find("Spine/Skeleton Fill");
        meshRenderer.material.SetFloat("_FillPhase", 0.6f);
        meshRenderer.material.SetColor("_FillColor", new Color(1, 1, 1));

        var seq = DOTween.Sequence();
        seq.AppendInterval(0.1f);
        seq.Append(meshRenderer.material.DOFloat(0f, "_FillPhase", 0.2f));
    }

    /// <summary>
    /// 寻找目标
    /// </summary>
    /// <param name="_range"></param>
    /// <param name="_ratio"></param>
    /// <param name="_count"></param>
    public void FindTargets(float _range, float _ratio = 0f, int _count = 1, bool _isNeutral = false)
    {
        // Scores targets within range plus own radius by distance from an ideal ring at range ×
        // ratio, then keeps the best _count. A ratio of 0 means nearest first.
        if (_count <= 0)
        {
            _count = 1;
        }
        List<AttackableObject> targets = new List<AttackableObject>();
        Vector3 myPosition = transform.position;
        float radius = _range;
        radius += Radius;
        //寻找敌人
        if (Side == Side.Player)
        {
            // Candidates depend on side: Player sees enemies, Evil sees soldiers and the plane,
            // and Neutral sees soldiers, enemies and the plane. Neutrals are added only on
            // request, and never for Neutral actors.
            foreach (var enemy in StageManager.Enemies)
            {
                targets.Add(enemy);
            }
            //是否寻找中立物
            if (_isNeutral)
            {
                foreach (var neutral in StageManager.Neutrals)
                {
                    targets.Add(neutral);
                }
            }
        }
        else if (Side == Side.Evil)
        {
            var soldierList = StageManager.ActorGroupManager.GetActorList();
            foreach (var soldier in soldierList)
            {
                targets.Add(soldier);
            }
            //是否寻找中立物
            if (_isNeutral)
            {
                foreach (var neutral in StageManager.Neutrals)
                {
                    targets.Add(neutral);
                }
            }
            targets.Add(StageManager.Plane);
        }
        else if (Side == Side.Neutral)
        {
            var soldierList = StageManager.ActorGroupManager.GetActorList();
            foreach (var soldier in soldierList)
            {
                targets.Add(soldier);
            }
            foreach (var enemy in StageManager.Enemies)
            {
                targets.Add(enemy);
            }
            targets.Add(StageManager.Plane);
        }

        float radiusSqr = radius * radius;
        List<FindTargetInfo> eligibleTargets = new List<FindTargetInfo>();
        foreach (var target in targets)
        {
            // Targets not yet initialized are skipped like dead ones.
            if (target == null || target.dead || !target.IsInit)
            {
                continue;
            }
            if (!PositionIsTrue(target, Side))
            {
                continue;
            }
            float distanceSqr = ((myPosition - target.transform.position).sqrMagnitude);
            if (distanceSqr > radiusSqr)
            {
                continue;
            }
            FindTargetInfo info = new FindTargetInfo();
            info.target = target;
            //取比最优攻击距离大的第一个目标
            float distancRatio = Mathf.Abs(Mathf.Sqrt(distanceSqr) - radius * _ratio);
            info.distance = distancRatio;
            eligibleTargets.Add(info);
        }
        // Partial selection sort: only the first _count slots are ordered, and the sort is skipped
        // when the list already fits.
        if (eligibleTargets.Count > _count)
        {
            for (int i = 0; i < _count; ++i)
            {
                for (int j = i; j < eligibleTargets.Count; ++j)
                {
                    if (eligibleTargets[i].distance > eligibleTargets[j].distance)
                    {
                        FindTargetInfo tmp = eligibleTargets[i];
                        eligibleTargets[i] = eligibleTargets[j];
                        eligibleTargets[j] = tmp;
                    }
                }
            }
        }
        // Cleared even when nothing qualifies, so GetTarget then returns null.
        mTargetObjs.Clear();
        for (int i = 0; i < eligibleTargets.Count; ++i)
        {
            if (i == _count)
            {
                break;
            }
            mTargetObjs.Add(eligibleTargets[i].target);
        }
    }

    /// <summary>
    /// Compares the plane's squared center distance with EngageRange alone; unlike FindTargets, no
    /// radius is added.
    /// </summary>
    public bool PlaneInEngageRange()
    {
        Vector3 planePos = StageManager.Plane.transform.position;
        float distance = (planePos - transform.position).sqrMagnitude;
        if (distance <= EngageRange * EngageRange)
            return true;
        return false;
    }

    //气球
    public AttackableObject BalloonInEngageRange()
    {
        // Returns the first live balloon in list order within EngageRange plus own radius, not the
        // nearest one.
        float radius = EngageRange + Radius;
        float radiusSqr = radius * radius;
        List<AttackableObject> targets = StageManager.Enemies;
        Vector3 myPosition = transform.position;
        foreach (var target in targets)
        {
            //添加气球对象类
            if (!(target is EnemyBalloon))
            {
                continue;
            }
            if (target == null || target.dead || !target.IsInit)
            {
                continue;
            }
            //CharacterController的尺寸影响了我们,所以最好新搞了一个方法给士兵使用
            if (!BalloonPositionIsTrue(target, Side))
            {
                continue;
            }
            float distanceSqr = ((myPosition - target.transform.position).sqrMagnitude);
            if (distanceSqr > radiusSqr)
            {
                continue;
            }
            return target;
        }
        return null;
    }

    /// <summary>
    /// Same facing and screen-edge rules as PositionIsTrue, but without the height check, so
    /// balloons above the actor's head stay valid.
    /// </summary>
    private bool BalloonPositionIsTrue(AttackableObject _target, Side _side)
    {
        //身后目标不攻击
        if (_side == Side.Evil)
        {
            if (_target.transform.position.x > transform.position.x)
            {
                return false;
            }
        }
        if (_side == Side.Player)
        {
            if (_target.transform.position.x < transform.position.x)
            {
                return false;
            }
        }
        //屏幕右侧目标不攻击
        if (_target.transform.position.x - _target.Radius - StageManager.CameraController.transform.position.x > Cfg.HalfScreenUnitsWidth)
        {
            return false;
        }
        return true;
    }
    #endregion

    #region AttackableObject

    /// <summary>
    /// Both heal overloads refresh the blood bar after the base class changes CurrentHp.
    /// </summary>
    public override void Rescure(float _value)
    {
        base.Rescure(_value);
        if (m_ActorBlood != null)
        {
            m_ActorBlood.SetBloodImg(CurrentHp, Hp);
        }
    }

    public override void Rescure()
    {
        base.Rescure();

        if (m_ActorBlood != null)
        {
            m_ActorBlood.SetBloodImg(CurrentHp, Hp);
        }
    }

    public override void DestroyObj()
    {
        // Dead runs first so group or stage bookkeeping happens even on direct destruction.
        // Children are detached so parented arrows and icons survive the Destroy call.
        Dead();
        if (m_BodyTransform != null)
        {
            m_BodyTransform.DetachChildren();
        }
        if (m_BuffTransform != null)
        {
            m_BuffTransform.DetachChildren();
        }
        Destroy(gameObject);
    }

    public override void PushArrow(Arrow _arrow)
    {
        // Arrows stick by being parented to the body so they move with it; actors without a body
        // anchor hide the arrow instead.
        if (m_BodyTransform == null)
        {
            _arrow.Hide();
        }
        else
        {
            _arrow.transform.SetParent(m_BodyTransform);
        }
    }

    public override bool IsGrounded()
    {
        // Before InitAttackableObject has run the controller may not be fetched, so uninitialized
        // actors report not grounded.
        if (!IsInit)
        {
            return false;
        }
        return CharacterController.isGrounded;
    }

    public override void ApplyDamage(uint damage, AttackableObject source, float _force = 0)
    {
        // The force argument is not used here; knockback comes from GetApplyHitData instead.
        ChangeCurrentHp(damage, source);
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        ChangeCurrentHp(damage, null);
    }

    /// <summary>
    /// Segment test against the actor's rectangle, x in [x − Radius, x + Radius] and y in [y, y +
    /// Height]. Trivial rejections come first, then endpoint containment, then edge crossings.
    /// </summary>
    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint)
    {
        //进行X Y轴的 线段 与平面的矩形 相交检测，相对于上面的碰撞检测，计算量更小
        if (dead)
        {
            return false;
        }

        float minY = transform.position.y;
        float maxY = transform.position.y + Height;
        if ((startPoint.y < minY && endPoint.y < minY) || (startPoint.y > maxY && endPoint.y > maxY))
        {
            return false;
        }
        float minX = transform.position.x - Radius;
        float maxX = transform.position.x + Radius;
        if ((startPoint.x < minX && endPoint.x < minX) || (startPoint.x > maxX && endPoint.x > maxX))
        {
            return false;
        }
        if (startPoint.x >= minX && startPoint.x <= maxX && startPoint.y <= maxY && startPoint.y >= minY)
        {
            return true;
        }
        if (endPoint.x >= minX && endPoint.x <= maxX && endPoint.y <= maxY && endPoint.y >= minY)
        {
            return true;
        }
        // Returns the result for the first edge the segment straddles, tried in the order left,
        // right, then top; the bottom edge is never tested.
        if ((startPoint.x <= minX && endPoint.x >= minX) || (startPoint.x >= minX && endPoint.x <= minX))
        {
            return MathHelper.SegmentsIntersect2(startPoint, endPoint, new Vector2(minX, minY), new Vector2(minX, maxY));
        }
        if ((startPoint.x <= maxX && endPoint.x >= maxX) || (startPoint.x >= maxX && endPoint.x <= maxX))
        {
            return MathHelper.SegmentsIntersect2(startPoint, endPoint, new Vector2(maxX, minY), new Vector2(maxX, maxY));
        }
        if ((startPoint.y <= maxY && endPoint.y >= maxY) || (startPoint.y >= maxY && endPoint.y <= maxY))
        {
            return MathHelper.SegmentsIntersect2(startPoint, endPoint, new Vector2(minX, maxY), new Vector2(maxX, maxY));
        }
        return false;
    }

    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, ref bool shootShield)
    {
        // This overload reports no shield hit for actors and otherwise matches the overload above.
        shootShield = false;

        //进行X Y轴的 线段 与平面的矩形 相交检测，相对于上面的碰撞检测，计算量更小
        if (dead)
        {
            return false;
        }

        float minY = transform.position.y;
        float maxY = transform.position.y + Height;
        if ((startPoint.y < minY && endPoint.y < minY) || (startPoint.y > maxY && endPoint.y > maxY))
        {
            return false;
        }
        float minX = transform.position.x - Radius;
        float maxX = transform.position.x + Radius;
        if ((startPoint.x < minX && endPoint.x < minX) || (startPoint.x > maxX && endPoint.x > maxX))
        {
            return false;
        }
        if (startPoint.x >= minX && startPoint.x <= maxX && startPoint.y <= maxY && startPoint.y >= minY)
        {
            return true;
        }
        if (endPoint.x >= minX && endPoint.x <= maxX && endPoint.y <= maxY && endPoint.y >= minY)
        {
            return true;
        }
        if ((startPoint.x <= minX && endPoint.x >= minX) || (startPoint.x >= minX && endPoint.x <= minX))
        {
            return MathHelper.SegmentsIntersect2(startPoint, endPoint, new Vector2(minX, minY), new Vector2(minX, maxY));
        }
        if ((startPoint.x <= maxX && endPoint.x >= maxX) || (startPoint.x >= maxX && endPoint.x <= maxX))
        {
            return MathHelper.SegmentsIntersect2(startPoint, endPoint, new Vector2(maxX, minY), new Vector2(maxX, maxY));
        }
        if ((startPoint.y <= maxY && endPoint.y >= maxY) || (startPoint.y >= maxY && endPoint.y <= maxY))
        {
            return MathHelper.SegmentsIntersect2(startPoint, endPoint, new Vector2(minX, maxY), new Vector2(maxX, maxY));
        }
        return false;
    }

    /// <summary>
    /// Broad phase against the caller's bounding box, then narrow phase on the squared distance
    /// from the actor's mid-body point to the segment.
    /// </summary>
    public override bool IsCollided(Vector2 startPoint, Vector2 endPoint, float radius, float minx, float miny, float maxx, float maxy)
    {
        if (dead)
        {
            return false;
        }
        //先进行矩形相交检测，相对于点对点的距离检测，检测消耗更小
        float posMinX = transform.position.x - Radius;
        float posMaxX = transform.position.x + Radius;
        float posMinY = transform.position.y;
        float posMaxY = transform.position.y + Height;
        if (posMinX > maxx || posMaxX < minx || posMaxY < miny || posMinY > maxy)
        {
            return false;
        }

        Vector2 pos = new Vector2(transform.position.x, transform.position.y + Height * 0.5f);
        double dsqr = MathHelper.SqrMinDistanceFromPointToSegment(startPoint, endPoint, pos);

        // The body is treated as a circle whose radius is the average of half-height and radius:
        // height 2 and radius 0.5 give 0.75, so a 0.25 projectile hits within 1.0.
        float selfRadius = (Height * 0.5f + Radius) * 0.5f;
        float maxRadius = selfRadius + radius;

        if (dsqr <= maxRadius * maxRadius)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Force and agility are both clamped to at least 1, so debuffs cannot drive them to zero or
    /// below.
    /// </summary>
    public override void AddForce(float _value)
    {
        m_ForceValue += _value;
        if (m_ForceValue < 1)
        {
            m_ForceValue = 1;
        }
    }
    public override void AddAgility(float _value)
    {
        m_Agility += _value;
        if (m_Agility < 1)
        {
            m_Agility = 1;
        }
    }

    public override void GetBuff(Buff buff)
    {
        // The base class applies the buff; this override only adds the floating icon.
        base.GetBuff(buff);
        ShowBuffIcon(buff.Type);
    }

    #endregion

    #region Virtual Function

    /// <summary>
    /// 增加角色索敌速度
    /// </summary>
    public virtual void PromoteCoolDown()
    {
        // Writes the fields directly, bypassing the halving setters, so both attack and skill are
        // ready at once. It then opens the ten-second half-cooldown window.
        this.mAtkTimeOut = Time.time - AtkCD;
        this.mSkillTimeOut = Time.time - SkillCD;
        HaflCDTimeOut();
    }

    public virtual void HaflCDTimeOut()
    {
        mIsHalfCDTimeOut = Time.time;
    }

    /// <summary>
    /// 重置索敌时间
    /// 某次攻击后为防止多武器调用，进行时间重置。
    /// </summary>
    public virtual void ResetCoolDown()
    {
        // Same immediate readiness as PromoteCoolDown, but no half-cooldown window is started.
        this.mAtkTimeOut = Time.time - AtkCD;
        this.mSkillTimeOut = Time.time - SkillCD;
    }


    /// <summary>
    /// 游戏结束，防止角色继续往前走
    /// </summary>
    public virtual void GameOver()
    {
        // Once set, ChangeCurrentHp ignores all further damage.
        mIsGameOver = true;
    }

    /// <summary>
    /// 角色死亡
    /// </summary>
    public virtual void Dead()
    {
        // The early return makes repeat calls harmless; dead is set last so the removal paths
        // still see a live actor.
        if (dead)
        {
            return;
        }

        if (Side == Side.Player)
        {
            mStageManager.ActorGroupManager.RemoveActor(this);
        }
        else if (Side == Side.Evil)
        {
            StageManager.EnemyDead(Id);
        }

        dead = true;
    }
    
    /// <summary>
    /// Valid targets are in front (x at or above own for Player, at or below for Evil), not past
    /// the visible right edge, and not wholly above the actor's head.
    /// </summary>
    public virtual bool PositionIsTrue(AttackableObject _target, Side _side)
    {
        //身后目标不攻击
        if (_side == Side.Evil)
        {
            if (_target.transform.position.x > transform.position.x)
            {
                return false;
            }
        }
        if (_side == Side.Player)
        {
            if (_target.transform.position.x < transform.position.x)
            {
                return false;
            }
        }
        //屏幕右侧目标不攻击
        if (_target.transform.position.x - _target.Radius - StageManager.CameraController.transform.position.x > Cfg.HalfScreenUnitsWidth)
        {
            return false;
        }
        if ((transform.position.y + Height) < _target.transform.position.y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 角色被撞飞后回到前线对应的位置
    /// </summary>
    public virtual void ActorGoBack(bool _isAction)
    {

    }

    /// <summary>
    /// 播放拾取道具动画
    /// </summary>
    public virtual void PlayAni_PickUp()
    {

    }

    /// <summary>
    /// 角色寻找目标
    /// </summary>
    /// <param name="_isEngage">判断是否为索敌状态</param>
    /// <param name="_ratio"></param>
    /// <param name="_count"></param>
    public virtual void FindTargets(bool _isEngage, float _ratio = 0f, int _count = 1)
    {
        // Searches the engage range or the attack radius; neutrals are never included.
        float searchRange = _isEngage ? EngageRange : AtkRadius;
        FindTargets(searchRange, _ratio, _count, false);
    }

    /// <summary>
    /// 获取目标
    /// </summary>
    /// <param name="_index">所读取的数组位置</param>
    /// <returns></returns>
    public virtual AttackableObject GetTarget(int _index = 0)
    {
        // Out-of-range indices return null rather than throwing.
        if (mTargetObjs == null || mTargetObjs.Count == 0 || _index >= mTargetObjs.Count)
        {
            return null;
        }
        return mTargetObjs[_index];

    }

    /// <summary>
    /// 设置目标
    /// </summary>
    /// <param name="_index">所设置的数组位置</param>
    /// <param name="_value">要设置的值</param>
    public virtual void SetTarget(int _index, AttackableObject _value)
    {
        // Only replaces existing slots; it cannot grow the list.
        if (mTargetObjs == null || mTargetObjs.Count == 0 || _index >= mTargetObjs.Count)
        {
            return;
        }
        mTargetObjs[_index] = _value;
    }

    /// <summary>
    /// 角色激活状态
    /// </summary>
    /// <param name="isJump">是否是角色被弹飞状态</param>
    public virtual void Activation(bool isJump = false)
    {

    }

    /// <summary>
    /// 角色被赋值特效
    /// </summary>
    public virtual void SetAttribute(int _cfgId, double _value)
    {
        // Routes by effect config id. Listed ids add to attack, armor, max HP or force, and the
        // last group replaces agility outright instead of adding to it. Unlisted ids are ignored.
        float value = (float)_value;
        switch (_cfgId)
        {
            //角色攻击力
            case 1011:
            case 1021:
            case 1031:
            case 1111:
            case 1121:
            case 1211:
            case 1221:
                m_AtkValue += value;
                break;
            case 1012:
            case 1022:
            case 1032:
            case 1112:
            case 1122:
            case 1212:
            case 1222:
                ChangeArmor(Armor + value);
                break;
            case 1013:
            case 1023:
            case 1033:
            case 1036:
            case 1113:
            case 1123:
            case 1213:
            case 1223:
                // The second argument is passed as true to ChangeHp together with the raised
                // maximum.
                ChangeHp(Hp + value, true);
                break;
            case 1014:
            case 1024:
            case 1034:
            case 1114:
            case 1124:
            case 1214:
            case 1224:
                m_ForceValue += value;
                break;
            case 1015:
            case 1025:
            case 1035:
            case 1115:
            case 1125:
            case 1215:
            case 1225:
                m_Agility = value;
                break;
            default:
                break;
        }
    }

    #endregion
}

/*
 * Runs one battle scene as a state machine. Start reads the account's StageLv to switch features
 * on and parses the plane's weighted item groups. It then builds one object per state and enters
 * Loading with the chosen stage id. Update forwards each frame to whichever status object
 * ChangeStatus installed last. Loading runs its own chain of sub-states: it loads prefabs with
 * Resources.LoadAsync, places ground blocks end to end and then switches to Play, which spawns the
 * plane and soldiers once and culls objects the camera has passed. The manager also holds the
 * shared lists and prefab dictionaries, makes weighted random item picks for the weapon and skill
 * panels, and keeps a queue of stational blocks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

// 场景管理脚本
public class StageManager : MonoBehaviour
{

    [SerializeField]
    [Header("关卡id")]
    private int[] m_StageIds = new int[0]; // 关卡ids
    [SerializeField]
    [Header("飞机id")]
    private int m_PlaneId = 1; // 飞机id
    [SerializeField]
    private CameraController m_Camera; // 摄像机
    [SerializeField]
    private AudioClip m_Background;//背景音乐
    [SerializeField]
    private AudioClip m_Failed;//失败背景音乐
    [SerializeField]
    [Header("Resources")]
    private string m_PlanePrefabPath = "Prefabs/Plane";
    [SerializeField]
    [Header("UI元素")]
    LoadingPanel m_LoadingPanel; // 加载界面
    [SerializeField]
    BattlePanel m_BattlePanel; // 战斗界面
    [SerializeField]
    BattleEndPanel m_BattleEndPanel; // 战斗结束界面
    [SerializeField]
    PausePanel m_PausePanel; // 暂停界面
    [SerializeField]
    ChryPanel m_ChryPanel; // 成就界面
    [SerializeField]
    BackGroundManager m_BackGroundManager; // 背景
    [SerializeField]
    [Header("UI元素")]
    AudioClip m_BtnClip;

    /// <summary>
    /// Stage being played: the saved PlayerData.CurrStageLv, or a random m_StageIds entry when that
    /// is 0. It is passed to Loading as its parameter and reported to SDKFuc when the level starts
    /// and when it ends.
    /// </summary>
    int stageId;    // 关卡id
    /// <summary>
    /// Feature switches set once in Start from the account's StageLv. Airdrops need level 1 or
    /// more, skills need 2 and faults need 5; with no account all three are on.
    /// </summary>
    bool airdropEnabled;// 空投开启
    bool skillEnabled;  // 技能开启
    bool faultEnabled;  // 漏缺开启
    /// <summary>
    /// True only when faults are enabled and the "FirstFault" PlayerPrefs key has never been
    /// written. The FirstFault setter writes that key.
    /// </summary>
    bool firstFault;    // 是否是第一次失误
    /// <summary>
    /// Filled by LoadPlayerSubStatus and instantiated once by PlayStatus. planeTransform and plane
    /// are set only at that point, so they stay null during Loading.
    /// </summary>
    GameObject planePrefab; // 飞机资源
    Transform planeTransform; // 飞机位置变换组件
    Plane plane; // 飞机组件

    // 士兵分组管理
    ActorGroupManager actorGroupManager;

    /// <summary>
    /// Enemy group prefabs keyed by group id. Block.Initialize receives this dictionary during
    /// block instantiation. Afterwards its keys decide which 对象组路径 paths are loaded, and the loaded
    /// prefabs replace the values.
    /// </summary>
    Dictionary<int, GameObject> enemyPrefabDict = new Dictionary<int, GameObject>();
    /// <summary>
    /// Soldier prefabs keyed by 角色 id. LoadingStatus.Enter adds each id as a null placeholder and
    /// LoadActorsSubStatus swaps in the loaded asset, so a null value means that load has not
    /// finished.
    /// </summary>
    Dictionary<int, GameObject> actorPrefabDict = new Dictionary<int, GameObject>();
    /// <summary>
    /// Bonus prefabs keyed by 道具资源 id. Ids 11 to 15 are added unconditionally, plus every id found
    /// in the drop groups of enemy actors.
    /// </summary>
    Dictionary<int, GameObject> bonusPrefabsDict = new Dictionary<int, GameObject>();

    /// <summary>
    /// Ground blocks in the order they were instantiated, which is their left-to-right order along
    /// x.
    /// </summary>
    List<Block> groundBlocks = new List<Block>();
    /// <summary>
    /// Live scene objects that other components add to. PlayStatus.Update removes entries from
    /// enemies, neutrals, bonuses and airdrops once they fall behind the camera.
    /// </summary>
    List<AttackableObject> enemies = new List<AttackableObject>();
    List<AttackableObject> neutrals = new List<AttackableObject>();
    List<Bonus> bonuses = new List<Bonus>();
    List<Airdrop> airdrops = new List<Airdrop>();
    List<Actor> soldiers = new List<Actor>();


    // 对象池
    ObjectPool mObjectPool = new ObjectPool();

    /// <summary>
    /// Constants exposed through FrontLimitation and BackLimitation; nothing in this class changes
    /// them.
    /// </summary>
    float m_FrontLimitation = -6; // 最后
    float m_BackLimitation = 6; // 最后

    /// <summary>
    /// Gold and kill counters with public setters; this class only stores them.
    /// </summary>
    private int mGoldValue = 0;

    private int killEnemyCount = 0;

    /// <summary>
    /// Public, but hidden in the Inspector; this class never assigns it.
    /// </summary>
    [HideInInspector]
    public int AllEnemyCount = 0;

    public int StageId { get { return stageId; } }

    public bool AirdropEnabled { get { return airdropEnabled; } }

    public bool SkillEnabled { get { return skillEnabled; } }

    public bool FaultEnabled { get { return faultEnabled; } }

    public bool FirstFault
    { 
        get { return firstFault; }
        // Writes "FirstFault" = 1 to PlayerPrefs only when the value goes from true to false. The
        // next Start then finds the key and begins with firstFault false. Setting true, or setting
        // false when it is already false, writes nothing.
        set
        { 
            if (firstFault && !value)
            {
                PlayerPrefs.SetInt("FirstFault", 1);
            }
            firstFault = value; 
        } 
    }

    public AudioClip BtnClip { get { return m_BtnClip; } }

    public int PlaneId { get { return m_PlaneId; } }

    public CameraController CameraController { get { return m_Camera; } }

    public string PlanePrefabPath { get { return m_PlanePrefabPath; } }

    public GameObject PlanePrefab { get { return planePrefab; } }

    public Dictionary<int, GameObject> EnemyPrefabs { get { return enemyPrefabDict; } }

    public Dictionary<int, GameObject> ActorPrefabs { get { return actorPrefabDict; } }

    public Dictionary<int, GameObject> BonusPrefabs { get { return bonusPrefabsDict; } }

    public Transform PlaneTransform { get { return planeTransform; } }

    public Plane Plane { get { return plane; } }

    public BackGroundManager BackGroundManager { get { return m_BackGroundManager; } }

    public BattlePanel BattlePanel { get { return m_BattlePanel; } }

    public LoadingPanel LoadingPanel { get { return m_LoadingPanel; } }

    public ChryPanel ChryPanel { get { return m_ChryPanel; } }

    public List<Block> GroundBlocks { get { return groundBlocks; } }

    public ActorGroupManager ActorGroupManager { get { return actorGroupManager; } }

    public List<AttackableObject> Enemies { get { return enemies; } }

    public List<AttackableObject> Neutrals { get { return neutrals; } }

    public List<Bonus> Bonuses { get { return bonuses; } }

    public List<Airdrop> Airdrops { get { return airdrops; } }

    public List<Actor> Soldiers { get { return soldiers; } }

    public ObjectPool ObjectPool { get { return mObjectPool; } }

    public int GoldValue { get { return mGoldValue; } set { mGoldValue = value; } }

    public int KillEnemyCount { get { return killEnemyCount; } set { killEnemyCount = value; } }

    public float FrontLimitation { get { return m_FrontLimitation; } }

    public float BackLimitation { get { return m_BackLimitation; } }

    /// <summary>
    /// Pass-through reads of the joystick and fire state held by BattlePanel.
    /// </summary>
    public bool DirectionControlled { get { return m_BattlePanel.DirectionControlled; } }

    public Vector2 Direction { get { return m_BattlePanel.Direction; } }

    public float Angle { get { return m_BattlePanel.Angle; } }

    public bool Shooting { get { return m_BattlePanel.Shooting; } }

    /// <summary>
    /// Reads currStatus, which is first assigned by the ChangeStatus(Loading) call at the end of
    /// Start. Read it only after that call.
    /// </summary>
    public StageManagerStates States { get { return currStatus.States; } }

    // 当前状态
    StageManagerStatus currStatus;
    // 状态: 加载
    LoadingStatus loadingStatus;
    // 状态: 游戏中
    PlayStatus playStatus;
    // 状态: 暂停
    PauseStatus pauseStatus;
    // 状态: 教学
    TutorialStatus tutorialStatus;
    // 状态: 剧情
    StoryStatus storyStatus;
    // 状态: 结束
    FinishStatus finishStatus;
    // 状态: 失败
    OverStatus overStatus;

    /// <summary>
    /// Sum of the parsed weights per group, and the id picked last time. A last id of 0 means no
    /// pick yet, so CheckAirdrop and CheckSkill use the weights unchanged.
    /// </summary>
    int buffTotalWeight;
    int lastBuffId;
    int skillTotalWeight;
    int lastSkillId;

    /// <summary>
    /// Weight tables parsed in Start from the plane row; each key is an item id and each value is
    /// that item's integer weight.
    /// </summary>
    Dictionary<int, int> buffIdWeightDict = new Dictionary<int, int>();
    Dictionary<int, int> skillIdWeightDict = new Dictionary<int, int>();

    /// <summary>
    /// Queue of stational blocks announced by AwakeStationalBlock. currentStationalPosition holds
    /// the posX of the entry at index 0, or float.MaxValue while the queue is empty.
    /// </summary>
    List<BlockInfo> stationalBlockInfos = new List<BlockInfo>();
    BlockInfo currentStationalBlockInfo;
    float currentStationalPosition = float.MaxValue;

    private void Start()
    {
        // Collecting garbage and unloading unreferenced assets at scene start frees memory from
        // earlier scenes before this stage starts loading its own prefabs.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();

        // Resets the static AttackableObject.seed, which is shared by every instance, to 0 at the
        // start of each battle.
        AttackableObject.seed = 0;

        //new一个士兵分组管理
        actorGroupManager = new ActorGroupManager();
        // The group manager gets a reference to this manager; PlayStatus later fills its Group1 to
        // Group3.
        actorGroupManager.InitActorGroupManager(this);

        // Overwrites the field initializer, so every later ObjectPool access reads this component.
        mObjectPool = GetComponent<ObjectPool>();

        // 空投,技能,失误开启与否
        if (PlayerData.Account == null || PlayerData.Account.StageLv >= 1)
        {
            airdropEnabled = true;
        }
        else
        {
            airdropEnabled = false;
        }
        if (PlayerData.Account == null || PlayerData.Account.StageLv >= 2)
        {
            skillEnabled = true;
        }
        else
        {
            skillEnabled = false;
        }
        if (PlayerData.Account == null || PlayerData.Account.StageLv >= 5)
        {
            faultEnabled = true;
        }
        else
        {
            faultEnabled = false;
        }
        // firstFault can be true only when faults are enabled, so a player below StageLv 5 never
        // starts with it set.
        if (faultEnabled)
        {
            if (PlayerPrefs.HasKey("FirstFault"))
            {
                firstFault = false;
            }
            else
            {
                firstFault = true;
            }
        }
        else
        {
            firstFault = false;
        }

        // 载入飞机配置
        ConfigData.飞机Data plane = ConfigTables.飞机.Items[m_PlaneId];

        // 初始化士兵道具
        m_BattlePanel.WeaponPanel.Initialize(plane.士兵道具框, plane.士兵道具生成器, plane.士兵道具生成时间, this);

        // Parses "id,weight;id,weight". For example, "3,50;4,30;5,20" gives {3:50, 4:30, 5:20}
        // with buffTotalWeight 100. A malformed entry logs and returns from Start. That skips the
        // skill group, the state objects and the Loading transition. A repeated id makes
        // Dictionary.Add throw.
        string[] buffWeightStrings = plane.士兵道具组.Split(';');
        for (int i = 0; i < buffWeightStrings.Length; i++)
        {
            string[] weight = buffWeightStrings[i].Split(',');
            if (weight.Length != 2)
            {
                Debug.LogError("飞机配置中的士兵道具组解析失败, id-权重组长度不为2, id = " + m_PlaneId);
                return;
            }
            int id;
            if (!int.TryParse(weight[0], out id))
            {
                Debug.LogError("飞机配置中的士兵道具组解析失败, id格式错误, string = " + buffWeightStrings[i] + ", id = " + m_PlaneId);
                return;
            }
            int w;
            if (!int.TryParse(weight[1], out w))
            {
                Debug.LogError("飞机配置中的士兵道具组解析失败, weight格式错误, string = " + buffWeightStrings[i] + ", id = " + m_PlaneId);
                return;
            }
            buffIdWeightDict.Add(id, w);
            buffTotalWeight += w;
        }

        // 初始化飞机道具
        m_BattlePanel.SkillPanel.Initialize(plane.飞机道具框, plane.飞机道具生成器, plane.飞机道具生成时间, this);

        // Reuses buffWeightStrings to parse 飞机道具组 with the same format and the same early-return
        // rules. The results go into skillIdWeightDict and skillTotalWeight.
        buffWeightStrings = plane.飞机道具组.Split(';');
        for (int i = 0; i < buffWeightStrings.Length; i++)
        {
            string[] weight = buffWeightStrings[i].Split(',');
            if (weight.Length != 2)
            {
                Debug.LogError("飞机配置中的飞机道具组解析失败, id-权重组长度不为2, id = " + m_PlaneId);
                return;
            }
            int id;
            if (!int.TryParse(weight[0], out id))
            {
                Debug.LogError("飞机配置中的飞机道具组解析失败, id格式错误, string = " + buffWeightStrings[i] + ", id = " + m_PlaneId);
                return;
            }
            int w;
            if (!int.TryParse(weight[1], out w))
            {
                Debug.LogError("飞机配置中的飞机道具组解析失败, weight格式错误, string = " + buffWeightStrings[i] + ", id = " + m_PlaneId);
                return;
            }
            skillIdWeightDict.Add(id, w);
            skillTotalWeight += w;
        }

        // 初始化漏缺道具
        m_BattlePanel.FaultPanel.Initialize(this);

        // Both panels stay hidden during loading. PlayStatus shows the battle panel, and Finish or
        // Over show the end panel.
        m_BattlePanel.gameObject.SetActive(false);
        m_BattleEndPanel.gameObject.SetActive(false);

        // 交给状态机
        loadingStatus = new LoadingStatus(this);
        playStatus = new PlayStatus(this);
        pauseStatus = new PauseStatus(this);
        tutorialStatus = new TutorialStatus(this);
        storyStatus = new StoryStatus(this);
        finishStatus = new FinishStatus(this);
        overStatus = new OverStatus(this);

        // Empties PlayerData's three static dead-actor lists so nothing from an earlier battle
        // carries over.
        PlayerData.DeadActors1.Clear();
        PlayerData.DeadActors2.Clear();
        PlayerData.DeadActors3.Clear();

        stageId = PlayerData.CurrStageLv;
        if (stageId == 0)
        {
            // Random.Range with int arguments excludes the upper bound, so index runs from 0 to
            // m_StageIds.Length - 1.
            int index = UnityEngine.Random.Range(0, m_StageIds.Length);
            stageId = m_StageIds[index];
        }
        SDKFuc.Instance.StartLevel(stageId.ToString());
        // The stage id is passed boxed as an object; LoadingStatus.Enter accepts it only if it is
        // an int.
        ChangeStatus(StageManagerStates.Loading, stageId);
    }

    private void Update()
    {
        currStatus.Update();
    }

    // 状态
    public enum StageManagerStates
    {
        Loading,
        Play,
        Pause,
        Tutorial,
        Stroy,
        Finish,
        Over
    }

    /// <summary>
    /// Installs the status object for the enum value and runs its Enter synchronously with param.
    /// An Enter may call ChangeStatus again: Tutorial and Story do so on a bad param, so the
    /// manager is already in Play when this returns. Re-entering Play from Pause only resets
    /// timeScale, because PlayStatus spawns only once.
    /// </summary>
    public void ChangeStatus(StageManagerStates states, object param = null)
    {
        switch (states)
        {
            case StageManagerStates.Loading:
                currStatus = loadingStatus;
                break;
            case StageManagerStates.Play:
                currStatus = playStatus;
                break;
            case StageManagerStates.Pause:
                currStatus = pauseStatus;
                break;
            case StageManagerStates.Tutorial:
                currStatus = tutorialStatus;
                break;
            case StageManagerStates.Stroy:
                currStatus = storyStatus;
                break;
            case StageManagerStates.Finish:
                currStatus = finishStatus;
                break;
            case StageManagerStates.Over:
                currStatus = overStatus;
                break;
        }
        currStatus.Enter(param);
    }



    //游戏结束返回主界面
    public void OnQuitBtnClick()
    {
        // Reloads the "Battle" scene in Single mode. That destroys this manager, and the new
        // instance runs Start again from scratch.
        SceneManager.LoadScene("Battle", LoadSceneMode.Single);
    }




    /// <summary>
    /// Base for the top-level states. It keeps the owning manager and its own enum tag. Because the
    /// classes are nested, subclasses can reach private members of StageManager such as
    /// planeTransform and m_BattlePanel.
    /// </summary>
    public class StageManagerStatus
    {
        StageManagerStates states;
        StageManager stageManager;

        protected StageManager StageManager { get { return stageManager; } }

        public StageManagerStates States { get { return states; } }

        public StageManagerStatus(StageManager _stageManager, StageManagerStates _states)
        {
            stageManager = _stageManager;
            states = _states;
        }

        public virtual void Enter(object param)
        {
        }

        public virtual void Update()
        {
        }
    }

    /// <summary>
    /// Loads every prefab the stage needs. Enter builds the work lists and then starts a fixed
    /// chain: plane, soldiers, distinct block prefabs, block instances, enemy groups, bonuses. Each
    /// sub-state owns one band of the loading bar and switches to the next when its last request
    /// finishes; the last one enters Play.
    /// </summary>
    public class LoadingStatus : StageManagerStatus
    {
        /// <summary>
        /// Tags stored on each queued resource.
        /// </summary>
        enum LoadingResourceTypes
        {
            Player,
            Actors,
            GroundBlocks,
            Enemies,
            Bonuses
        }
        /// <summary>
        /// Sub-state order; ChangeStatus maps each value to the matching sub-state object.
        /// </summary>
        public enum LoadingStatusStates
        {
            LoadPlayer,
            LoadActors,
            LoadGroundBlocks,
            InstantiateBlocks,
            LoadEnemies,
            LoadBonuses,
        }


        class LoadingResource
        {
            public LoadingResourceTypes type;
            public int id;
            public string path;
        }

        /// <summary>
        /// Stage id from the last int param. A null param keeps the previous value.
        /// </summary>
        int stageId;

        /// <summary>
        /// One entry per distinct block id. LoadBlocksSubStatus fills the prefab, and
        /// InstantiateBlocksSubStatus reads it for every block that uses that id.
        /// </summary>
        Dictionary<int, GameObject> groundBlockPrefabDict = new Dictionary<int, GameObject>();

        LoadingStatus.SubStatus currStatus;
        LoadPlayerSubStatus loadPlayerSubStatus;
        LoadActorsSubStatus loadActorsSubStatus;
        LoadBlocksSubStatus loadBlocksSubStatus;
        InstantiateBlocksSubStatus instantiateBlocksSubStatus;
        LoadEnemiesSubStatus loadEnemiesSubStatus;
        LoadBonusesSubStatus loadBonusesSubStatus;

        public LoadingStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Loading)
        {
            loadPlayerSubStatus = new LoadPlayerSubStatus(this);
            loadActorsSubStatus = new LoadActorsSubStatus(this);
            loadBlocksSubStatus = new LoadBlocksSubStatus(this);
            instantiateBlocksSubStatus = new InstantiateBlocksSubStatus(this);
            loadEnemiesSubStatus = new LoadEnemiesSubStatus(this);
            loadBonusesSubStatus = new LoadBonusesSubStatus(this);
        }

        public override void Enter(object param)
        {
            // 加载关卡子状态
            // *加载人物
            // *加载地版一
            // *加载地版二
            // *生成地板
            // 状态结束
            // StageManager
            // 加载关卡
            if (param != null)
            {
                // A non-int param logs and returns before any list is built or any sub-state is
                // entered.
                if (param is int)
                {
                    stageId = (int)param;
                }
                else
                {
                    Debug.LogError("关卡信息错误");
                    return;
                }
            }

            // 加载飞机
            loadPlayerSubStatus.resources.Add(new LoadingResource() { type = LoadingResourceTypes.Player, id = 0, path = StageManager.PlanePrefabPath });

            // 载入士兵资源
            // 用于初始化的士兵列表
            foreach (KeyValuePair<int, int> kvp in PlayerData.Battle.Group1)
            {
                if (!StageManager.ActorPrefabs.ContainsKey(kvp.Key))
                {
                    StageManager.ActorPrefabs.Add(kvp.Key, null);
                }
            }
            foreach (KeyValuePair<int, int> kvp in PlayerData.Battle.Group2)
            {
                if (!StageManager.ActorPrefabs.ContainsKey(kvp.Key))
                {
                    StageManager.ActorPrefabs.Add(kvp.Key, null);
                }
            }
            foreach (KeyValuePair<int, int> kvp in PlayerData.Battle.Group3)
            {
                if (!StageManager.ActorPrefabs.ContainsKey(kvp.Key))
                {
                    StageManager.ActorPrefabs.Add(kvp.Key, null);
                }
            }

            // 士兵列表需要预加载的资源
            foreach (int id in StageManager.ActorPrefabs.Keys)
            {
                PushActorResources(id);
            }

            // 获取关卡数据
            ConfigData.关卡Data curStageData = null;
            if (ConfigTables.关卡.Items.ContainsKey(stageId))
            {
                curStageData = ConfigTables.关卡.Items[stageId];
            }
            if (curStageData == null)
            {
                Debug.LogError("关卡id错误, 配置表中找不到id = " + stageId + " 的关卡");
                return;
            }


            // 配置 is a comma-separated list of block ids in stage order. For example, "2,5,2" makes
            // blocksList [2,5,2] (three instances) but groundBlockPrefabDict {2,5} (two loads).
            string[] strings = curStageData.配置.Split(',');
            for (int i = 0; i < strings.Length; ++i)
            {
                int blockId = 1;
                // An unparsable id, or an id with no 关卡模块 row, returns before LoadPlayer is
                // entered, so loading never starts.
                if (!int.TryParse(strings[i], out blockId))
                {
                    Debug.LogError("关卡配置错误, 无法解析地块id: " + strings[i]);
                    return;
                }
                if (!ConfigTables.关卡模块.Items.ContainsKey(blockId))
                {
                    Debug.LogError("关卡配置错误, 找不到id为 " + blockId + " 的地块配置信息");
                    return;
                }

                instantiateBlocksSubStatus.blocksList.Add(blockId);

                if (!groundBlockPrefabDict.ContainsKey(blockId))
                {
                    groundBlockPrefabDict.Add(blockId, null);
                }
            }
            // One load per distinct block id, using that block's 模块路径.
            foreach (int blockId in groundBlockPrefabDict.Keys)
            {
                loadBlocksSubStatus.resources.Add(new LoadingResource() { type = LoadingResourceTypes.GroundBlocks, id = blockId, path = ConfigTables.关卡模块.Items[blockId].模块路径 });
            }
            // Starts the chain; from here each sub-state's Update advances it.
            ChangeStatus(LoadingStatusStates.LoadPlayer);
        }

        public override void Update()
        {
            currStatus.Update();
        }

        public void ChangeStatus(LoadingStatusStates states)
        {
            switch (states)
            {
                case LoadingStatusStates.LoadPlayer:
                    currStatus = loadPlayerSubStatus;
                    break;
                case LoadingStatusStates.LoadActors:
                    // When no soldier resources are queued, this jumps straight to block loading
                    // and skips the soldier band of the progress bar.
                    if (loadActorsSubStatus.resources.Count > 0)
                        currStatus = loadActorsSubStatus;
                    else
                        currStatus = loadBlocksSubStatus;
                    break;
                case LoadingStatusStates.LoadGroundBlocks:
                    currStatus = loadBlocksSubStatus;
                    break;
                case LoadingStatusStates.InstantiateBlocks:
                    currStatus = instantiateBlocksSubStatus;
                    break;
                case LoadingStatusStates.LoadEnemies:
                    currStatus = loadEnemiesSubStatus;
                    break;
                case LoadingStatusStates.LoadBonuses:
                    currStatus = loadBonusesSubStatus;
                    break;
            }
            currStatus.Enter();
        }

        /// <summary>
        /// Queues one 角色 prefab load. An id with no config row is logged and skipped, so it keeps
        /// its null value in ActorPrefabs.
        /// </summary>
        public void PushActorResources(int id)
        {
            ConfigData.角色Data enemyData = null;
            if (ConfigTables.角色.Items.ContainsKey(id))
            {
                enemyData = ConfigTables.角色.Items[id];
            }
            else
            {
                Debug.LogError("角色id错误, 配置表中找不到id = " + id + " 的角色");
                return;
            }
            loadActorsSubStatus.resources.Add(new LoadingResource() { type = LoadingResourceTypes.Enemies, id = id, path = enemyData.资源路径 });
        }

        /// <summary>
        /// Shared progress bookkeeping. base_progress is where the band starts, status_progress is
        /// its width and status_unit_progress is the share of one resource. Update reports
        /// base_progress + status_unit_progress * request.progress.
        /// </summary>
        class SubStatus
        {
            public LoadingStatusStates states;
            public LoadingStatus loadingStatus;

            public float base_progress;
            public float status_progress = 1f;

            public float status_unit_progress = 1f;
            public int current_index;

            /// <summary>
            /// The async load in flight; sub-states replace it after each finished resource.
            /// </summary>
            public ResourceRequest request;

            public SubStatus(LoadingStatus _loadingStatus, LoadingStatusStates _states)
            {
                loadingStatus = _loadingStatus;
                states = _states;
            }

            public virtual void Enter()
            {
            }
            public virtual void Update()
            {
            }
        }

        // 1. 加载玩家飞机
        class LoadPlayerSubStatus : SubStatus
        {
            public List<LoadingResource> resources = new List<LoadingResource>();
            public LoadPlayerSubStatus(LoadingStatus _loadingStatus) : base(_loadingStatus, LoadingStatusStates.LoadPlayer)
            {
                // Band 0 to 0.1. The unit equals the whole band because only one resource loads
                // here.
                base_progress = 0.0f;
                status_progress = 0.1f;
                status_unit_progress = 0.1f;
            }

            public override void Enter()
            {
                current_index = 0;
                // Only index 0 is requested; Enter puts the plane there.
                request = Resources.LoadAsync(resources[current_index].path);
            }

            public override void Update()
            {
                // 值0%~10%
                float progress = base_progress + status_unit_progress * request.progress;
                loadingStatus.StageManager.LoadingPanel.SetProgress(progress);
                if (request.isDone)
                {
                    // The cast gives null if the asset is not a GameObject.
                    loadingStatus.StageManager.planePrefab = request.asset as GameObject;
                    loadingStatus.ChangeStatus(LoadingStatusStates.LoadActors);
                }
            }
        }

        // 2. 加载玩家人物
        class LoadActorsSubStatus : SubStatus
        {
            public List<LoadingResource> resources = new List<LoadingResource>();
            public LoadActorsSubStatus(LoadingStatus _loadingStatus) : base(_loadingStatus, LoadingStatusStates.LoadActors)
            {
                // Band 0.1 to 0.3, split evenly in Enter. For example, 4 soldier prefabs give a
                // unit of 0.05.
                base_progress = 0.1f;
                status_progress = 0.20f;
            }

            public override void Enter()
            {
                int count = resources.Count;
                // With nothing queued, request is set to null as the signal for Update to move on
                // to block loading.
                if (count == 0)
                {
                    count = 1;
                    request = null;
                    return;
                }
                status_unit_progress = status_progress / count;
                current_index = 0;
                request = Resources.LoadAsync(resources[current_index].path);
            }

            public override void Update()
            {
                if (request == null)
                {
                    loadingStatus.ChangeStatus(LoadingStatusStates.LoadGroundBlocks);
                }
                // 值10%~30%
                float progress = base_progress + status_unit_progress * request.progress;
                loadingStatus.StageManager.LoadingPanel.SetProgress(progress);
                if (request.isDone)
                {
                    // base_progress advances by one unit per finished resource. With 4 resources
                    // it goes 0.1, 0.15, 0.2, 0.25, so each load fills the next slice.
                    base_progress += status_unit_progress;
                    LoadingResource resource = this.resources[current_index];
                    // Replaces the null placeholder Enter put under this id.
                    loadingStatus.StageManager.ActorPrefabs[resource.id] = request.asset as GameObject;

                    current_index += 1;
                    if (current_index >= this.resources.Count)
                    {
                        loadingStatus.ChangeStatus(LoadingStatusStates.LoadGroundBlocks);
                    }
                    else
                    {
                        request = Resources.LoadAsync(this.resources[current_index].path);
                    }
                }
            }
        }

        // 3. 加载地块资源
        class LoadBlocksSubStatus : SubStatus
        {
            public List<LoadingResource> resources = new List<LoadingResource>();
            public LoadBlocksSubStatus(LoadingStatus _loadingStatus) : base(_loadingStatus, LoadingStatusStates.LoadGroundBlocks)
            {
                // Band 0.3 to 0.5, divided by the number of distinct block ids.
                base_progress = 0.30f;
                status_progress = 0.20f;
            }

            public override void Enter()
            {
                int count = resources.Count;
                status_unit_progress = status_progress / count;
                current_index = 0;
                request = Resources.LoadAsync(resources[current_index].path);
            }

            public override void Update()
            {
                // 值30%~50%
                float progress = base_progress + status_unit_progress * request.progress;
                loadingStatus.StageManager.LoadingPanel.SetProgress(progress);
                if (request.isDone)
                {
                    base_progress += status_unit_progress;
                    LoadingResource resource = this.resources[current_index];
                    // Block prefabs go into LoadingStatus's own dictionary, not onto StageManager;
                    // only the instantiation step reads them.
                    loadingStatus.groundBlockPrefabDict[resource.id] = request.asset as GameObject;

                    current_index += 1;
                    if (current_index >= this.resources.Count)
                    {
                        loadingStatus.ChangeStatus(LoadingStatusStates.InstantiateBlocks);
                    }
                    else
                    {
                        request = Resources.LoadAsync(this.resources[current_index].path);
                    }
                }
            }
        }

        // 4. 实例化地块
        class InstantiateBlocksSubStatus : SubStatus
        {
            /// <summary>
            /// Block ids in stage order, possibly repeated. start_x is the running x coordinate
            /// where the next block will go.
            /// </summary>
            public List<int> blocksList = new List<int>();
            float start_x;

            public InstantiateBlocksSubStatus(LoadingStatus _loadingStatus) : base(_loadingStatus, LoadingStatusStates.LoadGroundBlocks)
            {
                // Band 0.5 to 0.55; one block is instantiated per frame.
                base_progress = 0.50f;
                status_progress = 0.05f;
                start_x = 0f;
            }

            public override void Enter()
            {
                int count = blocksList.Count;
                status_unit_progress = status_progress / count;
                current_index = 0;
            }

            public override void Update()
            {
                // 值50%~55%
                float progress = base_progress + status_unit_progress * current_index;
                loadingStatus.StageManager.LoadingPanel.SetProgress(progress);

                int blockId = blocksList[current_index];
                Debug.Log("准备初始化地块, id = " + blockId);
                GameObject blockObj = GameObject.Instantiate(loadingStatus.groundBlockPrefabDict[blockId]);
                Block block = blockObj.GetComponent<Block>();
                // Blocks are chained along x. The first block skips LeftBorder, so its origin is
                // at x = 0. For example, a first block with RightBorder 10 leaves start_x at 10. A
                // second block with LeftBorder 8 and RightBorder 12 is placed at 18 and leaves
                // start_x at 30.
                if (current_index > 0)
                {
                    start_x += block.LeftBorder;
                }
                blockObj.transform.localPosition = new Vector3(start_x, 0, 0);
                start_x += block.RightBorder;

                // Each block gets the stage id and the shared EnemyPrefabs dictionary before the
                // enemy groups are queued.
                block.Initialize(loadingStatus.stageId, loadingStatus.StageManager.EnemyPrefabs);
                loadingStatus.StageManager.GroundBlocks.Add(block);

                current_index += 1;
                if (current_index >= blocksList.Count)
                {
                    // After the last block, every EnemyPrefabs key that has a 对象组路径 row is queued
                    // for loading. Keys without a row are not queued and keep whatever value they
                    // had.
                    foreach (int groupId in loadingStatus.StageManager.EnemyPrefabs.Keys)
                    {
                        if (ConfigTables.对象组路径.Items.ContainsKey(groupId))
                        {
                            loadingStatus.loadEnemiesSubStatus.resources.Add(new LoadingResource() { type = LoadingResourceTypes.Enemies, id = groupId, path = ConfigTables.对象组路径.Items[groupId].对象组路径 });
                        }
                    }
                    loadingStatus.ChangeStatus(LoadingStatusStates.LoadEnemies);
                }
            }
        }

        // 5. 加载敌人资源
        class LoadEnemiesSubStatus : SubStatus
        {
            public List<LoadingResource> resources = new List<LoadingResource>();
            public LoadEnemiesSubStatus(LoadingStatus _loadingStatus) : base(_loadingStatus, LoadingStatusStates.LoadEnemies)
            {
                // Band 0.55 to 0.85, divided by the number of enemy groups queued.
                base_progress = 0.55f;
                status_progress = 0.30f;
            }

            public override void Enter()
            {
                int count = resources.Count;
                status_unit_progress = status_progress / count;
                current_index = 0;
                request = Resources.LoadAsync(resources[current_index].path);
            }

            public override void Update()
            {
                // 值55%~85%
                float progress = base_progress + status_unit_progress * request.progress;
                loadingStatus.StageManager.LoadingPanel.SetProgress(progress);
                if (request.isDone)
                {
                    base_progress += status_unit_progress;

                    LoadingResource resource = this.resources[current_index];
                    GameObject prefab = request.asset as GameObject;
                    loadingStatus.StageManager.EnemyPrefabs[resource.id] = prefab;
                    current_index += 1;
                    if (current_index >= this.resources.Count)
                    {
                        // 这时候已经把地块上配置了的敌人加载出来了，统计一下加载出来的敌人组信息
                        // 需要加载的奖励
                        for (int i = 11; i <= 15; ++i)
                        {
                            loadingStatus.StageManager.bonusPrefabsDict.Add(i, null);
                            loadingStatus.loadBonusesSubStatus.resources.Add(new LoadingResource() { type = LoadingResourceTypes.Bonuses, id = i, path = ConfigTables.道具资源.Items[i].路径 });
                        }

                        // 需要加载的奖励
                        foreach (GameObject groupPrefab in loadingStatus.StageManager.EnemyPrefabs.Values)
                        {
                            SpawnGroup group = groupPrefab.GetComponent<SpawnGroup>();
                            for (int i = 0; i < group.m_Prefabs.Length; ++i)
                            {
                                Actor actor = group.m_Prefabs[i].GetComponent<Actor>();
                                if (actor != null)
                                {
                                    int actorId = actor.ConfigID;
                                    int dropGroupId = ConfigTables.角色.Items[actorId].金币掉落;
                                    if (dropGroupId != 0)
                                    {
                                        // A drop group is "id,x;id,x". Only the id part is used.
                                        // Bad entries are logged and skipped with continue, unlike
                                        // Start, which stops parsing on the first bad entry.
                                        string[] dropGroups = ConfigTables.掉落组.Items[dropGroupId].掉落组.Split(';');

                                        for (int j = 0; j < dropGroups.Length; j++)
                                        {
                                            string[] temp = dropGroups[j].Split(',');
                                            if (temp.Length != 2)
                                            {
                                                Debug.LogError("掉落组配置错误, id = " + dropGroupId);
                                                continue;
                                            }
                                            int bonusId;
                                            if (!int.TryParse(temp[0], out bonusId))
                                            {
                                                Debug.LogError("掉落组配置错误, id = " + dropGroupId + ", 道具id无法解析 = " + temp[0]);
                                                continue;
                                            }
                                            // 2~10是金币个数, 掉落时生成的都是1号金币 (Actor.CreateBonus)
                                            if (bonusId > 1 && bonusId <= 10) bonusId = 1;
                                            // Id 0 is ignored, and the ContainsKey check queues
                                            // each bonus id once, however many actors drop it.
                                            if (bonusId != 0 && !loadingStatus.StageManager.bonusPrefabsDict.ContainsKey(bonusId))
                                            {
                                                loadingStatus.StageManager.bonusPrefabsDict.Add(bonusId, null);
                                                loadingStatus.loadBonusesSubStatus.resources.Add(new LoadingResource() { type = LoadingResourceTypes.Bonuses, id = bonusId, path = ConfigTables.道具资源.Items[bonusId].路径 });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        loadingStatus.ChangeStatus(LoadingStatusStates.LoadBonuses);
                    }
                    else
                    {
                        request = Resources.LoadAsync(this.resources[current_index].path);
                    }
                }
            }
        }

        // 6. 加载道具资源
        class LoadBonusesSubStatus : SubStatus
        {
            public List<LoadingResource> resources = new List<LoadingResource>();
            public LoadBonusesSubStatus(LoadingStatus _loadingStatus) : base(_loadingStatus, LoadingStatusStates.LoadBonuses)
            {
                // Band 0.85 to 1.0.
                base_progress = 0.85f;
                status_progress = 0.15f;
            }

            public override void Enter()
            {
                int count = resources.Count;
                status_unit_progress = status_progress / count;
                current_index = 0;
                request = Resources.LoadAsync(resources[current_index].path);
            }

            public override void Update()
            {
                // 85%~100%
                float progress = base_progress + status_unit_progress * request.progress;
                loadingStatus.StageManager.LoadingPanel.SetProgress(progress);
                if (request.isDone)
                {
                    base_progress += status_unit_progress;

                    LoadingResource resource = this.resources[current_index];
                    GameObject prefab = request.asset as GameObject;
                    loadingStatus.StageManager.BonusPrefabs[resource.id] = prefab;
                    current_index += 1;
                    if (current_index >= this.resources.Count)
                    {
                        // The panel is told loading is done before Play is entered, and Play's
                        // Enter then spawns the plane and soldiers.
                        loadingStatus.StageManager.LoadingPanel.OnLoadingFinish();

                        loadingStatus.StageManager.ChangeStatus(StageManagerStates.Play);
                    }
                    else
                    {
                        request = Resources.LoadAsync(this.resources[current_index].path);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gameplay state. started makes the spawning run once per battle, and lastTime throttles the
    /// culling pass in Update.
    /// </summary>
    public class PlayStatus : StageManagerStatus
    {
        float lastTime;
        bool started;
        public PlayStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Play)
        {
        }

        public override void Enter(object param)
        {
            // On later entries, from Pause, Tutorial or Story, only timeScale is reset.
            if (!started)
            {

                // 生成飞机
                GameObject plane = GameObject.Instantiate(StageManager.PlanePrefab, new Vector3(-110, 10, 0), Quaternion.identity);
                StageManager.planeTransform = plane.transform;
                StageManager.plane = plane.GetComponent<Plane>();
                // The plane is initialized with the camera and this manager. The camera and then
                // each block are told loading finished, so they can use the spawned plane.
                StageManager.plane.Initialize(StageManager.CameraController, StageManager);

                // 开始游戏时通知摄像机
                StageManager.CameraController.OnStageLoadFinish(StageManager.plane);

                // 开始游戏时通知每一个地块
                for (int i = 0; i < StageManager.GroundBlocks.Count; ++i)
                {
                    Block block = StageManager.GroundBlocks[i];
                    block.OnLoadingFinish(StageManager.CameraController, StageManager);
                }

                // 加载组内人物
                CreateActor(PlayerData.Battle.Group1, StageManager.ActorGroupManager.Group1);
                CreateActor(PlayerData.Battle.Group2, StageManager.ActorGroupManager.Group2);
                CreateActor(PlayerData.Battle.Group3, StageManager.ActorGroupManager.Group3);
                // Called after all three groups are filled, so the group manager sees the final
                // counts.
                StageManager.ActorGroupManager.SetMaxActorCount();

                // 显示战斗界面
                StageManager.BattlePanel.gameObject.SetActive(true);

                // 组内人物起床
                StageManager.ActorGroupManager.ActorWakeUp();

                started = true;
            }

            // Undoes the timeScale 0 set by the Tutorial and Story states.
            Time.timeScale = 1;
        }

        public override void Update()
        {
            // Uses realtimeSinceStartup, so the check runs every 2 real seconds whatever the
            // timeScale. lastTime starts at 0, so the first pass runs once more than 2 seconds
            // have passed since startup.
            if (Time.realtimeSinceStartup - lastTime > 2)
            {
                lastTime = Time.realtimeSinceStartup;
                // Cull rule: remove an object once cameraX - x >= HalfScreenUnitsWidth + Radius,
                // which means it is fully past the left screen edge. For example, with cameraX
                // 100, half-width 10 and radius 2, anything at x <= 88 goes.
                float cameraX = StageManager.CameraController.transform.position.x;

                // 回收组内的死亡士兵
                List<AttackableObject> deadActors = StageManager.ActorGroupManager.GetDeadActorList();
                // Each list is walked from the end. SwapRemoveAt fills slot i with an element from
                // the end, which was already checked, so no entry is skipped.
                for (int i = deadActors.Count - 1; i >= 0; --i)
                {
                    AttackableObject actor = deadActors[i];
                    // Only dead soldiers are culled; live soldiers stay however far behind they
                    // fall.
                    if (actor.dead)
                    {
                        float actorX = actor.transform.position.x;
                        if (cameraX - actorX >= Cfg.HalfScreenUnitsWidth + actor.Radius)
                        {
                            actor.DestroyObj();
                            Helper.SwapRemoveAt<AttackableObject>(deadActors, i);
                        }
                    }
                }

                // 回收敌人
                List<AttackableObject> enemies = StageManager.Enemies;
                for (int i = enemies.Count - 1; i >= 0; --i)
                {
                    AttackableObject enemy = enemies[i];
                    float enemyX = enemy.transform.position.x;
                    if (cameraX - enemyX >= Cfg.HalfScreenUnitsWidth + enemy.Radius)
                    {
                        enemy.DestroyObj();
                        Helper.SwapRemoveAt<AttackableObject>(enemies, i);
                    }
                }

                // 回收掉落的道具
                List<Bonus> bonuses = StageManager.Bonuses;
                for (int i = bonuses.Count - 1; i >= 0; --i)
                {
                    Bonus bonus = bonuses[i];
                    float bonusX = bonus.transform.position.x;
                    if (cameraX - bonusX >= Cfg.HalfScreenUnitsWidth + bonus.Radius)
                    {
                        // Bonuses and airdrops are released with Abandon rather than DestroyObj.
                        bonus.Abandon();
                        Helper.SwapRemoveAt<Bonus>(bonuses, i);
                    }
                }
                // 回收掉落的物品

                List<Airdrop> airdrops = StageManager.Airdrops;
                for (int i = airdrops.Count - 1; i >= 0; --i)
                {
                    Airdrop airdrop = airdrops[i];
                    float airdropX = airdrop.transform.position.x;
                    if (cameraX - airdropX >= Cfg.HalfScreenUnitsWidth + airdrop.Radius)
                    {
                        airdrop.Abandon();
                        Helper.SwapRemoveAt<Airdrop>(airdrops, i);
                    }
                }

                // 回收生成的中立物体
                List<AttackableObject> objs = StageManager.Neutrals;
                for (int i = objs.Count - 1; i >= 0; --i)
                {
                    AttackableObject obj = objs[i];
                    float objX = obj.transform.position.x;
                    float posY = obj.transform.position.y;
                    int dir = obj.GetDirection();
                    // Neutrals also go when they move in direction 1 and lie at least two full
                    // screen widths behind the camera, or when they drop below the bottom edge by
                    // more than their height.
                    bool exceededLeftScreen = dir == 1 && cameraX - objX >= Cfg.ScreenUnitsWidth * 2;

                    if (cameraX - objX >= Cfg.HalfScreenUnitsWidth + obj.Radius || exceededLeftScreen || posY < -(Cfg.HalfScreenUnitsHeight + obj.Height))
                    {
                        obj.DestroyObj();
                        Helper.SwapRemoveAt<AttackableObject>(objs, i);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the counts first and passes the total to every call. For example, {101:3, 102:2}
        /// gives CreateActor(101,3,5,false) and CreateActor(102,2,5,false).
        /// </summary>
        public void CreateActor(Dictionary<int, int> _dic, ActorGroup _actorGroup)
        {
            int count = 0;
            foreach (var temp in _dic)
            {
                count += temp.Value;
            }
            foreach (var temp in _dic)
            {
                _actorGroup.CreateActor(temp.Key, temp.Value, count, false);
            }
        }
    }

    /// <summary>
    /// Does nothing itself; returning through ChangeStatus(Play) sets timeScale back to 1.
    /// </summary>
    public class PauseStatus : StageManagerStatus
    {
        public PauseStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Pause)
        {
        }

        public override void Enter(object param)
        {
        }

        public override void Update()
        {
        }
    }

    /// <summary>
    /// Shows a tutorial prefab whose Resources path is the param. Time is frozen, but Update still
    /// runs at timeScale 0, so the load finishes. The instance is created once under the manager
    /// and its TutorialSlider is initialized.
    /// </summary>
    public class TutorialStatus : StageManagerStatus
    {
        bool isLoading;
        ResourceRequest request;

        public TutorialStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Tutorial)
        {
        }

        public override void Enter(object param)
        {
            // A missing or non-string param skips the tutorial and enters Play directly.
            if (param == null || !(param is string))
            {
                StageManager.ChangeStatus(StageManagerStates.Play);
                return;
            }

            Time.timeScale = 0;

            string path = (string)param;
            request = Resources.LoadAsync(path);
            isLoading = true;
        }

        public override void Update()
        {
            // isLoading makes the prefab be instantiated only once per Enter.
            if (isLoading && request.isDone)
            {
                isLoading = false;
                GameObject prefab = request.asset as GameObject;
                GameObject newObj = GameObject.Instantiate(prefab, Vector3.zero, Quaternion.identity);
                newObj.transform.parent = this.StageManager.transform;
                TutorialSlider slider = newObj.GetComponent<TutorialSlider>();
                slider.Initialize(StageManager);
            }
        }
    }

    /// <summary>
    /// Requires an int param and freezes time; anything else goes straight to Play.
    /// </summary>
    public class StoryStatus : StageManagerStatus
    {
        public StoryStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Stroy)
        {
        }

        public override void Enter(object param)
        {
            if (param == null || !(param is int))
            {
                StageManager.ChangeStatus(StageManagerStates.Play);
                return;
            }

            Time.timeScale = 0;
        }

        public override void Update()
        {
        }
    }

    /// <summary>
    /// Win end: hides the battle panel, shows the end panel and reports the stage to
    /// SDKFuc.OutLevel with 0.
    /// </summary>
    public class FinishStatus : StageManagerStatus
    {
        public FinishStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Finish)
        {
        }

        public override void Enter(object param)
        {
            StageManager.m_BattlePanel.gameObject.SetActive(false);
            StageManager.m_BattleEndPanel.Show(StageManager);

            SDKFuc.Instance.OutLevel(this.StageManager.stageId.ToString(), 0);
        }

        public override void Update()
        {
        }
    }

    /// <summary>
    /// Loss end: the same as Finish, plus the failure clip and result 1.
    /// </summary>
    public class OverStatus : StageManagerStatus
    {
        public OverStatus(StageManager _stageManager) : base(_stageManager, StageManagerStates.Over)
        {
        }

        public override void Enter(object param)
        {
            StageManager.m_BattlePanel.gameObject.SetActive(false);
            StageManager.m_BattleEndPanel.Show(StageManager);
            AudioManager.Instance.PlaySound(StageManager.m_Failed, 1f, false);
            SDKFuc.Instance.OutLevel(this.StageManager.stageId.ToString(), 1);
        }

        public override void Update()
        {
        }
    }

    public float CurrentStationalPosition { get { return currentStationalPosition; } }

    /// <summary>
    /// Appends the info. When the queue was empty, its posX becomes currentStationalPosition, so
    /// that value tracks the entry at index 0.
    /// </summary>
    public void AwakeStationalBlock(BlockInfo info)
    {
        Debug.Log("AwakeStationalBlock, pos = " + info.posX);
        if (stationalBlockInfos.Count == 0)
        {
            currentStationalPosition = info.posX;
        }
        stationalBlockInfos.Add(info);
    }

    /// <summary>
    /// Returns null and changes nothing on an empty queue. Otherwise it makes the entry at index 0
    /// current and removes it. currentStationalPosition is then set to the posX of whatever entry
    /// is now at index 0, or to float.MaxValue when none remain.
    /// </summary>
    public BlockInfo EnterNewBlock()
    {
        if (stationalBlockInfos.Count == 0)
        {
            return null;
        }
        currentStationalBlockInfo = stationalBlockInfos[0];
        Helper.SwapRemoveAt<BlockInfo>(stationalBlockInfos, 0);
        if (stationalBlockInfos.Count > 0)
        {
            currentStationalPosition = stationalBlockInfos[0].posX;
        }
        else
        {
            currentStationalPosition = float.MaxValue;
        }
        return currentStationalBlockInfo;
    }

    /// <summary>
    /// After this, EnemyDead forwards nothing until EnterNewBlock sets a new current block.
    /// </summary>
    public void ExitStationalBlock()
    {
        if (currentStationalBlockInfo != null)
        {
            currentStationalBlockInfo = null;
        }
    }

    /// <summary>
    /// Passes enemy deaths to the current stational block only, and only if its block reference is
    /// set.
    /// </summary>
    public void EnemyDead(uint id)
    {
        if (currentStationalBlockInfo != null && currentStationalBlockInfo.block != null)
        {
            currentStationalBlockInfo.block.OnEnemyDead(id);
        }
    }

    /// <summary>
    /// Weighted random pick, made only when the weapon panel has a free generator. The last id
    /// picked has its weight halved, with Mathf.Round rounding .5 to even (weight 5 loses 2). For
    /// example, with {3:50, 4:30, 5:20} and last id 3: weights are {25, 30, 20}, total 75. A roll
    /// of 60 gives 35, then 5, then -15, so id 5 is chosen.
    /// </summary>
    public void CheckAirdrop()
    {
        if (!airdropEnabled)
        {
            return;
        }
        if (m_BattlePanel.WeaponPanel.HasAvailableGenerator())
        {
            int total = buffTotalWeight;
            Dictionary<int, int> dict;
            if (lastBuffId != 0)
            {
                dict = new Dictionary<int, int>();
                foreach (int id in buffIdWeightDict.Keys)
                {
                    if (id == lastBuffId)
                    {
                        int w = buffIdWeightDict[id];
                        int delta = (int)Mathf.Round(w * 0.5f);
                        total -= delta;
                        dict.Add(id, w - delta);
                    }
                    else
                    {
                        dict.Add(id, buffIdWeightDict[id]);
                    }
                }
            }
            else
            {
                // With no previous pick, the parsed dictionary is used directly; only the halving
                // case builds a copy.
                dict = buffIdWeightDict;
            }
            // Random.Range with ints excludes total. The loop subtracts weights in the
            // dictionary's enumeration order until the roll goes negative.
            int index = UnityEngine.Random.Range(0, total);
            foreach (int id in dict.Keys)
            {
                int w = dict[id];
                index -= w;
                if (index < 0)
                {
                    m_BattlePanel.WeaponPanel.GeneratorBuff(id);
                    lastBuffId = id;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Same selection as CheckAirdrop, but with the skill weights, lastSkillId and
    /// SkillPanel.GeneratorSkill.
    /// </summary>
    public void CheckSkill()
    {
        if (!skillEnabled)
        {
            return;
        }
        if (m_BattlePanel.SkillPanel.HasAvailableGenerator())
        {
            int total = skillTotalWeight;
            Dictionary<int, int> dict;
            if (lastSkillId != 0)
            {
                dict = new Dictionary<int, int>();
                foreach (int id in skillIdWeightDict.Keys)
                {
                    if (id == lastSkillId)
                    {
                        int w = skillIdWeightDict[id];
                        int delta = (int)Mathf.Round(w * 0.5f);
                        total -= delta;
                        dict.Add(id, w - delta);
                    }
                    else
                    {
                        dict.Add(id, skillIdWeightDict[id]);
                    }
                }
            }
            else
            {
                dict = skillIdWeightDict;
            }
            int index = UnityEngine.Random.Range(0, total);
            foreach (int id in dict.Keys)
            {
                int w = dict[id];
                index -= w;
                if (index < 0)
                {
                    m_BattlePanel.SkillPanel.GeneratorSkill(id);
                    lastSkillId = id;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Adds two soldiers. Each one is a prefab at a random position in ActorPrefabs' enumeration,
    /// added to a random group from 1 to 3 (the upper bound 4 is excluded). Each is created as a
    /// single actor with the group's current count plus one and the true flag. A null prefab logs
    /// and returns, so a second soldier is not made.
    /// </summary>
    public void SkillSummon()
    {
        for (int i = 0; i < 2; i++)
        {
            int idx = UnityEngine.Random.Range(0, actorPrefabDict.Count);
            GameObject prefab = null;
            int j = 0;
            foreach(var kvp in actorPrefabDict)
            {
                if(j == idx)
                {
                    prefab = kvp.Value;
                    break;
                }
                j++;
            }
            if(prefab == null)
            {
                Debug.Log("创建士兵是没有找到Prefab");
                return;
            }
            Actor actor = prefab.GetComponent<Actor>();
            int group = UnityEngine.Random.Range(1, 4);
            if (group == 1)
                this.ActorGroupManager.Group1.CreateActor(actor.ConfigID, 1, this.ActorGroupManager.Group1.GetActorCount()+1, true);
            else if (group == 2)
                this.ActorGroupManager.Group2.CreateActor(actor.ConfigID, 1, this.ActorGroupManager.Group2.GetActorCount() + 1, true);
            else if (group == 3)
                this.ActorGroupManager.Group3.CreateActor(actor.ConfigID, 1, this.ActorGroupManager.Group3.GetActorCount() + 1, true);
        }
    }

    /// <summary>
    /// Calls Actor.GameOver on every soldier in the group manager and on every enemy. Each entry is
    /// cast to Actor.
    /// </summary>
    public void GameOver()
    {
        List<AttackableObject> actors = actorGroupManager.GetActorList();
        for (int i = 0; i < actors.Count; i++)
        {
            (actors[i] as Actor).GameOver();
        }
        for (int i = 0; i < Enemies.Count; i++)
        {
            (Enemies[i] as Actor).GameOver();
        }
    }

    /// <summary>
    /// Runs the same calls as GameOver: every soldier and enemy receives Actor.GameOver.
    /// </summary>
    public void GameComplete()
    {
        List<AttackableObject> actors = actorGroupManager.GetActorList();
        for (int i = 0; i < actors.Count; i++)
        {
            (actors[i] as Actor).GameOver();
        }
        for (int i = 0; i < Enemies.Count; i++)
        {
            (Enemies[i] as Actor).GameOver();
        }
    }

    /// <summary>
    /// Plays m_Background through AudioManager's music call.
    /// </summary>
    public void PlayBackgroundMusic()
    {
        AudioManager.Instance.PlayMusic(m_Background);
    }

    /// <summary>
    /// Only shows the pause panel.
    /// </summary>
    public void ShowPausePanel()
    {
        m_PausePanel.Show();
    }
}

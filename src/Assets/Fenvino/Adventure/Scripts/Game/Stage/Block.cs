/*
 * Runs one stage segment as a state machine whose Update is delegated to the current state.
 * Initialize groups spawners into waves and starts Idle; OnLoadingFinish supplies the manager and
 * camera and switches to Detect. Detect waits for the camera to reach the cordon. Generate then
 * creates one spawner's group per frame and hands the results to StageManager. Stational blocks go
 * on to Listen, which waits for the wave's enemies to die or for a counter to expire, then starts
 * the next wave or exits. The states share waveIndex, spawners and enemiesInWave through their
 * owner.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine.Unity;
using System;

public class Block : MonoBehaviour
{
    public enum BlockStates
    {
        Idle, Detect, Generate, Listen, Obsolete
    }

    [SerializeField, Header("是否强制摄像机驻停")]
    private bool m_Stational;
    [SerializeField, Header("是否是最终地块")]
    private bool m_Final;
    [SerializeField, Header("波次倒计时")]
    private float m_WaveCounter;
    [SerializeField, Header("静止倒计时")]
    private float m_StationalCounter;
    [SerializeField, Header("新手引导对应的资源路径, 空表示没有新手引导")]
    private string m_TutorialPath;
    [SerializeField, Header("到达剧情id, 0表示没有")]
    private int m_ArrivalStoryId;
    [SerializeField, Header("离开剧情id, 0表示没有, 只有驻停地块有效")]
    private int m_LeaveStoryId;
    [SerializeField, Header("是否是山洞")]
    private bool m_IsInHoles;
    [SerializeField, Header("飞机到达地块后的飞行速度")]
    private float m_CameraSpeed;
    [SerializeField, Header("几何信息")]
    private float m_LeftBorder;
    [SerializeField]
    private float m_RightBorder;
    [SerializeField]
    private float m_TotalLength;
    [SerializeField, Header("警戒线")]
    private float m_Cordon;
    [SerializeField]
    private Spawner[] m_Spawners = new Spawner[] { };

    private StageManager stageManager;
    private CameraController cameraController;
    /// <summary>
    /// This is the 1-based number of the wave to generate next. GenerateStatus.Enter increments it,
    /// so after the last wave it exceeds spawners.Count.
    /// </summary>
    private int waveIndex = 1;
    /// <summary>
    /// Holds spawners per wave at index waveNumber - 1. Non-stational blocks put every spawner into
    /// a single group.
    /// </summary>
    private List<List<Spawner>> spawners = new List<List<Spawner>>();
    /// <summary>
    /// Holds the ids of living enemies from the current stational wave; Listen waits for this list
    /// to empty.
    /// </summary>
    private List<uint> enemiesInWave = new List<uint>();

    /// <summary>
    /// Update dereferences this every frame, so Initialize must run before the component's first
    /// frame.
    /// </summary>
    public BlockStatus currStatus;
    private IdleStatus idleStatus;
    private DetectStatus detectStatus;
    private GenerateStatus generateStatus;
    private ListenStatus listenStatus;
    private ObsoleteStatus obsoleteStatus;

    public float LeftBorder
    {
        get
        {
            return m_LeftBorder;
        }
    }

    public float RightBorder
    {
        get
        {
            return m_RightBorder;
        }
    }

    public float TotalLength
    {
        get
        {
            return m_TotalLength;
        }
    }
    public BlockStates States
    {
        get
        {
            return currStatus.States;
        }
    }

    /// <summary>
    /// The new state's Enter runs before this returns, so a state that calls this from its own
    /// Update hands over within the same frame.
    /// </summary>
    public void ChangeStatus(BlockStates states, object param = null)
    {
        switch (states)
        {
            case BlockStates.Idle:
                currStatus = idleStatus;
                break;
            case BlockStates.Detect:
                currStatus = detectStatus;
                break;
            case BlockStates.Generate:
                currStatus = generateStatus;
                break;
            case BlockStates.Listen:
                currStatus = listenStatus;
                break;
            case BlockStates.Obsolete:
                currStatus = obsoleteStatus;
                break;
        }
        currStatus.Enter(param);
    }

    /// <summary>
    /// Each spawner's group ids are added to the shared enemyPrefabs as keys with a null value,
    /// unless already present. This lets the caller see which prefabs the block needs; existing
    /// entries are not overwritten.
    /// </summary>
    public void Initialize(int stageId, Dictionary<int, GameObject> enemyPrefabs)
    {
        for (var i = 0; i < m_Spawners.Length; i++)
        {
            Spawner spawner = m_Spawners[i];
            if (spawner == null)
            {
                Debug.LogError(gameObject.name + "的 spawners 列表中有空对象, 请检查 prefab 是否正确");
                continue;
            }
            List<int> groupIds = spawner.Initialize();
            for (var j = 0; j < groupIds.Count; j++)
            {
                int enemyId = groupIds[j];
                if (!enemyPrefabs.ContainsKey(enemyId))
                {
                    enemyPrefabs.Add(groupIds[j], null);
                }
            }
            // Stational blocks bucket spawners by spawner.WaveIndex, which must be at least 1. For
            // example, WaveIndex values 1 and 3 give three lists with an empty one at index 1.
            // When that empty wave is generated, Generate takes its no-spawner path and ends the
            // block.
            if (m_Stational)
            {
                if (spawner.WaveIndex > spawners.Count)
                {
                    while (spawners.Count < spawner.WaveIndex)
                    {
                        spawners.Add(new List<Spawner>());
                    }
                }
                spawners[spawner.WaveIndex - 1].Add(spawner);
            }
            else
            {
                if (spawners.Count == 0)
                {
                    spawners.Add(new List<Spawner>());
                }
                spawners[0].Add(spawner);
            }
        }
        // The states are built after grouping, and entering Idle disables the component until
        // OnLoadingFinish.
        idleStatus = new IdleStatus(this);
        detectStatus = new DetectStatus(this);
        generateStatus = new GenerateStatus(this);
        listenStatus = new ListenStatus(this);
        obsoleteStatus = new ObsoleteStatus(this);
        ChangeStatus(BlockStates.Idle);
    }

    /// <summary>
    /// Stores the references the states read, then enters Detect, which re-enables the component so
    /// Update runs.
    /// </summary>
    public void OnLoadingFinish(CameraController _cameraController, StageManager _stageManager)
    {
        stageManager = _stageManager;
        cameraController = _cameraController;
        ChangeStatus(BlockStates.Detect);
    }

    void Update()
    {
        currStatus.Update();
    }

    /// <summary>
    /// Decides whether StageManager.AwakeStationalBlock must hear about this block. Since
    /// Generate.Enter increments waveIndex, the first wave's Update sees 2 and may submit, while
    /// the second wave sees 3 and never does. Stational blocks always submit in the first wave.
    /// Others submit only if they set a nonzero camera speed that differs from the current one,
    /// change the cave flag, or have a tutorial or story.
    /// </summary>
    bool NeedSubmit()
    {
        if (waveIndex > 2) return false;
        if (m_Stational) return true;
        if (m_CameraSpeed != 0 && m_CameraSpeed != stageManager.CameraController.Speed) return true;
        if (m_IsInHoles != stageManager.CameraController.IsInHoles) return true;
        if (!string.IsNullOrEmpty(m_TutorialPath) || m_ArrivalStoryId > 0 || m_LeaveStoryId > 0) return true;
        return false;
    }


    /// <summary>
    /// Removes at most one matching id; ids not in the current wave are ignored. Listen also prunes
    /// the list on its own every 2 seconds.
    /// </summary>
    public void OnEnemyDead(uint id)
    {
        for (int i = 0; i < enemiesInWave.Count; i++)
        {
            if (enemiesInWave[i] == id)
            {
                Helper.SwapRemoveAt(enemiesInWave, i);
                break;
            }
        }
    }

    public class BlockStatus
    {
        private Block owner;
        private BlockStates states;

        public BlockStatus(Block _owner, BlockStates _states)
        {
            owner = _owner;
            states = _states;
        }

        public Block Owner
        {
            get
            {
                return owner;
            }
        }

        public BlockStates States
        {
            get
            {
                return states;
            }
        }

        public virtual void Enter(object param) { }

        public virtual void Update() { }
    }

    public class IdleStatus : BlockStatus
    {
        public IdleStatus(Block _owner)
            : base(_owner, BlockStates.Idle)
        {
        }

        public override void Enter(object param)
        {
            // Disabling the component stops Unity calling Block.Update.
            Owner.enabled = false;
        }

        public override void Update()
        {
            // Keeps the component disabled if something re-enables it while still idle.
            Owner.enabled = false;
        }
    }

    public class DetectStatus : BlockStatus
    {
        public DetectStatus(Block _owner)
            : base(_owner, BlockStates.Detect)
        {
        }

        public override void Enter(object param)
        {
            Owner.enabled = true;
        }

        public override void Update()
        {
            // Distance is positive while the block is ahead of the camera. For example, a block at
            // x=30 with the camera at x=12 gives 18, which is below a cordon of 20 and starts
            // Generate.
            float distance = Owner.transform.position.x - Owner.cameraController.transform.position.x;
            if (distance < Owner.m_Cordon)
            {
                Owner.ChangeStatus(BlockStates.Generate);
            }
        }
    }

    public class GenerateStatus : BlockStatus
    {
        /// <summary>
        /// This is the next slot in spawners to handle; Update consumes one slot per frame.
        /// </summary>
        private int spawnIndex;
        private List<Spawner> spawners;
        /// <summary>
        /// These lists collect what SpawnGroups create across the frames of one wave. They are
        /// handed to StageManager and cleared when the wave ends.
        /// </summary>
        private List<Actor> enemies = new List<Actor>();
        private List<Bonus> bonuses = new List<Bonus>();
        private List<AttackableObject> neutrals = new List<AttackableObject>();

        public GenerateStatus(Block _owner)
            : base(_owner, BlockStates.Generate)
        {
        }

        public override void Enter(object param)
        {
            Debug.Log("波次: " + Owner.waveIndex + "/" + Owner.spawners.Count);
            spawnIndex = 0;
            // A stational block takes the list for the current wave. A non-stational block takes
            // its single group only on the first Generate; otherwise the field keeps its earlier
            // value.
            if (Owner.m_Stational)
            {
                if (Owner.waveIndex <= Owner.spawners.Count)
                {
                    spawners = Owner.spawners[Owner.waveIndex - 1];
                }
            }
            else if (Owner.waveIndex == 1 && Owner.spawners.Count >= 1)
            {
                spawners = Owner.spawners[0];
            }
            // This runs after the list is chosen, so in Update and Listen waveIndex names the
            // following wave.
            Owner.waveIndex += 1;
        }

        public override void Update()
        {
            // When the wave has no spawners, the block submits if needed and ends without entering
            // Listen.
            if (spawners == null || spawners.Count == 0)
            {
                if (Owner.NeedSubmit())
                {
                    BlockInfo block = new BlockInfo()
                    {
                        isStational = Owner.m_Stational,
                        counter = Owner.m_StationalCounter,
                        posX = Owner.transform.position.x,
                        isFinal = Owner.m_Final,
                        isInHoles = Owner.m_IsInHoles,
                        speed = Owner.m_CameraSpeed,
                        isTutorial = !string.IsNullOrEmpty(Owner.m_TutorialPath),
                        tutorialPath = Owner.m_TutorialPath,
                        block = Owner
                    };
                    Owner.stageManager.AwakeStationalBlock(block);
                }
                Owner.ChangeStatus(BlockStates.Obsolete);
                return;
            }
            // Each frame the code picks a group id and position, destroys the spawner object and
            // nulls its slot before advancing.
            if (spawnIndex < spawners.Count)
            {
                Spawner spawner = spawners[spawnIndex];
                int groupId = spawner.RandomGroupId();
                Vector3 pos = spawner.RandomPosition();
                Destroy(spawner.gameObject);
                spawners[spawnIndex] = null;
                spawnIndex++;
                // Group ids missing from the manager's dictionary are skipped.
                // SpawnGroup.Initialize adds its results to the three shared lists, then the
                // temporary instance is destroyed.
                if (Owner.stageManager.EnemyPrefabs.ContainsKey(groupId))
                {
                    GameObject prefab = Owner.stageManager.EnemyPrefabs[groupId];
                    GameObject temp = Instantiate(prefab, pos, Quaternion.identity);
                    SpawnGroup group = temp.GetComponent<SpawnGroup>();
                    group.Initialize(ref enemies, ref bonuses, ref neutrals, Owner.stageManager);
                    Destroy(temp);
                }

            }
            else
            {
                // The list is emptied here so it can be refilled with this wave's living enemies.
                Owner.enemiesInWave.Clear();
                if (Owner.NeedSubmit())
                {
                    BlockInfo block = new BlockInfo()
                    {
                        isStational = Owner.m_Stational,
                        counter = Owner.m_StationalCounter,
                        posX = Owner.transform.position.x,
                        isFinal = Owner.m_Final,
                        isInHoles = Owner.m_IsInHoles,
                        speed = Owner.m_CameraSpeed,
                        isTutorial = !string.IsNullOrEmpty(Owner.m_TutorialPath),
                        tutorialPath = Owner.m_TutorialPath,
                        block = Owner
                    };
                    Owner.stageManager.AwakeStationalBlock(block);
                }
                // Hands the wave to StageManager's lists. AllEnemyCount grows by every enemy
                // created, including any already dead.
                for (var i = 0; i < enemies.Count; i++)
                {
                    Owner.stageManager.Enemies.Add(enemies[i]);
                }
                for (var i = 0; i < bonuses.Count; i++)
                {
                    Owner.stageManager.Bonuses.Add(bonuses[i]);
                }
                for (var i = 0; i < neutrals.Count; i++)
                {
                    Owner.stageManager.Neutrals.Add(neutrals[i]);
                }
                Owner.stageManager.AllEnemyCount += enemies.Count;
                // Only stational blocks wait in Listen, and only enemies not already dead are
                // tracked there.
                if (Owner.m_Stational)
                {
                    for (var i = 0; i < enemies.Count; i++)
                    {
                        Actor enemy = enemies[i];
                        if (!enemy.dead)
                        {
                            Owner.enemiesInWave.Add(enemy.Id);
                        }
                    }
                    Owner.ChangeStatus(BlockStates.Listen);
                }
                else
                {
                    Owner.ChangeStatus(BlockStates.Obsolete);
                }
                // Clearing the lists lets the next wave start empty; StageManager keeps its own
                // references.
                enemies.Clear();
                bonuses.Clear();
                neutrals.Clear();
            }
        }
    }

    public class ListenStatus : BlockStatus
    {
        /// <summary>
        /// enterTime measures the timeout, while lastTime paces the 2-second enemy checks.
        /// </summary>
        private float enterTime;
        private bool useCounter;
        private float counter;
        private float lastTime;

        public ListenStatus(Block _owner)
            : base(_owner, BlockStates.Listen)
        {
        }

        public override void Enter(object param)
        {
            enterTime = Time.time;
            lastTime = Time.time;
            // After the last wave, waveIndex exceeds spawners.Count and the stational counter
            // applies. For example, with 2 waves, waveIndex is 3 after wave 2, so
            // m_StationalCounter is used; between waves m_WaveCounter is used.
            if (Owner.spawners.Count < Owner.waveIndex)
            {
                counter = Owner.m_StationalCounter;
            }
            else
            {
                counter = Owner.m_WaveCounter;
            }
            Debug.Log("Counter = " + counter + ", enemiesCount = " + Owner.enemiesInWave.Count);
            // A counter of 1 second or less turns off the timeout, so only clearing the enemies
            // ends the wait.
            if (counter > 1)
            {
                useCounter = true;
            }
            else
            {
                useCounter = false;
            }
        }

        public override void Update()
        {
            // While the player's plane is dead, neither the timeout nor the enemy check runs.
            if (Owner.stageManager.Plane.dead)
            {
                return;
            }
            if (useCounter)
            {
                float offset = Time.time - enterTime;
                if (offset >= counter)
                {
                    // If more waves remain, the next one is generated. Otherwise a final block
                    // completes the game, and any other block releases the camera and leaves the
                    // stationary stop.
                    if (Owner.spawners.Count >= Owner.waveIndex)
                    {
                        Owner.ChangeStatus(BlockStates.Generate);
                    }
                    else
                    {
                        if (Owner.m_Final)
                        {
                            Debug.Log("时间到, 玩家通关");
                            Owner.stageManager.CameraController.OnGameComplete();
                            Owner.ChangeStatus(BlockStates.Obsolete);
                        }
                        else
                        {
                            Owner.stageManager.CameraController.OnExitStationaryBlock();
                            Owner.stageManager.ExitStationalBlock();
                            Owner.ChangeStatus(BlockStates.Obsolete);
                        }
                    }
                    return;
                }
            }
            // Every 2 seconds, ids are dropped when no matching living enemy is found in
            // StageManager.Enemies; a null or empty list drops them all.
            if (Time.time - lastTime >= 2f)
            {
                lastTime = Time.time;
                List<AttackableObject> enemies = Owner.stageManager.Enemies;
                if (enemies == null || enemies.Count == 0)
                {
                    Owner.enemiesInWave.Clear();
                }
                else
                {
                    for (int i = Owner.enemiesInWave.Count - 1; i >= 0; i--)
                    {
                        uint id = Owner.enemiesInWave[i];
                        bool alive = false;
                        for (int j = 0; j < enemies.Count; j++)
                        {
                            AttackableObject enemy = enemies[j];
                            if (enemy.Id == id && !enemy.dead)
                            {
                                alive = true;
                                break;
                            }
                        }
                        if (!alive)
                        {
                            Helper.SwapRemoveAt(Owner.enemiesInWave, i);
                        }
                    }
                }
                // This uses the same branching as the timeout, once every tracked enemy is gone.
                if (Owner.enemiesInWave.Count == 0)
                {
                    if (Owner.spawners.Count >= Owner.waveIndex)
                    {
                        Owner.ChangeStatus(BlockStates.Generate);
                    }
                    else
                    {
                        if (Owner.m_Final)
                        {
                            Debug.Log("敌人消灭完了, 玩家通关");
                            Owner.stageManager.CameraController.OnGameComplete();
                        }
                        else
                        {
                            Owner.stageManager.CameraController.OnExitStationaryBlock();
                            Owner.stageManager.ExitStationalBlock();
                        }
                        Owner.ChangeStatus(BlockStates.Obsolete);
                    }
                }
            }
        }
    }

    public class ObsoleteStatus : BlockStatus
    {
        public ObsoleteStatus(Block _owner)
            : base(_owner, BlockStates.Obsolete)
        {
        }

        public override void Enter(object param)
        {
            // No state switches out of Obsolete by itself, so the block stays disabled.
            Owner.enabled = false;
        }

        public override void Update()
        {
            Owner.enabled = false;
        }
    }
}

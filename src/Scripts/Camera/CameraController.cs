/*
 * Drives the camera through a small state machine and moves it along the x axis. Start builds one
 * reusable object per state and enters Loading, and Update forwards each frame to the current
 * state. Outside callbacks switch states: a loaded stage leads to GameStart, a completed game to
 * GameComplete, and leaving a stationary block to Moving. While Moving, the camera advances by
 * speed per second; on reaching the StageManager's current stationary position it pulls the next
 * block, which can change speed, the hole flag or tutorials, or stop it in Stational. Moving and
 * Stational both ask the StageManager about airdrops and skills about once a second.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField]
    private StageManager m_StageManager = null;

    [SerializeField]
    private float m_Speed = 0;

    [SerializeField]
    [Header("与飞机的距离,正数飞机会在屏幕中心偏左,负数飞机会在屏幕中心偏右")]
    private float m_Distance = 0;

    /// <summary>
    /// Assigned only in OnStageLoadFinish, so it stays null while the camera is Loading.
    /// </summary>
    private Plane plane = null;

    private Transform planeTransform = null;

    /// <summary>
    /// Holds the displacement applied during the current frame, not a rate per second: MovingStatus
    /// stores speed * Time.deltaTime here and StationalStatus keeps it at zero.
    /// </summary>
    private Vector3 velocity = Vector3.zero;

    /// <summary>
    /// Mirrors the speed chosen by MovingStatus so other code can read it through Speed.
    /// </summary>
    private float speed = 0;

    /// <summary>
    /// Copied from the last block entered, and changed only when the new value differs, so the
    /// background fronts are toggled once per transition.
    /// </summary>
    private bool isInHoles = false;

    private CameraStatus currStatus = null;

    private LoadingStatus loadingStatus = null;

    private GameStartStatus gameStartStatus = null;

    private GameEndStatus gameEndStatus = null;

    private GameCompleteStatus gameCompleteStatus = null;

    private StationalStatus stationalStatus = null;

    private MovingStatus movingStatus = null;

    public Plane Plane
    {
        get 
        {
            return plane;
        }
    }

    public Transform PlaneTransform
    {
        get 
        {
            return planeTransform;
        }
    }

    public Vector3 Velocity
    {
        get
        {
            return velocity;
        }
    }

    public float Distance
    {
        get 
        {
            return m_Distance;
        }
    }

    public float Speed
    {
        get 
        {
            return speed;
        }
    }

    public bool IsInHoles
    {
        get 
        {
            return isInHoles;
        }
    }

    /// <summary>
    /// Reads the current state object, which Start assigns, so reading it before Start runs throws
    /// a NullReferenceException.
    /// </summary>
    public CameraStates States
    {
        get 
        {
            return currStatus.States;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Each state object is created once and reused, so fields such as MovingStatus speed and
        // GameCompleteStatus notified keep their values across re-entries.
        loadingStatus = new LoadingStatus(this);
        gameStartStatus = new GameStartStatus(this);
        gameEndStatus = new GameEndStatus(this);
        gameCompleteStatus = new GameCompleteStatus(this);
        stationalStatus = new StationalStatus(this);
        movingStatus = new MovingStatus(this);

        ChangeStatus(CameraStates.Loading);
    }

    // Update is called once per frame
    void Update()
    {
        currStatus.Update();
    }

    /// <summary>
    /// Enter runs even when the target is already the current state, so calling this again for
    /// Moving with a float param changes the speed in place. It needs Start to have built the state
    /// objects first.
    /// </summary>
    public void ChangeStatus(CameraStates states, object param = null)
    {
        switch (states)
        {
            case CameraStates.Loading:
                currStatus = loadingStatus;
                break;
            case CameraStates.GameStart:
                currStatus = gameStartStatus;
                break;
            case CameraStates.GameEnd:
                currStatus = gameEndStatus;
                break;
            case CameraStates.GameComplete:
                currStatus = gameCompleteStatus;
                break;
            case CameraStates.Moving:
                currStatus = movingStatus;
                break;
            case CameraStates.Stational:
                currStatus = stationalStatus;
                break;
        }

        currStatus.Enter(param);
    }

    /// <summary>
    /// The plane is cached before the switch so that GameStart and later states can read it through
    /// Plane and PlaneTransform.
    /// </summary>
    public void OnStageLoadFinish(Plane _plane)
    {
        plane = _plane;
        planeTransform = _plane.transform;

        ChangeStatus(CameraStates.GameStart);
    }

    public void OnGameComplete()
    {
        ChangeStatus(CameraStates.GameComplete);
    }

    /// <summary>
    /// Passes no param, so Moving takes m_Speed on its first entry and keeps its previous speed on
    /// later ones.
    /// </summary>
    public void OnExitStationaryBlock()
    {
        ChangeStatus(CameraStates.Moving);
    }

    /// <summary>
    /// Base for every camera state. It keeps the owner so nested states can reach the controller's
    /// private fields, and it keeps the fixed state value that States reports.
    /// </summary>
    public class CameraStatus
    {
        private CameraController owner = null;
        private CameraStates states;

        public CameraStatus(CameraController _owner, CameraStates _states)
        {
            owner = _owner;
            states = _states;
        }

        protected CameraController Owner
        {
            get
            {
                return owner;
            }
        }

        public CameraStates States
        {
            get
            {
                return states;
            }
        }

        public virtual void Enter(object param)
        {

        }

        public virtual void Update()
        {

        }
    }

    private class LoadingStatus : CameraStatus
    {
        public LoadingStatus(CameraController _cameraController) : base(_cameraController, CameraStates.Loading)
        {
        }

        public override void Enter(object param)
        {
        }

        public override void Update()
        {

        }
    }

    private class GameStartStatus : CameraStatus
    {
        public GameStartStatus(CameraController _cameraController) : base(_cameraController, CameraStates.GameStart)
        {
        }

        public override void Enter(object param)
        {
        }

        public override void Update()
        {

        }
    }

    private class GameEndStatus : CameraStatus
    {

        public GameEndStatus(CameraController _cameraController) : base(_cameraController, CameraStates.GameEnd)
        {
        }

        public override void Enter(object param)
        {
        }

        public override void Update()
        {
            
        }
    }

    private class GameCompleteStatus : CameraStatus
    {
        /// <summary>
        /// Time.time when GameComplete was entered; the notify delay is measured from it.
        /// </summary>
        private float enterTime = 0;

        /// <summary>
        /// Never reset, so the Finish request reaches the StageManager at most once for the
        /// lifetime of this controller.
        /// </summary>
        private bool notified = false;

        private float notifySeconds = 3.0f;

        public GameCompleteStatus(CameraController _owner) : base(_owner, CameraStates.GameComplete)
        {
        }

        public override void Enter(object param)
        {
            // This goes through the StageManager's Plane rather than the cached plane field.
            enterTime = Time.time;

            //飞机退场
            Owner.m_StageManager.Plane.ChangeStatus(Plane.PlaneStates.GoOut);
        }

        public override void Update()
        {
            if (notified)
            {
                return;
            }

            // For example, entering at Time.time 10 sends Finish on the first frame at or after
            // 13.
            if (Time.time - enterTime >= notifySeconds)
            {
                notified = true;
                Owner.m_StageManager.ChangeStatus(StageManager.StageManagerStates.Finish);
            }
        }
    }

    private class MovingStatus : CameraStatus
    {
        /// <summary>
        /// Starts at 0, so the first airdrop and skill check happens once Time.time passes 1
        /// second.
        /// </summary>
        private float lastBuffTime = 0;

        private float speed = 0;

        private bool isFirstEnter = true;

        public MovingStatus(CameraController _owner) : base(_owner, CameraStates.Moving)
        {
        }

        public override void Enter(object param)
        {
            // Only a boxed float is accepted. Any other param, including a double or an int, falls
            // to the first-entry branch or leaves the speed unchanged. An accepted speed is
            // clamped to at least 1, so 0.5 becomes 1.
            if (param != null && param is float)
            {
                speed = (float)param;

                if (speed < 1)
                {
                    speed = 1;
                }
            }
            else if(isFirstEnter)
            {
                isFirstEnter = false;

                speed = Owner.m_Speed;
            }

            Owner.speed = speed;
        }

        public override void Update()
        {
            // This is a timer separate from StationalStatus, so switching states restarts the
            // one-second cadence from that state's own last check.
            if (Time.time - lastBuffTime > 1.0f)
            {
                Owner.m_StageManager.CheckAirdrop();
                Owner.m_StageManager.CheckSkill();
                lastBuffTime = Time.time;
            }

            float offsetX = speed * Time.deltaTime;
            
            // The predicted position is tested, so the block change happens on the frame the step
            // would reach or pass the stationary position, not one frame late.
            if (Owner.transform.position.x + offsetX >= Owner.m_StageManager.CurrentStationalPosition)
            {
                BlockInfo blockInfo = Owner.m_StageManager.EnterNewBlock();
                
                if(blockInfo != null)
                {
                    // A block speed of 0 or below keeps the current speed. A positive speed below
                    // 1 is raised to 1, so 0.4 becomes 1, while 3 is taken as is.
                    if(blockInfo.speed > 0 && blockInfo.speed != speed)
                    {
                        if(blockInfo.speed < 1)
                        {
                            speed = 1;
                        }
                        else
                        {
                            speed = blockInfo.speed;
                        }
                    }

                    Owner.speed = speed;

                    if (blockInfo.isInHoles != Owner.isInHoles)
                    {
                        Owner.isInHoles = blockInfo.isInHoles;
                        if (blockInfo.isInHoles)
                        {
                            Owner.m_StageManager.BackGroundManager.SetFrontsActive(false);
                        }
                        else
                        {
                            Owner.m_StageManager.BackGroundManager.SetFrontsActive(true);
                        }
                    }

                    // The step is replaced by the exact distance to the block's posX, so the
                    // camera lands on it instead of overshooting. Execution then continues to the
                    // lines below after the switch, so that final step is still applied and
                    // Velocity holds it for this frame, even though StationalStatus.Enter zeroed
                    // it.
                    if (blockInfo.isStational)
                    {
                        offsetX = blockInfo.posX - Owner.transform.position.x;
                        Owner.ChangeStatus(CameraStates.Stational);
                    }

                    // A tutorial is started only when the block is flagged and also names a
                    // non-empty path.
                    if (blockInfo.isTutorial && !string.IsNullOrEmpty(blockInfo.tutorialPath))
                    {
                        Owner.m_StageManager.ChangeStatus(StageManager.StageManagerStates.Tutorial, blockInfo.tutorialPath);
                    }
                }
            }

            // For example, a speed of 5 and a frame of 0.02 s give a step of 0.1 along x.
            Owner.velocity = new Vector3(offsetX, 0, 0);
            Owner.transform.position += Owner.velocity;
        }
    }

    private class StationalStatus : CameraStatus
    {
        private float lastBuffTime = 0;

        public StationalStatus(CameraController _owner) : base(_owner, CameraStates.Stational)
        {
        }

        public override void Enter(object param)
        {
            // Zeroed on entry so readers of Velocity see no motion during the frame of the stop.
            Owner.velocity = Vector3.zero;
        }

        public override void Update()
        {
            if(Time.time - lastBuffTime > 1.0f)
            {
                Owner.m_StageManager.CheckAirdrop();
                Owner.m_StageManager.CheckSkill();
                lastBuffTime = Time.time;
            }

            Owner.velocity = Vector3.zero;
        }
    }

    /// <summary>
    /// The value passed to ChangeStatus picks which state object the switch assigns.
    /// </summary>
    public enum CameraStates
    {
        Loading,
        GameStart,
        GameEnd,
        GameComplete,
        Moving,
        Stational,
    }
}

/*
 * Drives the battle HUD and turns player input into a movement direction that other code reads.
 * Start sizes the panel to the screen and pins the corner panels, with positions measured from the
 * panel's centre. Each Update flashes the blood and oil frames while their values are low, then
 * builds Direction, Angle and DirectionControlled. On mobile that comes from a floating pad opened
 * by a touch on the left half of the screen; elsewhere it comes from WASD or the arrow keys.
 * Outside code pushes bar, weapon and shooting state in through the public setters and button
 * callbacks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BattlePanel : MonoBehaviour
{
    [SerializeField]
    private StageManager m_StageManager;

    [SerializeField]
    private BattleWeaponPanel m_WeaponPanel;
    public BattleWeaponPanel WeaponPanel
    {
        get
        {
            return m_WeaponPanel;
        }
    }

    [SerializeField]
    private BattleSkillPanel m_SkillPanel;
    public BattleSkillPanel SkillPanel
    {
        get
        {
            return m_SkillPanel;
        }
    }

    [SerializeField]
    private FaultPanel m_FaultPanel;
    public FaultPanel FaultPanel
    {
        get
        {
            return m_FaultPanel;
        }
    }

    [SerializeField]
    private Image m_BloodBar;

    [SerializeField]
    private Image m_BloodFrame;

    [SerializeField]
    private Image m_OilBar;

    [SerializeField]
    private Image m_OilFrame;

    [SerializeField]
    private Image m_WeaponIcon;

    [SerializeField]
    private Image m_WeaponCooldown;

    [SerializeField]
    private Text m_WeaponAmount;

    [SerializeField]
    private RectTransform m_BottomRightPanel;

    [SerializeField]
    private RectTransform m_TopLeftPanel;

    [SerializeField]
    private RectTransform m_TopRightPanel;

    [SerializeField]
    private RectTransform m_DirectionPad;

    [SerializeField]
    private RectTransform m_DirectionPadLever;

    [SerializeField]
    private Button m_PauseBtn;

    [SerializeField]
    private Sprite[] m_WeaponSprites = null;

    private bool directionControlled = false;
    public bool DirectionControlled
    {
        get
        {
            return directionControlled;
        }
    }

    /// <summary>
    /// The fingerId of the touch that owns the direction pad, or -1 when no touch owns it; Update
    /// uses -1 to decide between looking for a new touch and following the current one.
    /// </summary>
    private int directionFingerId = -1;

    private Vector2 direction = Vector2.zero;
    public Vector2 Direction
    {
        get
        {
            return direction;
        }
    }

    private Vector2 directionStartPosition = Vector2.zero;

    /// <summary>
    /// These are placeholders only; Start replaces them with half of the real screen size. Update
    /// uses them to turn touch pixel positions into the panel's centred coordinates.
    /// </summary>
    private float halfScreenWidth = 960f;
    private float halfScreenHeight = 540f;

    /// <summary>
    /// Holds a value in [-45, 45] degrees that depends only on how far the input points up or down,
    /// with left and right folded together. Straight up gives 45, level gives 0, straight down
    /// gives -45.
    /// </summary>
    private float angle;
    public float Angle
    {
        get
        {
            return angle;
        }
    }

    private bool shooting = false;
    public bool Shooting
    {
        get
        {
            return shooting;
        }
    }

    /// <summary>
    /// The corner positions below assume the panel's local origin is its centre. For example, on a
    /// 1920x1080 screen the bottom-right panel goes to (960, -540).
    /// </summary>
    void Start()
    {
        (transform as RectTransform).sizeDelta = new Vector2(Screen.width, Screen.height);

        halfScreenWidth = Screen.width * 0.5f;
        halfScreenHeight = Screen.height * 0.5f;

        m_BottomRightPanel.localPosition = new Vector3(Screen.width * 0.5f, -Screen.height * 0.5f);

        m_TopLeftPanel.localPosition = new Vector3(-Screen.width * 0.5f, Screen.height * 0.5f);

        m_TopRightPanel.localPosition = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f);

        m_DirectionPad.gameObject.SetActive(false);
        m_PauseBtn.onClick.AddListener(OnPauseBtnClick);
    }

    void Update()
    {
        // The flash interval shrinks as the value drops: at 0.3 the frame toggles every 0.6 s, at
        // 0.1 every 0.2 s. Below 0.05 the interval is clamped to 0.1 s.
        if (currBloodPercent <= 0.3f)
        {
            float t = currBloodPercent * 2;
            if (t < 0.1f)
            {
                t = 0.1f;
            }
            if (Time.time - lastChangeBloodColorTime >= t)
            {
                if (isBloodFrameRed)
                {
                    m_BloodFrame.color = Color.white;
                    isBloodFrameRed = false;
                }
                else
                {
                    m_BloodFrame.color = Color.red;
                    isBloodFrameRed = true;
                }
                lastChangeBloodColorTime = Time.time;
            }
        }

        // Uses the same flashing rule as the blood frame, but with the oil timer, which the
        // LastChageOilColorTime property can also move.
        if (currOilPercent <= 0.3f)
        {
            float t = currOilPercent * 2;
            if (t < 0.1f)
            {
                t = 0.1f;
            }
            if (Time.time - lastChangeOilTime >= t)
            {
                if (isOilFrameRed)
                {
                    m_OilFrame.color = Color.white;
                    isOilFrameRed = false;
                }
                else
                {
                    m_OilFrame.color = Color.red;
                    isOilFrameRed = true;
                }
                lastChangeOilTime = Time.time;
            }
        }

        if (Application.isMobilePlatform)
        {
            // When no finger owns the pad, the first newly begun touch on the left half of the
            // screen claims it. Touches on the right half stay free for buttons such as shooting.
            if (directionFingerId == -1)
            {
                Touch[] touches = Input.touches;
                foreach (Touch t in touches)
                {
                    if (t.phase == TouchPhase.Began)
                    {
                        if (t.position.x < Screen.width * 0.5f)
                        {
                            m_DirectionPad.gameObject.SetActive(true);
                            directionStartPosition = t.position;
                            // Subtracts half the screen size to turn the touch's screen position,
                            // measured from the bottom-left corner, into the panel's centred local
                            // space. This places the pad under the finger.
                            m_DirectionPad.localPosition = new Vector3(directionStartPosition.x - halfScreenWidth, directionStartPosition.y - halfScreenHeight, 0);
                            directionFingerId = t.fingerId;
                            directionControlled = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                bool isInput = false;
                for (int i = 0; i < Input.touchCount; ++i)
                {
                    Touch t = Input.touches[i];
                    if (t.fingerId == directionFingerId)
                    {
                        isInput = true;
                        if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
                        {
                            m_DirectionPadLever.localPosition = Vector3.zero;
                            m_DirectionPad.gameObject.SetActive(false);
                            directionFingerId = -1;
                            directionControlled = false;
                            direction = Vector2.zero;
                            angle = 0;
                        }
                        else
                        {
                            // Only the angle of the drag is kept, so Direction is always unit
                            // length however far the finger moves. A zero delta gives Atan2(0,0) =
                            // 0, which points right.
                            Vector2 delta = t.position - directionStartPosition;
                            float a = Mathf.Atan2(delta.y, delta.x);
                            direction = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
                            float deg = a * Mathf.Rad2Deg;
                            // Folds the full circle into [-45, 45] by halving the angle from the
                            // horizontal. For example, a drag at 135° gives (180 - 135) * 0.5 =
                            // 22.5, and one at -135° gives (-180 + 135) * 0.5 = -22.5. Both match
                            // the keyboard's up-left and down-left values.
                            if (deg >= 0)
                            {
                                if (deg <= 90)
                                {
                                    angle = deg * 0.5f;
                                }
                                else
                                {
                                    angle = (180.0f - deg) * 0.5f;
                                }
                            }
                            else
                            {
                                if (deg >= -90)
                                {
                                    angle = deg * 0.5f;
                                }
                                else
                                {
                                    angle = (-180.0f - deg) * 0.5f;
                                }
                            }
                            // The lever is always drawn 50 units from the pad centre in the drag
                            // direction, whatever the drag length.
                            m_DirectionPadLever.localPosition = direction * 50;
                        }
                        break;
                    }
                }
                // The tracked finger is no longer in the touch list even though no Ended or
                // Canceled phase was seen, so the pad is reset the same way as on release.
                if (!isInput)
                {
                    m_DirectionPadLever.localPosition = Vector3.zero;
                    m_DirectionPad.gameObject.SetActive(false);
                    directionFingerId = -1;
                    directionControlled = false;
                    direction = Vector2.zero;
                    angle = 0;
                }
            }
        }
        else
        {
            bool left = Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow);
            bool right = Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow);
            bool up = Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow);
            bool down = Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow);

            if (!left && !right && !up && !down)
            {
                directionControlled = false;
                direction = Vector2.zero;
                angle = 0;
            }
            else
            {
                // Left wins over right and up wins over down when both keys of a pair are held.
                // The radian values give the eight compass directions; for example, left+down uses
                // 1.25π (225°), so Direction is about (-0.71, -0.71) and Angle is -22.5.
                float a = 0.0f;
                if (left)
                {
                    if (up)
                    {
                        angle = 22.5f;
                        a = Mathf.PI * 0.75f;
                    }
                    else if (down)
                    {
                        angle = -22.5f;
                        a = Mathf.PI * 1.25f;
                    }
                    else
                    {
                        angle = 0.0f;
                        a = Mathf.PI;
                    }
                }
                else if (right)
                {
                    if (up)
                    {
                        angle = 22.5f;
                        a = Mathf.PI * 0.25f;
                    }
                    else if (down)
                    {
                        angle = -22.5f;
                        a = Mathf.PI * 1.75f;
                    }
                    else
                    {
                        angle = 0.0f;
                        a = 0.0f;
                    }
                }
                else if (up)
                {
                    angle = 45.0f;
                    a = Mathf.PI * 0.5f;
                }
                else if (down)
                {
                    angle = -45.0f;
                    a = Mathf.PI * 1.5f;
                }
                directionControlled = true;
                direction = new Vector2(Mathf.Cos(a), Mathf.Sin(a));
            }
        }
    }

    float currBloodPercent;
    float lastChangeBloodColorTime;
    bool isBloodFrameRed = false;
    /// <summary>
    /// Takes a fill fraction, where 1 means a full bar. Each call at or below 0.3 sets the frame
    /// red and restarts the flash timer, so Update's next toggle comes one interval after this
    /// call.
    /// </summary>
    public void SetBloodBar(float leftPercentage)
    {
        m_BloodBar.fillAmount = leftPercentage;
        currBloodPercent = leftPercentage;
        if (currBloodPercent <= 0.3f)
        {
            lastChangeBloodColorTime = Time.time;
            m_BloodFrame.color = Color.red;
            isBloodFrameRed = true;
        }
        else
        {
            m_BloodFrame.color = Color.white;
            isBloodFrameRed = false;
        }
    }

    float currOilPercent;
    float lastChangeOilTime;
    bool isOilFrameRed = false;
    /// <summary>
    /// Exposes the oil flash timer. Setting it to a later time delays the next toggle Update makes
    /// while oil is low.
    /// </summary>
    public float LastChageOilColorTime
    {
        get
        {
            return lastChangeOilTime;
        }
        set
        {
            lastChangeOilTime = value;
        }
    }
    /// <summary>
    /// Follows the same rules as SetBloodBar, but for the oil bar and oil frame.
    /// </summary>
    public void SetOilBar(float percent)
    {
        m_OilBar.fillAmount = percent;
        currOilPercent = percent;
        if (currOilPercent <= 0.3f)
        {
            LastChageOilColorTime = Time.time;
            m_OilFrame.color = Color.red;
            isOilFrameRed = true;
        }
        else
        {
            m_OilFrame.color = Color.white;
            isOilFrameRed = false;
        }
    }

    public void SetWeaponCooldown(float percent)
    {
        m_WeaponCooldown.fillAmount = percent;
    }

    public void SetWeaponAmount(int amount)
    {
        m_WeaponAmount.text = "x" + amount;
    }

    /// <summary>
    /// None hides the icon, the count and the cooldown overlay. For any other type, an amount of -1
    /// or below hides only the count, and the default of 0 shows "x0". The sprite is picked by the
    /// enum's integer value, so m_WeaponSprites needs an entry at every value that can be passed.
    /// </summary>
    public void SetWeaponType(Plane.PlaneWeaponTypes type, int amount = 0, float fillAmount = 0.0f)
    {
        if (type == Plane.PlaneWeaponTypes.None)
        {
            m_WeaponAmount.enabled = false;
            m_WeaponIcon.enabled = false;
            m_WeaponCooldown.enabled = false;
        }
        else
        {
            m_WeaponAmount.enabled = true;
            m_WeaponIcon.enabled = true;
            m_WeaponCooldown.enabled = true;
            if (amount > -1)
            {
                m_WeaponAmount.enabled = true;
                m_WeaponAmount.text = "x" + amount;
            }
            else
            {
                m_WeaponAmount.enabled = false;
            }
            m_WeaponCooldown.fillAmount = fillAmount;
            m_WeaponIcon.sprite = m_WeaponSprites[(int)type];
        }
    }

    public void OnShootBtnDown()
    {
        shooting = true;
    }

    public void OnShootBtnUp()
    {
        shooting = false;
    }

    /// <summary>
    /// Moving the pointer onto the shoot button counts as pressing it, and leaving counts as
    /// releasing it. A touch that slides on or off therefore starts or stops shooting.
    /// </summary>
    public void OnShootBtnEnter()
    {
        shooting = true;
    }

    public void OnShootBtnExit()
    {
        shooting = false;
    }

    /// <summary>
    /// Opens the stage manager's pause panel and plays its button click sound at full volume.
    /// </summary>
    public void OnPauseBtnClick()
    {
        m_StageManager.ShowPausePanel();
        AudioManager.Instance.PlaySound(m_StageManager.BtnClip, 1.0f, false);
    }
}

/*
 * Shows up to three plane faults at once, each on a FaultHandler that owns one button plus a short
 * and a long progress bar. BindHandler gives a fault the first idle handler and attaches that
 * handler to the fault. Refresh draws the fault's level and percent, and a button click is
 * forwarded to the fault. Dismiss returns a handler to idle, and handlingCount lets BindHandler
 * refuse once all three are bound. Initialize must run before anything else, since it builds the
 * handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FaultPanel : MonoBehaviour
{
    [SerializeField]
    Image[] m_ShortRedBars = new Image[0];
    [SerializeField]
    Image[] m_ShortGreenBars = new Image[0];

    [SerializeField]
    Image[] m_LongRedBars = new Image[0];
    [SerializeField]
    Image[] m_LongGreenBars = new Image[0];

    [SerializeField]
    Image[] m_LongFrames = new Image[0];
    [SerializeField]
    Image[] m_ShortFrames = new Image[0];

    [SerializeField]
    Image[] m_LongBackgrounds = new Image[0];
    [SerializeField]
    Image[] m_ShortBackgrounds = new Image[0];

    [SerializeField]
    GameObject[] m_ShortBars = new GameObject[0];
    [SerializeField]
    GameObject[] m_LongBars = new GameObject[0];

    [SerializeField]
    Button[] m_Btns = new Button[0];

    [SerializeField]
    Sprite[] m_FaultSprites = new Sprite[0];

    StageManager stageManager;


    /// <summary>
    /// One fault row; currentFault being null marks it idle and free for BindHandler.
    /// </summary>
    public class FaultHandler
    {
        public Image shortRedBar;
        public Image shortGreenBar;
        public Image shortFrame;
        public Image shortBackground;
        public GameObject shortBarObj;

        public Image longRedBar;
        public Image longGreenBar;
        public Image longFrame;
        public Image longBackground;
        public GameObject longBarObj;

        public Button btn;

        public Image btnImg;

        public Vector3 origianlPos;

        public Plane.PlaneFault currentFault;

        public FaultPanel panel;

        public FaultHandler()
        {

        }

        /// <summary>
        /// A bound handler forwards the click to its fault; an idle one only clears itself.
        /// </summary>
        public void OnBtnClick()
        {
            if(currentFault != null)
            {
                currentFault.OnBtnClick();
            }
            else
            {
                Dismiss();
            }
        }

        /// <summary>
        /// Hides both bars and the button and restores the long bar's parent to the position
        /// recorded in Initialize. Every call lowers handlingCount, whether or not a fault was
        /// bound.
        /// </summary>
        public void Dismiss()
        {
            btnImg.sprite = null;
            longBarObj.SetActive(false);
            longBarObj.transform.parent.localPosition = origianlPos;
            shortBarObj.SetActive(false);

            btnImg.enabled = false;
            btn.enabled = false;

            currentFault = null;
            panel.handlingCount--;
        }

        public void Bind(Plane.PlaneFault fault)
        {
            currentFault = fault;

            // faultTypeIndexDict picks the button sprite; a fault type missing from it makes the
            // Dictionary indexer throw KeyNotFoundException.
            btnImg.sprite = panel.m_FaultSprites[panel.faultTypeIndexDict[fault.Type]];
            btnImg.enabled = true;
            btn.enabled = true;

            shortBarObj.SetActive(true);

            // A newly bound fault starts on the short bar, with the green fill set to its current
            // percent.
            shortRedBar.fillAmount = 0;
            shortGreenBar.fillAmount = fault.CurretPercent;

            panel.handlingCount++;
        }

        /// <summary>
        /// Needs a bound fault. Level 1 or below uses the short bar, and higher levels use the long
        /// bar. A positive percent fills green, capped at 1, so 1.3 shows full. Zero or negative
        /// fills red with the sign flipped: -0.4 shows 0.4, and anything below -1 shows full.
        /// </summary>
        public void Refresh()
        {
            if (currentFault.CurrentLevel <= 1)
            {
                //显示小条
                longBarObj.SetActive(false);
                shortBarObj.SetActive(true);

                if (currentFault.CurretPercent > 0)
                {
                    shortRedBar.enabled = false;
                    shortRedBar.fillAmount = 0;

                    shortGreenBar.enabled = true;
                    shortGreenBar.fillAmount = currentFault.CurretPercent <= 1 ? currentFault.CurretPercent : 1;
                }
                else
                {
                    shortGreenBar.fillAmount = 0;
                    shortGreenBar.enabled = false;

                    shortRedBar.enabled = true;
                    shortRedBar.fillAmount = currentFault.CurretPercent >= -1 ? -currentFault.CurretPercent : 1;
                }
            }
            else
            {
                //显示长条
                shortBarObj.SetActive(false);
                longBarObj.SetActive(true);
                if (currentFault.CurretPercent > 0)
                {
                    longRedBar.enabled = false;
                    longRedBar.fillAmount = 0;

                    longGreenBar.enabled = true;
                    longGreenBar.fillAmount = currentFault.CurretPercent <= 1 ? currentFault.CurretPercent : 1;
                }
                else
                {
                    longGreenBar.fillAmount = 0;
                    longGreenBar.enabled = false;

                    longRedBar.enabled = true;
                    longRedBar.fillAmount = currentFault.CurretPercent >= -1 ? -currentFault.CurretPercent : 1;
                }
            }
        }
    }


    /// <summary>
    /// Fault type to sprite index in m_FaultSprites; Bind looks up every fault's type here.
    /// </summary>
    Dictionary<Plane.FaultTypes, int> faultTypeIndexDict = new Dictionary<Plane.FaultTypes, int>()
    {
        { Plane.FaultTypes.LeakOil, 3},
        { Plane.FaultTypes.Broken, 2},
        { Plane.FaultTypes.Fire, 1},
        { Plane.FaultTypes.WeaponSmoke, 4},
        { Plane.FaultTypes.WingSmoke, 5},
        { Plane.FaultTypes.LoseControl, 0}
    };

    /// <summary>
    /// Fixed at three handlers; Initialize reads indices 0 to 2 of every inspector array, and Hide
    /// and the button methods address these slots directly.
    /// </summary>
    FaultHandler[] faultHandlers = new FaultHandler[3];

    int handlingCount;

    public void Initialize(StageManager _stageManager)
    {
        stageManager = _stageManager;


        for (int i = 0; i < faultHandlers.Length; i++)
        {
            // The long bar's parent starting position is stored so Dismiss can put it back.
            FaultHandler handler = new FaultHandler()
            {
                shortRedBar = m_ShortRedBars[i],
                shortGreenBar = m_ShortGreenBars[i],
                shortBarObj = m_ShortBars[i],
                shortFrame = m_ShortFrames[i],
                shortBackground = m_ShortBackgrounds[i],

                longRedBar = m_LongRedBars[i],
                longGreenBar = m_LongGreenBars[i],
                longBackground = m_LongBackgrounds[i],
                longFrame = m_LongFrames[i],
                longBarObj = m_LongBars[i],

                btn = m_Btns[i],
                panel = this,
                origianlPos = m_LongBars[i].transform.parent.localPosition,
            };

            // The button's own Image carries the fault sprite.
            handler.btnImg = handler.btn.GetComponent<Image>();

            // Starts each handler idle, with bars and button hidden.
            handler.Dismiss();
            faultHandlers[i] = handler;
        }
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        transform.localPosition = new Vector3(Screen.width * .5f, 0);
    }

    public void Hide()
    {
        faultHandlers[0].Dismiss();
        faultHandlers[1].Dismiss();
        faultHandlers[2].Dismiss();

        // Dismiss decrements even on idle handlers, so the count is reset to 0 after the three
        // calls.
        handlingCount = 0;

        gameObject.SetActive(false);
        transform.localPosition = new Vector3(Screen.width, 0);
    }

    public bool BindHandler(Plane.PlaneFault fault)
    {
        // All three handlers are bound, so the fault is refused without searching.
        if(handlingCount >= faultHandlers.Length)
        {
            return false;
        }


        for(int i = 0; i < faultHandlers.Length; i++)
        {
            FaultHandler handler = faultHandlers[i];

            // The first idle handler in index order takes the fault, and Attach then gives the
            // fault this handler.
            if(handler.currentFault == null)
            {
                handler.Bind(fault);
                fault.Attach(handler);
                return true;
            }
        }

        // Reached only when handlingCount says a handler is free but none has a null currentFault.
        return false;
    }

    public void OnBtn1Click()
    {
        faultHandlers[0].OnBtnClick();
    }

    public void OnBtn2Click()
    {
        faultHandlers[1].OnBtnClick();
    }

    public void OnBtn3Click()
    {
        faultHandlers[2].OnBtnClick();
    }




}

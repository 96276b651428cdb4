/*
 * Controls the main scene's panel flow and camera. Awake loads player data and sets the frame
 * rate, multitouch and screen sleep. Start opens the title panel on the first run of the process
 * or the main panel on later loads, then registers the shared tip, unlock and reborn panels with
 * UIManager. Button handlers fade out currPanel before fading in the next panel and slide the
 * camera along X. The reborn path plays a rewarded video on mobile and routes its result code
 * through OnRebornComplete.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainScene : MonoBehaviour
{
    [SerializeField] List<AudioClip> m_ButtonSounds;

    /// <summary>
    /// Static, so it outlives scene reloads within one run; Start sets it to false, so every later
    /// load skips the title.
    /// </summary>
    public static bool FirstRun = true;
    //摄像机
    public Camera m_Camera;

    //不同的恩界面显示
    [Header("UI对象Prefab")]
    public GameObject m_Title;
    public GameObject m_Main;
    public GameObject m_Tip;
    public GameObject m_StageList;
    public GameObject m_Unlock;
    public GameObject m_Reborn;
    public GameObject m_Chry;
    public GameObject m_Shop;

    /// <summary>
    /// Holds the panel that the next transition hides; it is set in Start or inside show-complete
    /// callbacks.
    /// </summary>
    GameObject currPanel;

    #region OverrideMethod
    void Awake()
    {
        PlayerData.Init(false);
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = true;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        if (FirstRun == true)
        {
            // The title view keeps the camera at X 0; the main panel uses -222 and sub panels use
            // -328.
            m_Camera.transform.position = new Vector3(0, 0, -10);
            m_Title.GetComponent<Panel_Title>().Show(1.50f);
            m_Main.SetActive(false);
            m_StageList.SetActive(false);
            m_Shop.SetActive(false);

            SDKFuc.Instance.SetUserLevel(PlayerData.CurrStageLv);
            currPanel = m_Title;
        }
        else
        {
            m_StageList.SetActive(false);
            m_Title.SetActive(false);
            m_Shop.SetActive(false);

            m_Main.GetComponent<Panel_Main>().Show(0.5f, () => {
                currPanel = m_Main;
                m_Main.GetComponent<Panel_Main>().ShowComponent(0);
            });
            m_Camera.transform.DOMoveX(-222, 0.5f);
        }

        UIManager.Tips = m_Tip;
        UIManager.Unlock = m_Unlock;
        UIManager.Reborn = m_Reborn;
        // The tip and unlock overlays are stretched to the full screen size in pixels.
        UIManager.Tips.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        UIManager.Unlock.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);

        FirstRun = false;
        UIManager.ButtonSounds = m_ButtonSounds;
    }
    #endregion

    #region NoneOverridePublicMethod
    public void OnPlayClick()
    {
        // The event is logged only when play is pressed from the title.
        if (m_Title.activeInHierarchy)
        {
            SDKFuc.Instance.LogEvent("9");
        }
        // The main panel's show starts only after the current panel's hide finishes, and currPanel
        // changes only once that show completes.
        currPanel.GetComponent<FadeUI>().Hide(0.5f, () => {
            m_Main.GetComponent<Panel_Main>().Show(0.5f, () => {
                currPanel = m_Main;
                m_Main.GetComponent<Panel_Main>().ShowComponent(0);
            });
            m_Camera.transform.DOMoveX(-222, 1.50f);
        });

    }

    public void OnStartLevel()
    {
        currPanel.GetComponent<FadeUI>().Hide(0.5f, () =>
        {
            currPanel = m_StageList;
            m_StageList.GetComponent<FadeUI>().Show(0.2f);
        });
        // The camera move starts at once and runs alongside the fade instead of waiting for it.
        m_Camera.transform.DOMoveX(0, 1.0f);
        SDKFuc.Instance.LogEvent("11");
    }

    public void OnOpenShop(int page)
    {
        m_Shop.GetComponent<Panel_Shop>().TargetPage = page;
        m_Shop.GetComponent<Panel_Shop>().Show(0.2f);
    }

    public void OnOpenSubPanel()
    {
        m_Camera.transform.DOMoveX(-328, 0.5f);
    }

    public void OnOpenHome()
    {
        m_Camera.transform.DOMoveX(-222, 0.5f);
    }

    public void OnCloseUnlock()
    {
        m_Unlock.SetActive(false);
        UIManager.LockHome = false;
        UIManager.ShowReborn();
    }

    public void CloseTip()
    {
        m_Tip.SetActive(false);
    }

    public void OnNoticeClick()
    {
        UIManager.ShowTips("Thank you for playing our game, we will make it better.");

        SDKFuc.Instance.LogEvent("10");

    }

    public void OnReborn()
    {
        // On mobile with no network only a tip appears; off mobile the reward is granted at once
        // through code 2.
        if (Application.isMobilePlatform)
        {
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                UIManager.ShowTips("No Network Connection");
            }
            else
            {
                SDKFuc.Instance.LogEvent("5");
                m_Chry.GetComponent<ChryPanel>().Show();
                AdManager.instance.ClickVideoAds(OnRebornComplete);
                AdManager.instance.ShowRewardBasedVideo();
            }
            

        }
        else//非移动平台直接放行
        {
            OnRebornComplete(2, string.Empty);
        }
    }

    /// <summary>
    /// Code 0 replays the video, 1 logs and cancels the reborn, and 2 logs, completes the reborn
    /// and reshows the home panel. Any other code only hides m_Chry's panel and unlocks home.
    /// </summary>
    public void OnRebornComplete(int code, string msg)
    {
        m_Chry.GetComponent<ChryPanel>().Hide();
        Debug.Log("OnVideoAdsCallback: code = " + code + ", msg = " + msg);
        if (code == 0) //retry
        {
            AdManager.instance.ShowRewardBasedVideo();
        }
        else if (code == 1)//Cancel
        {
            SDKFuc.Instance.LogEvent("6");
            OnRebornCancel();
        }
        else if (code == 2)//complete
        {
            SDKFuc.Instance.LogEvent("8");
            m_Reborn.GetComponent<Panel_Reborn>().OnComplete();
            m_Main.GetComponent<Panel_Main>().m_Home.GetComponent<FadeUI>().Show(0.2f);

        }

        // LockHome is cleared for every code, including the retry.
        UIManager.LockHome = false;
    }

    public void OnRebornCancel()
    {
        UIManager.LockHome = false;
        m_Reborn.SetActive(false);
    }

    private void OnApplicationQuit()
    {
        // All player data is saved when the application quits.
        PlayerData.SaveAll();
    }
    #endregion
}

/*
 * Runs a daily sequence of up to three timed gold rewards, keeping the current reward index and
 * countdown start in PlayerData.Reward so progress survives restarts. Start restores or resets
 * that state. Update counts down and shows the remaining mm:ss until the wait has passed, then
 * marks the reward claimable and starts an endless shake. A click while claimable opens
 * GoldRewardPanel with the amount. Reset then moves to the next reward, restarts at reward 1 on a
 * new day, or hides the button after the third.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GoldRewardBtn : MonoBehaviour
{
    [SerializeField]
    private GoldRewardPanel m_GoldRewardPanel;
    [SerializeField]
    private Text m_TimeOutLbl;
    [SerializeField]
    private Text m_GoldNumLbl;
    [SerializeField]
    private Button m_Button;

    /// <summary>
    /// Start of the running countdown in DateTime ticks; TimeOut holds its length in seconds.
    /// </summary>
    private long Tick;
    private long TimeOut;
    /// <summary>
    /// Set once the wait has passed; it stops the countdown in Update and lets clicks through in
    /// OnClickBtn.
    /// </summary>
    private bool isReceive;

    private class GoldRewardInfo
    {
        public int GoldNum;
        public long Time;
    }

    private Tweener tween;

    private void Start()
    {
        long tempGoldTime = PlayerData.Reward.GoldTime;
        int tempGoldRewardNum = PlayerData.Reward.GoldRewardNum;

        // A zero start time means no reward has begun yet, so the sequence starts at reward 1.
        if (tempGoldTime == 0)
        {
            SetGoldRewardInfo(1);
        }
        else
        {
            long currTick = DateTime.Now.Ticks;
            long offTick = currTick - tempGoldTime;
            // Clamped so a clock set backwards reads as no time passed rather than a negative
            // wait.
            offTick = offTick < 0 ? 0 : offTick;

            // Counts calendar days, not 24-hour spans: a start at 23:50 and a check at 00:10 give
            // 1, so the sequence restarts.
            int day = (new DateTime(currTick).Date - new DateTime(tempGoldTime).Date).Days;
            if(day >= 1)//隔天了
            {
                SetGoldRewardInfo(1);
            }
            else
            {
                // Reset stores 4 after the third reward is claimed, so a value above 3 means
                // today's rewards are done; returning here also skips adding the click listener.
                if (PlayerData.Reward.GoldRewardNum > 3)
                {
                    gameObject.SetActive(false);
                    return;
                }

                GoldRewardInfo info = GetGoldCfg(tempGoldRewardNum);
                m_GoldNumLbl.text = "+"+info.GoldNum;

                long time = info.Time;

                // Converts seconds to ticks, e.g. reward 2 waits 900 s, which is 9,000,000,000
                // ticks.
                long needTick = time * TimeSpan.TicksPerSecond;
                if (offTick >= needTick)
                {
                    isReceive = true;
                    ShowTween();
                }

                // Resumes from the stored start rather than from now, so time spent while the game
                // was closed counts.
                Tick = PlayerData.Reward.GoldTime;
                TimeOut = time;
            }
        }

        m_Button.onClick.AddListener(OnClickBtn);
    }

    private void Update()
    {
        if (isReceive) return;

        long currTick = DateTime.Now.Ticks;
        long offTick = currTick - Tick;
        offTick = offTick < 0 ? 0 : offTick;

        long needTick = TimeOut * TimeSpan.TicksPerSecond;
        
        if (offTick >= needTick)
        {
            isReceive = true;
            ShowTween();
        }
        else
        {
            // Whole seconds left, rounded down; e.g. 125 s shows as 02:05.
            long overSec = (needTick - offTick) / TimeSpan.TicksPerSecond;
            long minute = overSec / 60;
            long second = overSec % 60;

            string minuteText = minute > 9 ?  minute + "" : "0" + minute;
            string secondText = second > 9 ?  second + "" : "0" + second;

            m_TimeOutLbl.text =  minuteText +":"+ secondText;
        }
    }

    public void Reset()
    {
        HideTween();
        long currTick = DateTime.Now.Ticks;

        // The day change is measured from Tick, the start of the countdown just claimed.
        int day = (new DateTime(currTick).Date - new DateTime(Tick).Date).Days;
        if (day >= 1)
        {
            SetGoldRewardInfo(1);
        }
        else
        {
            // After the third reward the index is pushed to 4, the marker Start checks to keep the
            // button hidden for the rest of the day.
            if(PlayerData.Reward.GoldRewardNum == 3)
            {
                PlayerData.Reward.GoldRewardNum++;
                PlayerData.Reward.Save();
                gameObject.SetActive(false);
                return;
            }

            int index = PlayerData.Reward.GoldRewardNum + 1;
            SetGoldRewardInfo(index);
        }

        PlayerData.Reward.Save();
    }

    /// <summary>
    /// Starts the countdown for the given reward from now and saves the start and index together so
    /// Start can restore them. It also clears isReceive so Update runs again.
    /// </summary>
    private void SetGoldRewardInfo(int _index)
    {
        Tick = DateTime.Now.Ticks;

        GoldRewardInfo info = GetGoldCfg(_index);
        TimeOut = info.Time;

        PlayerData.Reward.GoldTime = Tick;
        PlayerData.Reward.GoldRewardNum = _index;
        PlayerData.Reward.Save();

        m_GoldNumLbl.text = "+" + info.GoldNum;
        m_TimeOutLbl.gameObject.SetActive(true);

        isReceive = false;
    }

    private void OnClickBtn()
    {
        if (!isReceive) return;

        GoldRewardInfo info = GetGoldCfg(PlayerData.Reward.GoldRewardNum);
        m_GoldRewardPanel.Show(this,info.GoldNum);
    }

    private void ShowTween()
    {
        m_TimeOutLbl.gameObject.SetActive(false);
        // Shakes around z by up to 5 degrees in 0.5 s and loops forever with Yoyo until HideTween
        // kills it.
        tween = transform.DOShakeRotation(0.5f, new Vector3(0, 0, 5), 10, 90, false)
            .SetLoops(-1, LoopType.Yoyo)
            .Pause();
        tween.Play();
    }

    private void HideTween()
    {
        tween.Kill(false);
    }

    /// <summary>
    /// Maps reward index 1 to 3 to gold and wait seconds; any other index falls through and returns
    /// 0 gold and a 0-second wait.
    /// </summary>
    private GoldRewardInfo GetGoldCfg(int _index)
    {
        GoldRewardInfo info = new GoldRewardInfo();
        switch (_index)
        {
            case 1:
                info.GoldNum = 200;
                info.Time = 300;
                break;
            case 2:
                info.GoldNum = 500;
                info.Time = 900;
                break;
            case 3:
                info.GoldNum = 1000;
                info.Time = 1500;
                break;
        }
        return info;
    }
}

/*
 * Drives a timed daily reward of five characters, offered in three stages in a row, with its state
 * kept in PlayerData.Reward. ActorTime holds the stage start in DateTime ticks, ActorRewardNum the
 * stage (1–3, and 4 once all are claimed), and ActorType the rolled unit. Start restores or
 * restarts the cycle, and Update counts down until the stage is ready, then shakes the button. A
 * click opens the reward panel with this button. Reset kills the shake and then starts the next
 * stage, or hides the button after stage 3.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterRewardBtn : MonoBehaviour
{
    [SerializeField]
    private CharacterRewardPanel m_CharacterRewardPanel;
    [SerializeField]
    private Text m_TimeOutLbl;
    [SerializeField]
    private Text m_CharacterNumLbl;
    [SerializeField]
    private Image m_ActorImg;
    [SerializeField]
    private Button m_Button;
    [SerializeField]
    private List<Sprite> m_Sprites = new List<Sprite>();

    /// <summary>
    /// DateTime ticks when the current stage started; TimeOut is that stage's wait in seconds.
    /// </summary>
    private long Tick;
    private long TimeOut;
    /// <summary>
    /// True once the wait has passed; it stops the countdown and allows clicks.
    /// </summary>
    private bool isReceive;
    
    private Tweener tween;
    // Use this for initialization
    void Start()
    {
        long _tick = PlayerData.Reward.ActorTime;
        int _index = PlayerData.Reward.ActorRewardNum;

        // A stored time of 0 means no cycle has started yet.
        if (_tick == 0)
        {
            SetRewardInfo(1);
        }
        else
        {
            long tick = System.DateTime.Now.Ticks;
            long _diff = tick - _tick;
            // A clock set back before the saved start counts as no time elapsed.
            if(_diff < 0)
            {
                _diff = 0;
            }
            // A full day since the stage started restarts the cycle at stage 1 with a new random
            // unit.
            if (new TimeSpan(_diff).TotalDays >= 1)
            {
                SetRewardInfo(1);
            }
            else
            {
                // 已经完成领取
                if(PlayerData.Reward.ActorRewardNum > 3)
                {
                    gameObject.SetActive(false);
                    return;
                }

                // Restores the stage without rolling a new type; the type saved in PlayerData is
                // used for the sprite.
                CharacterRewardInfo _info = GetCharacterCfg(_index, false);
                m_CharacterNumLbl.text = "+" + _info.CharacterNum;
                m_ActorImg.sprite = GetSprite((ActorType)PlayerData.Reward.ActorType);

                long _time = _info.Time;
                long timeout = _time * TimeSpan.TicksPerSecond;
                if (_diff >= timeout)
                {
                    isReceive = true;
                    ShowTween();
                }
                Tick = PlayerData.Reward.ActorTime;
                TimeOut = _time;
            }
        }

        m_Button.onClick.AddListener(OnClickBtn);
    }

    /// <summary>
    /// Formats the remaining time as mm:ss. For a 600 s stage with 125 s elapsed, 475 s remain: 7
    /// min and 55 s, shown as "07:55".
    /// </summary>
    void Update()
    {
        if (isReceive)
        {
            return;
        }

        long tick = System.DateTime.Now.Ticks;
        long _diff = tick - Tick;
        if (_diff < 0)
        {
            _diff = 0;
        }
        long timeout = TimeOut * TimeSpan.TicksPerSecond;
        if (_diff >= timeout)
        {
            isReceive = true;
            ShowTween();
        }
        else
        {
            long _diffTime = (timeout - _diff) / TimeSpan.TicksPerSecond;

            long _min = _diffTime / 60;
            long _sec = _diffTime % 60;
            string _minStr = _min > 9 ? _min + "" : "0" + _min;
            string _secStr = _sec > 9 ? _sec + "" : "0" + _sec;

            m_TimeOutLbl.text = _minStr + ":" + _secStr;
        }
    }

    /// <summary>
    /// The day check measures from the start of the current stage, not from the claim. After stage
    /// 3, the count moves to 4, which the saved-state check in Start treats as finished.
    /// </summary>
    public void Reset()
    {
        HideTween();

        long tick = System.DateTime.Now.Ticks;
        long _diff = tick - Tick;
        if (_diff < 0)
        {
            _diff = 0;
        }

        if (new TimeSpan(_diff).TotalDays >= 1)
        {
            SetRewardInfo(1);
        }
        else
        {
            if (PlayerData.Reward.ActorRewardNum == 3)
            {
                PlayerData.Reward.ActorRewardNum++;
                PlayerData.Reward.Save();
                this.gameObject.SetActive(false);
            }
            else
            {
                int _index = PlayerData.Reward.ActorRewardNum + 1;
                SetRewardInfo(_index);
            }
        }
    }

    /// <summary>
    /// Starts stage _index now, rolls its unit type, and saves everything at once, so a restart
    /// resumes the same stage.
    /// </summary>
    private void SetRewardInfo(int _index)
    {
        Tick = System.DateTime.Now.Ticks;
        CharacterRewardInfo _info = GetCharacterCfg(_index, true);
        TimeOut = _info.Time;
        PlayerData.Reward.ActorTime = Tick;
        PlayerData.Reward.ActorRewardNum = _index;
        PlayerData.Reward.ActorType = (int)_info.actorType;
        PlayerData.Reward.Save();

        m_CharacterNumLbl.text = "+" + _info.CharacterNum;
        m_ActorImg.sprite = GetSprite(_info.actorType);

        m_TimeOutLbl.gameObject.SetActive(true);
        isReceive = false;
    }

    private void OnClickBtn()
    {
        if(!isReceive)
        {
            return;
        }
        CharacterRewardInfo _info = GetCharacterCfg(PlayerData.Reward.ActorRewardNum, false);
        m_CharacterRewardPanel.Show(this, PlayerData.Reward.ActorType, _info.CharacterNum);
    }

    private void ShowTween()
    {
        m_TimeOutLbl.gameObject.SetActive(false);
        tween = transform.DOShakeRotation(0.5f, new Vector3(0, 0, 5), 10, 90).SetLoops(-1, LoopType.Yoyo).Pause();
        tween.Play();
    }

    private void HideTween()
    {
        tween.Kill(false);
    }

    /// <summary>
    /// Stages 1–3 give 5 units after waits of 600, 1200 and 1800 s. Any other index returns 0 units
    /// and 0 s. With _isRange false the type stays at its default, Warrior, so callers that need
    /// the real type read it from PlayerData.
    /// </summary>
    private CharacterRewardInfo GetCharacterCfg(int _index, bool _isRange)
    {
 
        CharacterRewardInfo _info = new CharacterRewardInfo();

        // 1:5 600秒 第一轮 战士、弓箭手、骑士
        // 2:5 1200秒 第二轮 巨魔战士、朱火、巨魔术士
        // 3:5 1800秒 第三轮 兽人战士、兽人术士
        switch (_index)
        {
            case 1:
                _info.CharacterNum = 5;
                _info.Time = 600;
                if(_isRange)
                {
                    // The integer Random.Range excludes its upper bound: 0–2 picks Warrior, Archer
                    // or Knight, 3–5 a Troll type, and 6–7 an Orge type.
                    _info.actorType = (ActorType)UnityEngine.Random.Range(0, 3);
                }
                break;
            case 2:
                _info.CharacterNum = 5;
                _info.Time = 1200;
                if (_isRange)
                {
                    _info.actorType = (ActorType)UnityEngine.Random.Range(3, 6);
                }
                break;
            case 3:
                _info.CharacterNum = 5;
                _info.Time = 1800;
                if (_isRange)
                {
                    _info.actorType = (ActorType)UnityEngine.Random.Range(6, 8);
                }
                break;
        }

        return _info;
    }

    /// <summary>
    /// m_Sprites must be ordered to match the ActorType values 0–7.
    /// </summary>
    private Sprite GetSprite(ActorType _type)
    {
        return m_Sprites[(int)_type];
    }

    /// <summary>
    /// Maps a stored type value to a character id; an unmatched value falls back to 10101.
    /// </summary>
    public int GetActorID(int _type)
    {
        int _id = 10101;
        switch((ActorType)_type)
        {
            case ActorType.Warrior:
                _id = 10101;
                break;
            case ActorType.Archer:
                _id = 10102;
                break;
            case ActorType.Knight:
                _id = 10103;
                break;
            case ActorType.OrgeWarrior:
                _id = 10111;
                break;
            case ActorType.OrgeWizard:
                _id = 10112;
                break;
            case ActorType.TrollWarrior:
                _id = 10121;
                break;
            case ActorType.TrollJavalin:
                _id = 10122;
                break;
            case ActorType.TrollWizard:
                _id = 10123;
                break;
        }

        return _id;
    }
    private class CharacterRewardInfo
    {
        public int CharacterNum;
        public long Time;
        public ActorType actorType;
    }

    /// <summary>
    /// The numeric values are saved in PlayerData.Reward.ActorType and used as sprite indices, so
    /// reordering them changes saved data and images.
    /// </summary>
    private enum ActorType
    {
        Warrior = 0,
        Archer = 1,
        Knight = 2,
        TrollWarrior = 3,
        TrollJavalin = 4,
        TrollWizard = 5,
        OrgeWarrior = 6,
        OrgeWizard = 7
    }
}

/*
 * Base timed effect with a factory. CreateBuff maps a BuffTypes value to its subclass, and any
 * other value yields a plain Buff of type Unknown with the Replace pattern. Gotten binds the owner
 * and reports whether the effect lasts; Update counts down and reports expiry; and Leave is the
 * hook for undoing the effect. HandleRepetitionPattern is only stored and exposed here.
 */
using UnityEngine;

public enum BuffTypes
{
    Invincible,         // 无敌
    IncreaseForce,      // 增加力
    Recure,             // 回血
    IncreaseAgility,    // 加攻速
    MoraleUp,           // 士气增加
    Recover,            // 在一段时间内回复掉最大血量的百分之多少
    /// <summary>
    /// Also the type given to buffs made from an unrecognised value in CreateBuff.
    /// </summary>
    Unknown,
};

public class Buff
{
    private BuffTypes type;
    private float duration;
    /// <summary>
    /// Seconds left: set to duration by Gotten and counted down by Update. The public setter lets
    /// outside code change it.
    /// </summary>
    private float remaining;
    private float value;
    private AttackableObject owner;
    private HandleRepetitionPatterns handleRepetitionPattern;

    public Buff(BuffTypes _type, HandleRepetitionPatterns _handleRepetitionPattern, float _duration, float _value)
    {
        duration = _duration;
        value = _value;
        type = _type;

        handleRepetitionPattern = _handleRepetitionPattern;
    }

    public BuffTypes Type { get { return type; } }

    public float Duration { get { return duration; } }

    public float Remaining
    {
        get { return remaining; }
        set { remaining = value; }
    }

    public float Value { get { return value; } }

    public AttackableObject Owner { get { return owner; } }

    public HandleRepetitionPatterns HandleRepetitionPattern { get { return handleRepetitionPattern; } }

    /// <summary>
    /// Duration and value default to 0. Recure ignores duration, Invincible and MoraleUp ignore
    /// value, and the base Gotten reports false for duration 0.
    /// </summary>
    public static Buff CreateBuff(BuffTypes _type, HandleRepetitionPatterns _handleRepetitionPatterns, float _duration = 0, float _value = 0)
    {
        if (_type == BuffTypes.Invincible)  // 无敌
            return new InvincibleBuff(_handleRepetitionPatterns, _duration);
        else if (_type == BuffTypes.IncreaseForce)  // 增加力
            return new IncreaseForceBuff(_handleRepetitionPatterns, _duration, _value);
        else if (_type == BuffTypes.IncreaseAgility)    // 加攻速
            return new IncreaseAgilityBuff(_handleRepetitionPatterns, _duration, _value);
        else if (_type == BuffTypes.Recure)     // 回血
            return new RecureBuff(_handleRepetitionPatterns, _value);
        else if (_type == BuffTypes.MoraleUp)
            return new MoraleUpBuff(_handleRepetitionPatterns, _duration);
        else if (_type == BuffTypes.Recover)
            return new RecoverBuff(_handleRepetitionPatterns, _duration, _value);
        else
            return new Buff(BuffTypes.Unknown, HandleRepetitionPatterns.Replace, _duration, _value);
    }

    /// <summary>
    /// Returns false for a zero or negative duration, as for an instant effect; calling it again
    /// restarts the countdown from the full duration.
    /// </summary>
    public virtual bool Gotten(AttackableObject _owner)
    {
        owner = _owner;
        remaining = duration;
        // 如果持续时间为0，表示是瞬时效果，直接销毁
        return remaining > 0;
    }

    public virtual bool Update()
    {
        // remaining 持续时间
        remaining -= Time.deltaTime;

        // Uses scaled time, so the countdown pauses when Time.timeScale is 0; duration 5 at 0.02 s
        // per frame ends after 250 frames.
        if (remaining <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Empty here; subclasses that change the owner undo it in their own Leave.
    /// </summary>
    public virtual void Leave()
    {
    }
}

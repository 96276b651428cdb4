/*
 * Timed force boost built like the agility one: Gotten adds Value through AddForce only for a
 * positive duration, and Leave removes exactly that amount, so Value 5 adds 5 and later subtracts
 * 5.
 */
using UnityEngine;

public class IncreaseForceBuff : Buff
{
    public IncreaseForceBuff(HandleRepetitionPatterns _handleRepetitionPatterns, float _duration, float _value)
        : base(BuffTypes.IncreaseForce, _handleRepetitionPatterns, _duration, _value)
    {
    }

    public override bool Gotten(AttackableObject _owner)
    {
        if (base.Gotten(_owner))
        {
            _owner.AddForce(Value);
            return true;
        }
        else
        {
            return false;
        }
    }

    public override bool Update()
    {
        return base.Update();
    }

    public override void Leave()
    {
        Owner.AddForce(-Value);
    }
}

/*
 * Instant heal: Gotten calls Rescure with no argument when Value is at most 0.1 and Rescure(Value)
 * otherwise, always returns false, and never sets Owner.
 */
using UnityEngine;

public class RecureBuff : Buff
{
    public RecureBuff(HandleRepetitionPatterns _handleRepetitionPatterns, float _value)
        : base(BuffTypes.Recure, _handleRepetitionPatterns, 0, _value)
    {
    }

    public override bool Gotten(AttackableObject _owner)
    {
        if(Value<=0.1)
        {
            _owner.Rescure();
        }
        else
        {
            _owner.Rescure(Value);
        }

        return false;
    }
}

/*
 * Timed agility boost: Gotten adds Value to the owner's agility only when the base reports a
 * lasting duration, and Leave subtracts the same Value, so a matched pair leaves agility
 * unchanged.
 */
using UnityEngine;

public class IncreaseAgilityBuff : Buff
{
    public IncreaseAgilityBuff(HandleRepetitionPatterns _handleRepetitionPatterns, float _duration, float _value)
        : base(BuffTypes.IncreaseAgility, _handleRepetitionPatterns, _duration, _value)
    {
    }

    public override bool Gotten(AttackableObject _owner)
    {
        if (base.Gotten(_owner))
        {
            Owner.AddAgility(Value);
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
        Owner.AddAgility(-Value);
    }
}

/*
 * Timed cooldown boost for actors only: Gotten calls PromoteCoolDown when the duration is positive
 * and the owner is an Actor, and otherwise reports false. Leave calls ResetCoolDown for the same
 * kind of owner.
 */
using UnityEngine;

public class MoraleUpBuff : Buff
{
    public MoraleUpBuff(HandleRepetitionPatterns _handleRepetitionPatterns, float _duration) :
        base(BuffTypes.MoraleUp, _handleRepetitionPatterns, _duration, 0)
    {
    }

    public override bool Gotten(AttackableObject _owner)
    {
        if (base.Gotten(_owner) && Owner is Actor)
        {
            ((Actor)Owner).PromoteCoolDown();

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
        if(Owner is Actor)
        {
            ((Actor)Owner).ResetCoolDown();
        }
    }
}

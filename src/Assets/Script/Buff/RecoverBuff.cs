/*
 * Heal over time: Gotten sets a total of Value percent of the owner's Hp and a per-second amount,
 * and applies the first tick at once. Update applies another tick whenever a second has passed and
 * the total is not yet reached, and refreshes the battle blood bar for Plane owners.
 */
using UnityEngine;

public class RecoverBuff : Buff
{
    private float lastTime;
    private float recovery;
    private float totalRecovery;

    private float recoveryPerSecond = 1;

    public RecoverBuff(HandleRepetitionPatterns _handleRepetitionPatters,float _duration, float _value) : base(BuffTypes.Recover, _handleRepetitionPatters, _duration, _value)
    {

    }

    public override bool Gotten(AttackableObject _owner)
    {
        bool isSuccess = base.Gotten(_owner);

        if (isSuccess)
        {
            recovery = _owner.Hp * Value / 100;

            // Duration is positive here because base.Gotten succeeded. Hp 200, Value 10 and
            // Duration 3 give recovery 20 and ceil(6.67) = 7 per tick; ticks at about 0, 1 and 2
            // seconds heal 21, because the check only stops once the total reaches 20.
            recoveryPerSecond = Mathf.Ceil(recovery / Duration);

            lastTime = Time.time;

            totalRecovery += recoveryPerSecond;

            _owner.CurrentHp += recoveryPerSecond;

			if (Owner is Plane)
			{
				((Plane)Owner).StageManager.BattlePanel.SetBloodBar(Owner.CurrentHp / Owner.Hp);
			}
        }

        return isSuccess;
    }

    public override bool Update()
    {
        if (totalRecovery < recovery)
        {
            if (Time.time - lastTime >= 1)
            {
                totalRecovery += recoveryPerSecond;

                Owner.CurrentHp += recoveryPerSecond;

				lastTime = Time.time;

				if (Owner is Plane)
				{
					((Plane)Owner).StageManager.BattlePanel.SetBloodBar(Owner.CurrentHp / Owner.Hp);
				}
            }
        }

        return base.Update();
    }

    /// <summary>
    /// Hides Buff.Leave rather than overriding it; both bodies are empty.
    /// </summary>
    public virtual void Leave()
    {
    }
}

using System.Collections.Generic;
using UnityEngine;

public class AttackableObject : MonoBehaviour
{
    public static uint seed = 0;
    [HideInInspector]
    public uint id;
    /// <summary>
    /// Gets the identifier.
    /// </summary>
    /// <value>The identifier.</value>
    public uint Id { get { return id; } }

    /// <summary>
    /// The width.
    /// </summary>
    private float width;
    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public float Width { get { return width;} }

    /// <summary>
    /// The height.
    /// </summary>
    private float height;
    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    public float Height { get { return height;} }

    /// <summary>
    /// The depth.
    /// </summary>
    private float depth;
    /// <summary>
    /// Gets the depth.
    /// </summary>
    /// <value>The depth.</value>
    public float Depth { get { return depth;} }

    /// <summary>
    /// The radius.
    /// </summary>
    private float radius;
    /// <summary>
    /// Gets the radius.
    /// </summary>
    /// <value>The radius.</value>
    public float Radius { get { return radius;} }

    /// <summary>
    /// The hp.
    /// </summary>
    private float hp;
    /// <summary>
    /// Gets the hp.
    /// </summary>
    /// <value>The hp.</value>
    public float Hp { get { return hp;} }

    /// <summary>
    /// The current hp.
    /// </summary>
    private float currentHp;
    /// <summary>
    /// Gets or sets the current hp.
    /// </summary>
    /// <value>The current hp.</value>
    public float CurrentHp {
        get { return currentHp;}
        // The setter keeps current hp within 0 and hp; the methods below that write the field
        // directly do not pass through this clamp.
        set {
            currentHp = value;
            if (currentHp > this.hp)
            {
                currentHp = this.hp;
            }
            else if (currentHp < 0f)
            {
                currentHp = 0f;
            }
        }
    }

    /// <summary>
    /// The armor.
    /// </summary>
    private float armor;
    /// <summary>
    /// Gets the armor.
    /// </summary>
    /// <value>The armor.</value>
    public float Armor { get { return armor;} }

    /// <summary>
    /// The weight.
    /// </summary>
    private float weight = 300f;
    /// <summary>
    /// Gets the weight.
    /// </summary>
    /// <value>The weight.</value>
    public float Weight { get { return weight;} }

    /// <summary>
    /// The side.
    /// </summary>
    private Side side;
    /// <summary>
    /// Gets the side.
    /// </summary>
    /// <value>The side.</value>
    public Side Side { get { return side; } }

    
    /// <summary>
    /// The initialize.
    /// </summary>
    private bool isInit;

    /// <summary>
    /// Gets a value indicating whether this instance is init.
    /// </summary>
    /// <value><c>true</c> if this instance is init; otherwise, <c>false</c>.</value>
    public bool IsInit { get { return isInit; } }

    [HideInInspector]
    /// <summary>
    /// dead.
    /// </summary>
    public bool dead = false;

    /// <summary>
    /// 是否无敌
    /// </summary>
    protected bool invincible = false;

    List<Buff> buffs = new List<Buff>();

    /// <summary>
    /// Inits the attackable object.
    /// </summary>
    /// <param name="_width">Width.</param>
    /// <param name="_height">Height.</param>
    /// <param name="_depth">Depth.</param>
    /// <param name="_side">Side.</param>
    protected void InitAttackableObject(float _width, float _height, float _depth, Side _side)
    {
        // Ids come from one static counter shared by every instance, so each init takes the next
        // value; re-initialising an object gives it a new id.
        id = seed;
        seed++;

        this.width = _width;
        this.height = _height;
        this.depth = _depth;
        // Radius is half the larger of width and depth, so width 2 and depth 3 give 1.5; height is
        // ignored.
        this.radius = (_width > _depth ? _width : _depth) * 0.5f;
        this.side = _side;

        dead = false;

        isInit = true;
    }

    /// <summary>
    /// Inits the actor properties.
    /// </summary>
    /// <param name="_hp">Hp.</param>
    /// <param name="_armor">Armor.</param>
    /// <param name="_weight">Weight.</param>
    protected void InitActorProperties(float _hp, float _armor, float _weight)
    {
        // Starts at full health, written straight to the field.
        this.hp = _hp;
        this.currentHp = _hp;
        this.armor = _armor;
        this.weight = _weight;
    }

    public void ChangeHp(float _hp, bool changeCurrent = false)
    {
        if (changeCurrent) {
            // With changeCurrent, current hp moves by the same amount as max hp: 100 to 150 with
            // 40 current gives 90.
            float diff = this.hp - _hp;
            this.hp = _hp;
            this.currentHp -= diff;
            // Lowering max this way never kills: 100 to 50 with 30 current would give -20, which
            // is raised to 1.
            if (this.currentHp <= 0f) {
                this.currentHp = 1f;
            }
        } else {
            // Without changeCurrent, current hp stays put and is only pulled down to the new max.
            hp = _hp;
            if (this.currentHp > this.hp) {
                this.currentHp = this.hp;
            }
        }
    }

    public void ChangeArmor(float _armor)
    {
        this.armor = _armor;
    }

    public void ChangeWeight(float _weight)
    {
        this.weight = _weight;
    }

    /// <summary>
    /// Gets the buff.
    /// </summary>
    /// <returns>The buff.</returns>
    /// <param name="buff">Buff.</param>
    public virtual void GetBuff(Buff buff)
    {
        // Overlying buffs stack: no existing buff is checked, and each is kept only if Gotten
        // accepts it.
        if (buff.HandleRepetitionPattern == HandleRepetitionPatterns.Overlying) {
            if (buff.Gotten(this)) {
                buffs.Add(buff);
            }
            return;
        }

        // Only the first buff of the same type is handled, then the method returns, so removing
        // from the list inside the loop cannot disturb later iterations.
        int listSize = this.buffs.Count;
        for (int i = 0; i < listSize; i++) {
            Buff _buff = buffs[i];
            if (_buff.Type == buff.Type) {
                if (buff.HandleRepetitionPattern == HandleRepetitionPatterns.Replace) {
                    // Replace ends the old buff before the new one is applied.
                    _buff.Leave();
                    Helper.SwapRemoveAt(this.buffs, i);
                    if (buff.Gotten(this)) {
                        buffs.Add(buff);
                    }
                } else if (buff.HandleRepetitionPattern == HandleRepetitionPatterns.Additive) {
                    // Additive extends the existing buff by the new duration; the new buff object
                    // is never applied or stored.
                    _buff.Remaining = _buff.Remaining + buff.Duration;
                } else {
                    // Any other pattern keeps the stronger buff: equal value only refreshes to the
                    // longer remaining time, a higher value replaces the old one, and a lower
                    // value is dropped.
                    if (buff.Value == _buff.Value) {
                        if (buff.Duration > _buff.Remaining) {
                            _buff.Remaining = buff.Duration;
                        }
                    } else if (buff.Value > _buff.Value) {
                        _buff.Leave();
                        Helper.SwapRemoveAt(this.buffs, i);
                        if (buff.Gotten(this)) {
                            buffs.Add(buff);
                        }
                    }
                }
                return;
            }
        }

        // No buff of this type is held yet, so the new one is added if Gotten accepts it.
        if (buff.Gotten(this)) {
            this.buffs.Add(buff);
        }
    }

    /// <summary>
    /// Updates the buff.
    /// </summary>
    public void UpdateBuff()
    {
        int size = buffs.Count;
        // Walking backwards means a removal at i only affects entries already visited.
        for (int i = size - 1; i >= 0; i--) {
            Buff buff = buffs[i];
            // Update returning true means the buff has expired; it is taken out of the list before
            // Leave runs.
            if (buff.Update()) {
                Helper.SwapRemoveAt(this.buffs, i);
                buff.Leave();
            }
        }
    }

    /// <summary>
    /// Clears the buffs.
    /// </summary>
    public void ClearBuffs()
    {        
        // Every buff gets Leave before the list is emptied, so their effects are undone rather
        // than simply forgotten.
        for (int i = 0; i < buffs.Count; i++) {
            buffs[i].Leave();
        }
        buffs.Clear();
    }

    /// <summary>
    /// Adds the force.
    /// </summary>
    /// <param name="_value">Value.</param>
    public virtual void AddForce(float _value)
    {
    }

    /// <summary>
    /// Adds the agility.
    /// </summary>
    /// <param name="_value">Value.</param>
    public virtual void AddAgility(float _value)
    {
    }

    /// <summary>
    /// Rescure the specified _value.
    /// </summary>
    /// <param name="_value">Value.</param>
    public virtual void Rescure(float _value)
    {
        // Heals by the amount but never above max hp.
        currentHp += _value;
        if (currentHp > hp) {
            currentHp = hp;
        }
    }

    /// <summary>
    /// Rescure this instance.
    /// </summary>
    public virtual void Rescure()
    {
        // Full heal to max hp.
        currentHp = hp;
    }

    /// <summary>
    /// Becomes the invincible.
    /// </summary>
    public virtual void BecomeInvincible()
    {
        invincible = true;
    }

    /// <summary>
    /// Becomes the vincible.
    /// </summary>
    public virtual void BecomeVincible()
    {
        invincible = false;
    }

    /// <summary>
    /// Applies the damage.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="source">Source.</param>
    /// <param name="_force">Force.</param>
    public virtual void ApplyDamage(uint damage, AttackableObject source, float _force = 0f)
    {
    }

    /// <summary>
    /// Applies the arrow damage.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="_force">Force.</param>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="arrowTransform">Arrow transform.</param>
    /// <param name="shootShield">If set to <c>true</c> shoot shield.</param>
    public virtual void ApplyArrowDamage(uint damage, float _force, Vector3 startPoint, Vector3 endPoint
        , Transform arrowTransform, bool shootShield = false)
    {
        // By default arrow hits become plain damage with no source; the geometry and shield flag
        // are ignored.
        ApplyDamage(damage, null, _force);
    }

    /// <summary>
    /// Explodes the damage.
    /// </summary>
    /// <param name="damage">Damage.</param>
    /// <param name="_force">Force.</param>
    /// <param name="explosionPoint">Explosion point.</param>
    public virtual void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
    }

    /// <summary>
    /// Determines if is collided the specified startPoint endPoint.
    /// </summary>
    /// <returns><c>true</c> if is collided the specified startPoint endPoint; otherwise, <c>false</c>.</returns>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    public virtual bool IsCollided(Vector2 startPoint, Vector2 endPoint)
    {
        return false;
    }

    /// <summary>
    /// Determines if is collided the specified startPoint endPoint shootShield.
    /// </summary>
    /// <returns><c>true</c> if is collided the specified startPoint endPoint shootShield; otherwise, <c>false</c>.</returns>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="shootShield">If set to <c>true</c> shoot shield.</param>
    public virtual bool IsCollided(Vector2 startPoint, Vector2 endPoint, ref bool shootShield)
    {
        // The ref flag is always reset, so callers never see a stale value from this default.
        shootShield = false;
        return false;
    }

    /// <summary>
    /// Determines if is collided the specified startPoint endPoint planeRadius minx miny maxx maxy.
    /// </summary>
    /// <returns><c>true</c> if is collided the specified startPoint endPoint planeRadius minx miny maxx maxy; otherwise, <c>false</c>.</returns>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    /// <param name="planeRadius">Plane radius.</param>
    /// <param name="minx">Minx.</param>
    /// <param name="miny">Miny.</param>
    /// <param name="maxx">Maxx.</param>
    /// <param name="maxy">Maxy.</param>
    public virtual bool IsCollided(Vector2 startPoint, Vector2 endPoint, float planeRadius, float minx, float miny, float maxx, float maxy)
    {
        return false;
    }

    /// <summary>
    /// Destroies the object.
    /// </summary>
    public virtual void DestroyObj()
    {
    }

    /// <summary>
    /// Determines whether this instance is grounded.
    /// </summary>
    /// <returns><c>true</c> if this instance is grounded; otherwise, <c>false</c>.</returns>
    public virtual bool IsGrounded()
    {
        return false;
    }

    /// <summary>
    /// Pushs the arrow.
    /// </summary>
    /// <param name="_arrow">Arrow.</param>
    public virtual void PushArrow(Arrow _arrow)
    {
    }

    /// <summary>
    /// Pushs the buff image.
    /// </summary>
    /// <param name="_buffImg">Buff image.</param>
    public virtual void PushBuffImg(BuffIcon _buffImg)
    {
    }

    /// <summary>
    /// targets the dead.
    /// </summary>
    /// <param name="_traget">Traget.</param>
    public virtual void TargetDead(AttackableObject _traget)
    {
    }

    /// <summary>
    /// gots the hit target.
    /// </summary>
    /// <param name="_traget">Traget.</param>
    public virtual void GotHitTarget(AttackableObject _traget)
    {
    }

    /// <summary>
    /// 在 2D 時補強方向用
    /// </summary>
    /// <returns>The direction.</returns>
    public virtual int GetDirection()
    {
        // Default facing is 1 for objects that do not override it.
        return 1;
    }
}

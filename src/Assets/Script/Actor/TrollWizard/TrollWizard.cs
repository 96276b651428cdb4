/*
 * A troll wizard actor. It owns the Spine skeleton, builds one instance of each state in Start,
 * and passes Update on to the current state. Spine events and animation completions drive attacks
 * and spells: the attack event applies the hit and the skill event fires the release. A finished
 * Chant switches to Release, and finished Attack or Release animations let those states decide
 * what comes next. Incoming damage becomes a GotHit transition carrying the hit data, and
 * ActorGoBack retreats or idles depending on the side.
 */
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using Spine;

public class TrollWizard : Actor
{

    [Header("Animation")]
    [SpineAnimation]
    public string m_Idle;
    [SpineAnimation]
    public string m_Walk;
    [SpineAnimation]
    public string m_Attack;
    [SpineAnimation]
    public string m_Chant;
    [SpineAnimation]
    public string m_Release;
    [SpineAnimation]
    public string m_Dead;

    [Header("Event")]
    [SpineEvent]
    public string m_AttackEvent;
    [SpineEvent]
    public string m_SkillEvent;

    [SerializeField]
    [Header("音效")]
    private AudioClip m_AtkHitClip;
    [SerializeField]
    private AudioClip m_SkillClip;

    [Header("特有属性")]
    [SerializeField]
    private List<Transform> m_ShootPoints = new List<Transform>();
    public TrollWizardStatus.TrollWizardStates States { get { return currStatus.States; } }
    public List<Transform> ShootPoint { get { return m_ShootPoints; } }
    public AudioClip SkillClip { get { return m_SkillClip; } }
    public AudioClip AtkHitClip { get { return m_AtkHitClip; } }

    [HideInInspector]
    public Transform TargetTransf;

    private TrollWizardStatus.TrollWizardStatus currStatus;

    private TrollWizardStatus.CreateStatus createStatus;
    private TrollWizardStatus.IdleStatus idleStatus;
    private TrollWizardStatus.WalkStatus walkStatus;
    private TrollWizardStatus.AttackStatus attackStatus;
    private TrollWizardStatus.ChantStatus chantStatus;
    private TrollWizardStatus.ReleaseStatus releaseStatus;
    private TrollWizardStatus.GotHitStatus gothitStatus;
    private TrollWizardStatus.DeadStatus deadStatus;
    private TrollWizardStatus.GoBackStatus goBackStatus;

    public SkeletonAnimation SkeletonAnimation { get { return skeletonAnimation; } }
    private SkeletonAnimation skeletonAnimation;

     /// <summary>
     /// Looked up once in Start and compared by reference with the Data of each fired event.
     /// </summary>
     EventData atkEventData;
     EventData skillEventData;

    private void Start()
    {
        InitializeActor(mSide);

        skeletonAnimation = GetComponent<SkeletonAnimation>();

        // The cooldowns and damage radius are fixed here in code.
        AtkCD = 4;
        SkillCD = 5;
        mDamageRadius = 15;

        SkillTimeOut = 0;

        createStatus = new TrollWizardStatus.CreateStatus(this);
        idleStatus = new TrollWizardStatus.IdleStatus(this);
        walkStatus = new TrollWizardStatus.WalkStatus(this);
        attackStatus = new TrollWizardStatus.AttackStatus(this);
        gothitStatus = new TrollWizardStatus.GotHitStatus(this);
        deadStatus = new TrollWizardStatus.DeadStatus(this);
        goBackStatus = new TrollWizardStatus.GoBackStatus(this);
        chantStatus = new TrollWizardStatus.ChantStatus(this);
        releaseStatus = new TrollWizardStatus.ReleaseStatus(this);

        atkEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_AttackEvent);
        skillEventData = skeletonAnimation.Skeleton.Data.FindEvent(m_SkillEvent);

        // The handlers are subscribed only after every state exists, because they call
        // attackStatus and releaseStatus.
        skeletonAnimation.AnimationState.Event += HandleAnimationStateEvent;
        skeletonAnimation.AnimationState.Complete += HandleAnimationComplete;

        // Create is entered last, so its Enter sees a fully built wizard.
        ChangeStatus(TrollWizardStatus.TrollWizardStates.Create, null);

        // The integer Random.Range excludes 255, so the grey tint runs from 200/255 to 254/255.
        // For example, a roll of 230 gives about 0.90.
        float color = UnityEngine.Random.Range(200, 255) / 255f;

        skeletonAnimation.Skeleton.SetColor(new Color(color, color, color));
    }

    private void Update()
    {
        // The Actor's per-frame logic runs before the current state's.
        base.Update();

        currStatus.Update();
    }

    public void ChangeStatus(TrollWizardStatus.TrollWizardStates states, object param)
    {
        // Once dead is set, every transition is ignored, so later hits cannot leave the current
        // state.
        if (dead)
        {
            return;
        }

        switch (states)
        {
            case TrollWizardStatus.TrollWizardStates.Create:
                currStatus = createStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.Idle:
                currStatus = idleStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.Walk:
                currStatus = walkStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.Attack:
                currStatus = attackStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.Chant:
                currStatus = chantStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.Release:
                currStatus = releaseStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.GotHit:
                currStatus = gothitStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.Dead:
                currStatus = deadStatus;
                break;
            case TrollWizardStatus.TrollWizardStates.GoBack:
                currStatus = goBackStatus;
                break;
        }
        // Every transition resets playback speed to 1 and clears track 1, so each state's Enter
        // starts from the same baseline.
        skeletonAnimation.timeScale = 1;
        SkeletonAnimation.AnimationState.ClearTrack(1);

        // After game over a Walk request becomes Idle, and Idle still receives the given param.
        if (IsGameOver && states == TrollWizardStatus.TrollWizardStates.Walk)
        {
            currStatus = idleStatus;
        }
        currStatus.Enter(param);
    }

    private void HandleAnimationStateEvent(TrackEntry trackEntry, Spine.Event e)
    {
        if (atkEventData == e.Data)
        {
            attackStatus.Attacking();
        }
        else if (skillEventData == e.Data)
        {
            releaseStatus.Release();
        }
    }

    private void HandleAnimationComplete(TrackEntry state)
    {
        // Matches by animation name. Completions of other animations, such as Idle or Walk, are
        // ignored.
        if (state.Animation.Name == m_Attack)
        {
            attackStatus.AttackOver();
        }
        else if (state.Animation.Name == m_Chant)
        {
            ChangeStatus(TrollWizardStatus.TrollWizardStates.Release, null);
        }
        else if(state.Animation.Name == m_Release)
        {
            releaseStatus.AnimationIsOver();
        }
    }

    public override void ApplyDamage(uint damage, AttackableObject source, float _force)
    {
        base.ApplyDamage(damage, source, _force);
        // The base call has already applied the damage; null hit data means the wizard shows no
        // hit reaction.
        GotHitData hitData = GetApplyHitData(_force);
        if (hitData == null)
        {
            return;
        }
        ChangeStatus(TrollWizardStatus.TrollWizardStates.GotHit, hitData);
    }

    public override void ExplodeDamage(uint damage, float _force, Vector3 explosionPoint)
    {
        base.ExplodeDamage(damage, _force, explosionPoint);

        GotHitData hitData = GetExplodeHitData(_force, explosionPoint);
        if (hitData == null)
        {
            return;
        }
        ChangeStatus(TrollWizardStatus.TrollWizardStates.GotHit, hitData);
    }

    public override void ActorGoBack(bool _isAction)
    {
        // Ignored while the wizard is already going back or reeling from a hit. Player wizards
        // retreat without looking for targets, and evil wizards simply stop.
        if (currStatus.States != TrollWizardStatus.TrollWizardStates.GoBack && currStatus.States != TrollWizardStatus.TrollWizardStates.GotHit)
        {
            if (mSide == Side.Player)
            {
                ChangeStatus(TrollWizardStatus.TrollWizardStates.GoBack, false);
            }
            else if (mSide == Side.Evil)
            {
                ChangeStatus(TrollWizardStatus.TrollWizardStates.Idle, null);
            }
        }
    }
}

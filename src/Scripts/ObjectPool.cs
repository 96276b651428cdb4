/*
 * Keeps one list per kind of projectile, hit effect, buff icon, bonus and airdrop so that finished
 * instances are reused instead of instantiated again. Each Create method scans its list for the
 * first entry whose state reads Unused and re-arms it through Reuse or Show; if none is found it
 * instantiates the matching prefab, calls Initialize and appends the new instance. This class only
 * reads those states and never removes entries, so a list grows to the largest number of instances
 * used at once. The cached stageManager is assigned in Start, so CreateBonus and CreateAirdorp
 * must not be called before Start has run, while the projectile methods take their StageManager as
 * a parameter.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(StageManager))]
public class ObjectPool : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ArrowPrefab;
    [SerializeField]
    private GameObject m_SpearPrefab;
    [SerializeField]
    private GameObject m_AxeHitPrefab;
    [SerializeField]
    private GameObject m_ArrowHitPrefab;
    [SerializeField]
    private GameObject m_CollisionPrefab;
    [SerializeField]
    private GameObject m_InvinciblePrefab;
    [SerializeField]
    private GameObject m_IncreaseForcePrefab;
    [SerializeField]
    private GameObject m_IncreaseAgilityPrefab;
    [SerializeField]
    private GameObject m_RecurePrefab;
    [SerializeField]
    private GameObject m_MoraleUpPrefab;
    [SerializeField]
    private GameObject m_SummonIconPrefab;
    [SerializeField]
    private GameObject m_OrgeWarriorStonePrefab;
    [SerializeField]
    private GameObject m_TrollWizardStonePrefab;
    [SerializeField]
    private GameObject m_SeismicWavePrefab;

    /// <summary>
    /// Taken from the sibling component that RequireComponent guarantees; CreateBonus and
    /// CreateAirdorp read its BonusPrefabs and add to its Bonuses and Airdrops lists.
    /// </summary>
    private StageManager stageManager;

    /// <summary>
    /// Bonuses of every id share this one list, so a lookup must match both Id and state; an unused
    /// bonus of another id is never handed out.
    /// </summary>
    private List<Bonus> bonusPool = new List<Bonus>();
    private List<Airdrop> airdropPool = new List<Airdrop>();
    private List<Arrow> arrowPool = new List<Arrow>();
    /// <summary>
    /// Holds Arrow components made from the spear prefab; keeping it apart from arrowPool means a
    /// spear request never reuses an arrow instance.
    /// </summary>
    private List<Arrow> spearPool = new List<Arrow>();
    private List<Stone> orgeStonePool = new List<Stone>();
    private List<TrollWizardBullet> TrollWizardStonePool = new List<TrollWizardBullet>();
    private List<Effect> axeHitPool = new List<Effect>();
    private List<Effect> arrowHitPool = new List<Effect>();
    private List<Effect> collisionPool = new List<Effect>();
    private List<SeismicWave> seismicWavePool = new List<SeismicWave>();
    private List<BuffIcon> summonIconPool = new List<BuffIcon>();
    private List<BuffIcon> InvincibleIconPool = new List<BuffIcon>();
    private List<BuffIcon> IncreaseForceIconPool = new List<BuffIcon>();
    private List<BuffIcon> IncreaseAgilityIconPool = new List<BuffIcon>();
    private List<BuffIcon> RecurePool = new List<BuffIcon>();
    private List<BuffIcon> MoraleUpPool = new List<BuffIcon>();

    private void Start()
    {
        stageManager = GetComponent<StageManager>();
    }

    /// <summary>
    /// 获取未使用的Bonus实例
    /// </summary>
    public Bonus CreateBonus(int _id)
    {
        // Example: asking for id 3 while the pool has an id 3 still in use and an unused id 5
        // finds no match, so a fresh id 3 instance is created.
        for (int i = 0; i < bonusPool.Count; i++)
        {
            Bonus bonus = bonusPool[i];
            if (bonus.Id == _id && bonus.States == Bonus.BonusStates.Unused)
            {
                // Airdrop-type bonuses stay out of stageManager.Bonuses; the reuse path and the
                // new-instance path apply the same rule.
                if (bonus.Type != Bonus.BonusType.Airdrop)
                    stageManager.Bonuses.Add(bonus);
                return bonus;
            }
        }
        // The id doubles as the index into BonusPrefabs, so an id outside that list throws here.
        GameObject go = GameObject.Instantiate<GameObject>(stageManager.BonusPrefabs[_id]);
        Bonus newBonus = go.GetComponent<Bonus>();
        bonusPool.Add(newBonus);
        if (newBonus.Type != Bonus.BonusType.Airdrop)
            stageManager.Bonuses.Add(newBonus);
        return newBonus;
    }

    /// <summary>
    /// Draws from the same BonusPrefabs list as CreateBonus but keeps its own pool and registers in
    /// stageManager.Airdrops on both paths.
    /// </summary>
    public Airdrop CreateAirdorp(int _id)
    {
        for (int i = 0; i < airdropPool.Count; i++)
        {
            Airdrop airDrop = airdropPool[i];
            if (airDrop.Id == _id && airDrop.States == Airdrop.AirdropStates.Unused)
            {
                stageManager.Airdrops.Add(airDrop);
                return airDrop;
            }
        }
        GameObject go = GameObject.Instantiate<GameObject>(stageManager.BonusPrefabs[_id]);
        Airdrop newAirdrop = go.GetComponent<Airdrop>();
        // Only a newly created airdrop gets Initialize; a reused one keeps the stage manager it
        // was given the first time.
        newAirdrop.Initialize(stageManager);
        airdropPool.Add(newAirdrop);
        stageManager.Airdrops.Add(newAirdrop);
        return newAirdrop;
    }

    public void CreateArrow(int _damage, float _force, Vector3 _position, Vector3 _rotation, Vector3 _velocity, StageManager _stageManager, Actor _owner)
    {
        bool reused = false;
        if (arrowPool.Count > 0)
        {
            for (int i = 0; i < arrowPool.Count; i++)
            {
                Arrow arrow = arrowPool[i];
                if (arrow.States == Arrow.ArrowStates.Unused)
                {
                    // Reuse takes no rotation, so the transform must be turned here before the
                    // arrow is re-armed.
                    arrow.transform.eulerAngles = _rotation;
                    // Reuse receives no StageManager, so a reused arrow keeps the one passed to
                    // its first Initialize and _stageManager is ignored.
                    arrow.Reuse(_damage, _force, _position, _velocity, _owner);
                    reused = true;
                    break;
                }
            }
        }
        if (!reused)
        {
            GameObject go = Instantiate<GameObject>(m_ArrowPrefab);
            // Rotation is applied before Initialize, which likewise receives no rotation.
            go.transform.eulerAngles = _rotation;
            Arrow newArrow = go.GetComponent<Arrow>();
            newArrow.Initialize(_damage, _force, _position, _velocity, _stageManager, _owner);
            arrowPool.Add(newArrow);
        }
    }

    /// <summary>
    /// Same steps as CreateArrow, but drawing from spearPool and the spear prefab.
    /// </summary>
    public void CreateSpear(int _damage, float _force, Vector3 _position, Vector3 _rotation, Vector3 _velocity, StageManager _stageManager, Actor _owner)
    {
        bool reused = false;
        if (spearPool.Count > 0)
        {
            for (int i = 0; i < spearPool.Count; i++)
            {
                Arrow arrow = spearPool[i];
                if (arrow.States == Arrow.ArrowStates.Unused)
                {
                    arrow.transform.eulerAngles = _rotation;
                    arrow.Reuse(_damage, _force, _position, _velocity, _owner);
                    reused = true;
                    break;
                }
            }
        }
        if (!reused)
        {
            GameObject go = Instantiate<GameObject>(m_SpearPrefab);
            go.transform.eulerAngles = _rotation;
            Arrow newArrow = go.GetComponent<Arrow>();
            newArrow.Initialize(_damage, _force, _position, _velocity, _stageManager, _owner);
            spearPool.Add(newArrow);
        }
    }

    /// <summary>
    /// The first unused effect is moved to _position and shown again; only when every pooled effect
    /// is busy is a new one instantiated.
    /// </summary>
    public void CreateAxeHit(Vector3 _position)
    {
        for (int i = 0; i < axeHitPool.Count; i++)
        {
            Effect effect = axeHitPool[i];
            if (effect.States == Effect.EffectStates.Unused)
            {
                effect.Show(_position);
                return;
            }
        }
        GameObject go = Instantiate<GameObject>(m_AxeHitPrefab);
        Effect newEffect = go.GetComponent<Effect>();
        newEffect.Initialize(_position);
        axeHitPool.Add(newEffect);
    }

    public void CreateArrowHit(Vector3 _position)
    {
        for (int i = 0; i < arrowHitPool.Count; i++)
        {
            Effect effect = arrowHitPool[i];
            if (effect.States == Effect.EffectStates.Unused)
            {
                effect.Show(_position);
                return;
            }
        }
        GameObject go = Instantiate<GameObject>(m_ArrowHitPrefab);
        Effect newEffect = go.GetComponent<Effect>();
        newEffect.Initialize(_position);
        arrowHitPool.Add(newEffect);
    }
    
    /// <summary>
    /// Like CreateAxeHit, but _angle is forwarded to both Show and Initialize.
    /// </summary>
    public void CreateCollisionEffect(Vector3 _position, float _angle)
    {
        for (int i = 0; i < collisionPool.Count; i++)
        {
            Effect effect = collisionPool[i];
            if (effect.States == Effect.EffectStates.Unused)
            {
                effect.Show(_position, _angle);
                return;
            }
        }
        GameObject go = Instantiate<GameObject>(m_CollisionPrefab);
        Effect newEffect = go.GetComponent<Effect>();
        newEffect.Initialize(_position, _angle);
        collisionPool.Add(newEffect);
    }

    public void CreateBuffIcon(BuffTypes _type, Transform _parent)
    {
        // These defaults apply when _type matches no case below, so any other BuffTypes value gets
        // an Invincible icon from the Invincible pool.
        List<BuffIcon> buffList = InvincibleIconPool;
        GameObject buffPrefab = m_InvinciblePrefab;
        switch (_type)
        {
            case BuffTypes.Invincible:
            buffList    = InvincibleIconPool;
            buffPrefab  = m_InvinciblePrefab;
            break;
            case BuffTypes.IncreaseForce:
            buffList    = IncreaseForceIconPool;
            buffPrefab  = m_IncreaseForcePrefab;
            break;
            case BuffTypes.IncreaseAgility:
            buffList    = IncreaseAgilityIconPool;
            buffPrefab  = m_IncreaseAgilityPrefab;
            break;
            case BuffTypes.Recure:
            buffList    = RecurePool;
            buffPrefab  = m_RecurePrefab;
            break;
            case BuffTypes.MoraleUp:
            buffList    = MoraleUpPool;
            buffPrefab  = m_MoraleUpPrefab;
            break;
        }

        for (int i = 0; i < buffList.Count; i++)
        {
            BuffIcon buffIcon = buffList[i];
            if (buffIcon.CurrStatus.States == BuffIconStates.Unused)
            {
                // Every buff type passes 0.5f as the second argument, on the reuse path and in
                // Initialize alike.
                buffIcon.Show(_parent, 0.5f);
                return;
            }
        }
        GameObject go = Instantiate<GameObject>(buffPrefab);
        BuffIcon newIcon = go.GetComponent<BuffIcon>();
        newIcon.Initialize(_parent, 0.5f);
        buffList.Add(newIcon);
    }

    public void CreateSummonIcon(Transform _parent)
    {
        // Summon icons pass 10 where buff icons pass 0.5f, on both the reuse and the creation
        // path.
        int showTime = 10;
        for (int i = 0; i < summonIconPool.Count; i++)
        {
            BuffIcon buffIcon = summonIconPool[i];
            if (buffIcon.CurrStatus.States == BuffIconStates.Unused)
            {
                buffIcon.Show(_parent, showTime);
                return;
            }
        }
        GameObject go = Instantiate<GameObject>(m_SummonIconPrefab);
        BuffIcon newIcon = go.GetComponent<BuffIcon>();
        newIcon.Initialize(_parent, showTime);
        summonIconPool.Add(newIcon);
    }
    

    public void CreateOrgeStone(int _damage, float _force, Vector3 _position, Vector3 _rotation, Vector3 _velocity, StageManager _stageManager, Actor _owner)
    {
        bool reused = false;
        if (orgeStonePool.Count > 0)
        {
            for (int i = 0; i < orgeStonePool.Count; i++)
            {
                Stone stone = orgeStonePool[i];
                if (stone.States == Stone.StoneStates.Unused)
                {
                    // As with arrows, the stone's rotation is set on the transform before Reuse,
                    // which takes none.
                    stone.transform.eulerAngles = _rotation;
                    stone.Reuse(_damage, _force, _position, _velocity, _owner);
                    reused = true;
                    break;
                }
            }
        }
        if (!reused)
        {
            GameObject go = Instantiate<GameObject>(m_OrgeWarriorStonePrefab);
            go.transform.eulerAngles = _rotation;
            Stone newStone = go.GetComponent<Stone>();
            newStone.Initialize(_damage, _force, _position, _velocity, _stageManager, _owner);
            orgeStonePool.Add(newStone);
        }
    }

    /// <summary>
    /// Takes no rotation, so neither the pooled nor the new bullet is turned; only position and
    /// velocity are forwarded.
    /// </summary>
    public void CreateTrollWizardStone(int _damage, float _force, Vector3 _position, Vector3 _velocity, StageManager _stageManager, Actor _owner)
    {
        bool reused = false;
        if (TrollWizardStonePool.Count > 0)
        {
            for (int i = 0; i < TrollWizardStonePool.Count; i++)
            {
                TrollWizardBullet bullet = TrollWizardStonePool[i];
                if (bullet.States == TrollWizardBullet.WizardBulletStates.Unused)
                {
                    bullet.Reuse(_damage, _force, _position, _velocity, _owner);
                    reused = true;
                    break;
                }
            }
        }
        if (!reused)
        {
            GameObject go = Instantiate<GameObject>(m_TrollWizardStonePrefab);
            TrollWizardBullet newBullet = go.GetComponent<TrollWizardBullet>();
            newBullet.Initialize(_damage, _force, _position, _velocity, _stageManager, _owner);
            TrollWizardStonePool.Add(newBullet);
        }
    }

    /// <summary>
    /// Forwards _addHpValue and _direction along with damage and force; as elsewhere, a reused wave
    /// keeps its first StageManager.
    /// </summary>
    public void CreateSeismicWave(int _damage, float _force, int _addHpValue, Vector3 _position, SeismicWave.Direction _direction, StageManager _stageManager, Actor _owner)
    {
        bool reused = false;
        if (seismicWavePool.Count > 0)
        {
            for (int i = 0; i < seismicWavePool.Count; i++)
            {
                SeismicWave item = seismicWavePool[i];
                if (item.States == SeismicWave.SeismicWaveStates.Unused)
                {
                    item.Reuse(_damage, _force, _addHpValue, _position, _direction, _owner);
                    reused = true;
                    break;
                }
            }
        }
        if (!reused)
        {
            GameObject go = Instantiate<GameObject>(m_SeismicWavePrefab);
            SeismicWave newWave = go.GetComponent<SeismicWave>();
            newWave.Initialize(_damage, _force, _addHpValue, _position, _direction, _stageManager, _owner);
            seismicWavePool.Add(newWave);
        }
    }
}

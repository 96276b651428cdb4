/*
 * Instantiates each prefab at the point with the same index and sorts the new objects into the
 * caller's lists by tag and component. An "Evil" object must carry an Actor; it goes into actors,
 * and every Actor returned by its InitStageData is initialized and added to actors too. A
 * "Neutral" object is tested for Bonus, then EnemyBird, then Actor, and the first match decides
 * its list. The point's GameObject is destroyed only when its object was registered, so an object
 * with another tag or no matching component is left in the scene next to its point.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnGroup : MonoBehaviour
{
    [SerializeField]
    private Transform[] m_Points = new Transform[] { };
    [SerializeField]
    public GameObject[] m_Prefabs = new GameObject[] { };
    
    public void Initialize(ref List<Actor> actors, ref List<Bonus> bonuses, ref List<AttackableObject> neutrals, StageManager _stageManager)
    {
        // The arrays are paired by index, so a length mismatch logs an error and nothing at all is
        // spawned.
        if (m_Prefabs.Length != m_Points.Length)
        {
            Debug.LogError("SpawnGroup配置错误, 生成物数量与位置数量不匹配. m_Prefabs.Length = " + m_Prefabs.Length + ", m_Points.Length = " + m_Points.Length);
            return;
        }
        for (int i = 0; i < m_Points.Length; i++)
        {
            GameObject prefab = m_Prefabs[i];
            Transform pos = m_Points[i];
            GameObject go = Instantiate<GameObject>(prefab, pos.position, pos.rotation);
            if (go.tag == "Evil")
            {
                Actor actor = go.GetComponent<Actor>();
                List<Actor> summons = actor.InitStageData(_stageManager);
                actors.Add(actor);
                for (int j = 0; j < summons.Count; j++)
                {
                    Actor summon = summons[j];
                    summon.InitStageData(_stageManager);
                    actors.Add(summon);
                }
                // Destroys the point's own GameObject, not the spawned object.
                Destroy(pos.gameObject);
            }
            else if (go.tag == "Neutral")
            {
                Bonus bonus = go.GetComponent<Bonus>();
                if (bonus != null)
                {
                    bonuses.Add(bonus);
                    bonus.Show(_stageManager);
                    Destroy(pos.gameObject);
                }
                else
                {
                    // EnemyBird is tested before the generic Actor, so a bird is registered
                    // through its own InitStageData and never reaches the Actor branch.
                    EnemyBird bird = go.GetComponent<EnemyBird>();
                    if (bird != null)
                    {
                        bird.InitStageData(_stageManager);
                        neutrals.Add(bird);
                        Destroy(pos.gameObject);
                    }
                    else
                    {
                        Actor actor = go.GetComponent<Actor>();
                        if (actor != null)
                        {
                            List<Actor> summons = actor.InitStageData(_stageManager);
                            neutrals.Add(actor);
                            // The neutral actor itself goes into neutrals, but its summons go into
                            // actors, the same list that Evil summons use.
                            for (int j = 0; j < summons.Count; j++)
                            {
                                Actor summon = summons[j];
                                summon.InitStageData(_stageManager);
                                actors.Add(summon);
                            }
                            Destroy(pos.gameObject);
                        }
                    }
                }
            }
        }
    }
}

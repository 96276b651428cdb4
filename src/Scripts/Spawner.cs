/*
 * Reads its group's weight entries from ConfigTables into an id-to-weight dictionary and a running
 * total, then uses them to pick ids at random in proportion to weight and to pick random points
 * inside its box. Initialize assigns boxCollider, so it must run before RandomPosition or
 * RandomGroupId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(BoxCollider))]
public class Spawner : MonoBehaviour
{
    private BoxCollider boxCollider;
    private int totalWeight;

    [SerializeField]
    [Header("生成对象组id")]
    private int m_GroupId = 1;
    [SerializeField]
    [Header("对应的波次")]
    private int m_WaveIndex = 1;

    private Dictionary<int, int> groupIdWeightsDict = new Dictionary<int, int>();

    public int GroupId { get { return m_GroupId; } }
    public int WaveIndex { get { return m_WaveIndex; } }

    /// <summary>
    /// Init and return bonus ids
    /// </summary>
    public List<int> Initialize()
    {
        List<int> bonusIds = new List<int>();

        // The component and the collider are switched off; the collider is read only for its size.
        enabled = false;
        boxCollider = GetComponent<BoxCollider>();
        boxCollider.enabled = false;

        // Group id 0 leaves the dictionary empty and totalWeight at 0, so RandomGroupId then
        // returns 0.
        if (m_GroupId == 0) return bonusIds;

        if (!ConfigTables.对象组生成.Items.ContainsKey(m_GroupId))
        {
            Debug.LogError("在'对象组生成'表中找不到组数据, groupId = " + m_GroupId);
            return bonusIds;
        }

        // Entries are separated by ';' and hold "id,weight". Example: "0,50;7,30;9,20" gives
        // weights {0:50, 7:30, 9:20}, a total of 100 and returned ids [7, 9]. A trailing ';'
        // leaves an empty entry with no comma and throws the format error.
        string[] weights = ConfigTables.对象组生成.Items[m_GroupId].对象组权重.Split(';');
        for (int i = 0; i < weights.Length; i++)
        {
            string[] weight = weights[i].Split(',');
            if (weight.Length != 2)
            {
                throw new Exception("'对象组生成'表中出现格式错误, groupId = " + m_GroupId + ", index = " + i + ", info = " + weights[i]);
            }
            int id;
            if (!int.TryParse(weight[0], out id))
            {
                throw new Exception("'对象组生成'表中id解析错误, groupId = " + m_GroupId + ", index = " + i + ", id = " + weight[0]);
            }
            int value;
            if (!int.TryParse(weight[1], out value))
            {
                throw new Exception("'对象组生成'表中权重解析错误, groupId = " + m_GroupId + ", index = " + i + ", 权重 = " + weight[1]);
            }
            // The dictionary is never cleared, so a second Initialize on the same instance finds
            // its ids already present and throws here.
            if (groupIdWeightsDict.ContainsKey(id))
            {
                throw new Exception("'对象组生成'表中出现重复的id, groupId = " + m_GroupId + ", index = " + i + ", id = " + weight[0]);
            }
            groupIdWeightsDict.Add(id, value);
            // Id 0 keeps its weight and can still be drawn, but it is left out of the returned
            // ids.
            if (id != 0)
                bonusIds.Add(id);//不要空物体
            totalWeight += value;
        }

        return bonusIds;
    }

    public Vector3 RandomPosition()
    {
        // Uses the collider's local size around the transform's position, so the collider's center
        // and the object's scale play no part.
        float boundaryX = boxCollider.size.x * 0.5f;
        float boundaryY = boxCollider.size.y * 0.5f;
        float posX = UnityEngine.Random.Range(-boundaryX, boundaryX) + transform.position.x;
        float posY = UnityEngine.Random.Range(-boundaryY, boundaryY) + transform.position.y;
        return new Vector3(posX, posY, transform.position.z);
    }

    public int RandomGroupId()
    {
        if (totalWeight == 0) return 0;
        // The int Range excludes its upper end, giving 0 to totalWeight - 1. With the example
        // weights, a draw of 60 drops to 10 after id 0 and to -20 after id 7, so 7 is returned.
        int weight = UnityEngine.Random.Range(0, totalWeight);
        int groupId = 0;
        foreach (int id in groupIdWeightsDict.Keys)
        {
            groupId = id;
            weight -= groupIdWeightsDict[id];
            if (weight < 0) break;
        }
        return groupId;
    }
}

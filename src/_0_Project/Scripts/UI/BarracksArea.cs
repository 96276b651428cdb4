/*
 * Handles one drop area of the barracks screen: either the reserve (GroupId 0) or a group. It
 * holds an actor-id-to-count dictionary that PanelBarracks passes in through Init. AddUnit and
 * RemoveUnit change that dictionary in place. UpdateCount recomputes TotalActors, which
 * PanelBarracks reads to cap drops.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BarracksArea : MonoBehaviour
{
  public int GroupId;
  public Text GroupNum;

  private Dictionary<int, int> PlayerUnits;
  private PanelBarracks PanelBarracks;

  [HideInInspector]
  public int TotalActors;

  public void Init(int groupId, Dictionary<int, int> data, PanelBarracks panelBarracks)
  {
    GroupId = groupId;
    PlayerUnits = data;
    PanelBarracks = panelBarracks;
  }

  public void Refresh()
  {
    // Before Init there is no dictionary, so Refresh does nothing.
    if (PlayerUnits == null)
    {
      return;
    }
    // Old children are only hidden, and each call creates a new unit for every counted actor.
    for (int i = 0; i < transform.childCount; i++)
    {
      transform.GetChild(i).gameObject.SetActive(false);
    }
    foreach (KeyValuePair<int, int> pair in PlayerUnits)
    {
      int type = pair.Key;
      int num = pair.Value;
      for (int i = 0; i < num; i++)
      {
        UIAnimateUnit unit = GetFreePrefab();
        // Reserve units get a spot chosen by actor type, and group units get a random spot.
        unit.transform.localPosition = GroupId == 0 ? PanelBarracks.GetRandomReservePosition(type) : PanelBarracks.GetRandomGroupPosition();
        unit.SetCharacter(pair.Key, GroupId, "idle", true);
        unit.gameObject.SetActive(true);
      }
    }
    UpdateCount();
  }

  public void AddUnit(int actorId, Transform unit, bool randomPos = true)
  {
    if (PlayerUnits.ContainsKey(actorId))
    {
      PlayerUnits[actorId] += 1;
    }
    else
    {
      PlayerUnits.Add(actorId, 1);
    }
    // CallReserve passes false because its own tween moves the unit into place.
    if (randomPos)
    {
      unit.localPosition = GroupId == 0 ? PanelBarracks.GetRandomReservePosition(actorId) : PanelBarracks.GetRandomGroupPosition();
    }
    UpdateCount();
  }

  public void RemoveUnit(int actorId)
  {
    if (!PlayerUnits.ContainsKey(actorId))
    {
      return;
    }
    PlayerUnits[actorId] -= 1;
    // A count that reaches zero removes the key, so later removals of that id are ignored.
    if (PlayerUnits[actorId] <= 0)
    {
      PlayerUnits.Remove(actorId);
    }
    UpdateCount();
  }

  public void UpdateCount()
  {
    TotalActors = 0;
    foreach (KeyValuePair<int, int> pair in PlayerUnits)
    {
      TotalActors += pair.Value;
    }
    GroupNum.text = TotalActors + string.Empty;
    Helper.CorrectChildZ(transform);
  }

  private UIAnimateUnit GetFreePrefab()
  {
    UIAnimateUnit unit = UIManager.CreateUIAnimationUnit();
    unit.transform.SetParent(transform);
    unit.transform.localPosition = new Vector3(0, 0, 0);
    unit.SetLayers(transform, PanelBarracks.DragLayer.transform);
    unit.AllowDrag = true;
    unit.DragEnds = PanelBarracks.OnUnitDragEnd;
    unit.gameObject.SetActive(false);
    // The unit is registered with the panel so that PanelBarracks.OnShow can hide it.
    PanelBarracks.AddAnimationUnit(unit.gameObject);
    return unit;
  }
}

/*
 * Runs the barracks screen: four BarracksArea panels (the reserve and three groups) share
 * PlayerData.Battle's unit dictionaries. Units are dragged between the areas, and OnUnitDragEnd
 * decides whether a drop is allowed. CallReserve buys a new unit into the reserve at a price that
 * RefreshCost derives from the total unit count, and each purchase or move is saved to PlayerData.
 * OnShow hides all units registered through AddAnimationUnit before the areas rebuild them.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PanelBarracks : FadeUI
{
  public GameObject Group1;
  public GameObject Group2;
  public GameObject Group3;
  public GameObject Reserve;
  public Text TroopText;
  public Text CostText;
  public GameObject DragLayer;
  public GameObject Tutorial;

  Dictionary<int, int> ActorNumbers = new Dictionary<int, int>();
  int TotalActors;
  int ReserveCost = 5;
  private bool TutorialShowed;

  public override void OnShow()
  {
    // Units from the last visit are hidden because each area's Refresh creates new ones.
    foreach (GameObject go in animationUnits)
    {
      go.SetActive(false);
    }
    Refresh();
    RefreshCost();

    // The tutorial shows at most once per panel instance, and only while StageLv is 3 or lower.
    if (PlayerData.Account.StageLv <= 3 && !TutorialShowed)
    {
      Tutorial.SetActive(true);
      Tutorial.GetComponent<TutorialSlider>().SetScreenSize();
      TutorialShowed = true;
    }
  }

  void Start()
  {
    Reserve.GetComponent<BarracksArea>().Init(0, PlayerData.Battle.ReserveUnits, this);
    Group1.GetComponent<BarracksArea>().Init(1, PlayerData.Battle.Group1, this);
    Group2.GetComponent<BarracksArea>().Init(2, PlayerData.Battle.Group2, this);
    Group3.GetComponent<BarracksArea>().Init(3, PlayerData.Battle.Group3, this);
    Refresh();
  }

  private void Refresh()
  {
    Group1.GetComponent<BarracksArea>().Refresh();
    Group2.GetComponent<BarracksArea>().Refresh();
    Group3.GetComponent<BarracksArea>().Refresh();
    Reserve.GetComponent<BarracksArea>().Refresh();
    UpdateTroopNum();
  }

  private void RefreshCost()
  {
    // ActorNumbers ends up holding the per-type total across all four areas. CallReserve uses it
    // for its per-type limits and to decide whether 新兵种 is already owned.
    ActorNumbers.Clear();
    TotalActors = 0;
    TotalActors += CombainDict(PlayerData.Battle.ReserveUnits, ActorNumbers);
    TotalActors += CombainDict(PlayerData.Battle.Group1, ActorNumbers);
    TotalActors += CombainDict(PlayerData.Battle.Group2, ActorNumbers);
    TotalActors += CombainDict(PlayerData.Battle.Group3, ActorNumbers);
    // Totals up to 7 cost nothing; after that, each started block of three adds 5. Totals of 8 to
    // 10 cost 5 and 11 costs 10, while a total of 3 gives -5, which is clamped to 0.
    ReserveCost = Mathf.CeilToInt((TotalActors - 7) / 3f) * 5;
    if (ReserveCost < 0)
    {
      ReserveCost = 0;
    }
    CostText.text = ReserveCost + string.Empty;
  }

  public void AddAnimationUnit(GameObject o)
  {
    if (animationUnits.Contains(o))
    {
      return;
    }
    animationUnits.Add(o);
  }

  public void UpdateTroopNum()
  {
    int maxTroop = ConfigTables.关卡.Items[PlayerData.Account.StageLv].出战上限;
    int actTroop = Helper.GetTotalTroopNum();
    // An active count above the stage's 出战上限 is wrapped in a color tag.
    TroopText.text = string.Format("Active Troops<size=48> ({0} / {1})</size>", actTroop > maxTroop ? "<color=#E04E02>" + actTroop + "</color>" : actTroop + string.Empty, maxTroop);
  }

  public void CallReserve()
  {
    // ReserveCost is the price from the last RefreshCost. RefreshCost also runs at the end of this
    // method, so the next call may cost more.
    if (PlayerData.Account.Gold < ReserveCost)
    {
      UIManager.ShowTips("not enough gold");
      return;
    }
    ConfigData.关卡Data stageData = ConfigTables.关卡.Items[PlayerData.Account.StageLv];
    if (TotalActors >= stageData.士兵总上限)
    {
      UIManager.ShowTips("maximum soldiers");
      return;
    }
    int actorId = ConfigTables.关卡.Items[PlayerData.Account.StageLv].新兵种;
    // The stage's 新兵种 is given only if no unit of that type exists in any area. Otherwise the id
    // falls back to 0 and a weighted pick is made.
    if (actorId != 0 && ActorNumbers.ContainsKey(actorId))
    {
      actorId = 0;
    }
    if (actorId == 0)
    {
      RandomWeight wieghtMgr = new RandomWeight();
      // 可招募兵种修改 holds "id,weight" pairs joined by ';', and 兵种上限修改 holds "type,limit" pairs. Types
      // already at their limit are taken out of the draw.
      string[] items = stageData.可招募兵种修改.Split(';');
      foreach (string strItem in items)
      {
        string[] strPair = strItem.Split(',');
        wieghtMgr.AddItem(int.Parse(strPair[0]), int.Parse(strPair[1]));
      }
      string[] limits = stageData.兵种上限修改.Split(';');
      foreach (string strItem in limits)
      {
        string[] strPair = strItem.Split(',');
        int type = int.Parse(strPair[0]);
        int limit = int.Parse(strPair[1]);
        if (ActorNumbers.ContainsKey(type) && ActorNumbers[type] >= limit)
        {
          wieghtMgr.RemoveItem(type);
        }
      }
      actorId = wieghtMgr.GetRandomId();
    }
    // An id of 0 here ends the call before any gold is spent.
    if (actorId == 0)
    {
      return;
    }
    UIAnimateUnit unit = UIManager.CreateUIAnimationUnit();
    unit.transform.SetParent(Reserve.transform);
    // The unit starts off to the right at x 1500 and tweens to its reserve spot over 0.5 seconds,
    // so AddUnit is told not to reposition it.
    unit.transform.localPosition = new Vector3(1500, 0, 0);
    unit.SetLayers(Reserve.transform, DragLayer.transform);
    unit.AllowDrag = true;
    unit.SetCharacter(actorId, 0, "idle", true);
    unit.DragEnds = OnUnitDragEnd;
    unit.gameObject.SetActive(true);
    AddAnimationUnit(unit.gameObject);
    unit.transform.DOLocalMove(GetRandomReservePosition(actorId), 0.5f).onComplete = () =>
    {
      AudioManager.Instance.PlaySound(UIManager.ButtonSounds[7]);
    };
    PlayerData.Account.Gold -= ReserveCost;
    Reserve.GetComponent<BarracksArea>().AddUnit(actorId, unit.transform, false);
    UIManager.OnCurrencyChange();
    PlayerData.Account.Save();
    PlayerData.Battle.Save();
    AudioManager.Instance.PlaySound(UIManager.ButtonSounds[0]);
    RefreshCost();
  }

  private int CombainDict(Dictionary<int, int> dict, Dictionary<int, int> target)
  {
    int total = 0;
    foreach (KeyValuePair<int, int> pair in dict)
    {
      if (target.ContainsKey(pair.Key))
      {
        target[pair.Key] += pair.Value;
      }
      else
      {
        target.Add(pair.Key, pair.Value);
      }
      total += pair.Value;
    }
    return total;
  }

  public void OnUnitDragEnd(UIAnimateUnit unit, PointerEventData eventData)
  {
    Vector3 point = eventData.position;
    GameObject target = null;
    // Areas are tested in the order reserve, group 1, group 2, group 3. A drop on the unit's own
    // area counts as no target and sends the unit back.
    if (IsInside(point, Reserve))
    {
      target = unit.GroupId != 0 ? Reserve : null;
    }
    else if (IsInside(point, Group1))
    {
      target = unit.GroupId != 1 ? Group1 : null;
    }
    else if (IsInside(point, Group2))
    {
      target = unit.GroupId != 2 ? Group2 : null;
    }
    else if (IsInside(point, Group3))
    {
      target = unit.GroupId != 3 ? Group3 : null;
    }

    if (target == null)
    {
      unit.transform.position = unit.OriginalPosition;
      unit.transform.SetParent(unit.OriginalParent);
    }
    else
    {
      BarracksArea origin = unit.OriginalParent.GetComponent<BarracksArea>();
      BarracksArea barracksArea = target.GetComponent<BarracksArea>();

      int troopNum = Helper.GetTotalTroopNum();
      int maxTroop = ConfigTables.关卡.Items[PlayerData.Account.StageLv].出战上限;
      //如果拖入的队伍是主队伍判断出战上限，其他的可以往组拉
      bool disallow = false;
      // A move from the reserve into a group is refused when that group already has 10 units or
      // active troops have reached 出战上限. Moves between groups check only the 10-unit cap, and
      // moves into the reserve are always allowed.
      if (unit.GroupId == 0 && target != Reserve)
      {
        if (barracksArea.TotalActors >= 10 || troopNum >= maxTroop)
        {
          disallow = true;
        }
      }
      //拉入的目标方队伍不等于储备队伍，并且此时拉入的队伍大于十个，停止拉入
      if (unit.GroupId != 0 && target != Reserve && barracksArea.TotalActors >= 10)
      {
        disallow = true;
      }

      if (disallow)
      {
        unit.transform.position = unit.OriginalPosition;
        unit.transform.SetParent(unit.OriginalParent);
        return;
      }

      // The unit now belongs to the target area, so later drags compare against it. Its count then
      // moves from the origin to the target, and the battle data is saved.
      unit.GroupId = barracksArea.GroupId;
      unit.transform.SetParent(target.transform);
      AudioManager.Instance.PlaySound(UIManager.ButtonSounds[7]);
      origin.RemoveUnit(unit.ActorId);
      barracksArea.AddUnit(unit.ActorId, unit.transform);
      PlayerData.Battle.Save();
      UpdateTroopNum();
    }
  }

  private bool IsInside(Vector3 point, GameObject area)
  {
    // The area is treated as a rectangle of its RectTransform size centered on its transform
    // position, and is compared in the same units as the pointer's screen position.
    Rect rect = area.GetComponent<RectTransform>().rect;
    float halfWidth = rect.width / 2;
    float halfHeight = rect.height / 2;
    float minX = area.transform.position.x - halfWidth;
    float maxX = area.transform.position.x + halfWidth;
    float minY = area.transform.position.y - halfHeight;
    float maxY = area.transform.position.y + halfHeight;
    return point.x >= minX && point.x <= maxX && point.y >= minY && point.y <= maxY;
  }

  public Vector3 GetRandomGroupPosition()
  {
    return new Vector3(Random.Range(-200, 200), Random.Range(-130, -195), 0);
  }

  public Vector3 GetRandomReservePosition(int actorId)
  {
    // Reserve spots are spread into columns by actor type. 10101, 10102 and 10103 each have their
    // own x band, and every other type shares the leftmost band.
    Vector3 pos = new Vector3(0, Random.Range(-100, 20), 0);
    if (actorId == 10101)
    {
      pos.x = Random.Range(520, 780);
    }
    else if (actorId == 10102)
    {
      pos.x = Random.Range(90, 410);
    }
    else if (actorId == 10103)
    {
      pos.x = Random.Range(-300, -60);
    }
    else
    {
      pos.x = Random.Range(-700, -470);
    }
    return pos;
  }
}

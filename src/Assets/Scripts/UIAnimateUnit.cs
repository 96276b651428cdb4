/*
 * Wraps a Spine SkeletonGraphic child as a UI character that can optionally be dragged.
 * SetCharacter looks up the character's config and skeleton asset, restarts the skeleton with the
 * requested animation and sizes the rect and skeleton from the config. SetLayers supplies the home
 * parent and the drag layer. When AllowDrag is true, a drag moves the unit to the drag layer and
 * makes it follow the pointer. The end of the drag goes to DragEnds, which decides where the unit
 * ends up.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

public class UIAnimateUnit : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public bool AllowDrag = false;

    /// <summary>
    /// -1 means no character or group has been set.
    /// </summary>
    [HideInInspector] public int ActorId = -1;
    [HideInInspector] public int GroupId = -1;

    SkeletonGraphic sg;
    [HideInInspector] public Transform OriginalParent; //原父物体
    [HideInInspector] public Vector3 OriginalPosition; //原位置
    Transform DragParent; //拖放层
    [HideInInspector] public OnUnitDragEnd DragEnds;

    /// <summary>
    /// Null until Start or SetCharacter fetches the component.
    /// </summary>
    public SkeletonGraphic SkeletonGraphic
    {
        get { return sg; }
    }
    void Start()
    {
        sg = transform.GetChild(0).GetComponent<SkeletonGraphic>();
    }



    public void SetCharacter(int actorId, int groupId = -1, string animationClip = "idle", bool loop = true)
    {
        // An unknown id returns before any state changes; a missing animation returns after
        // ActorId and GroupId are already stored.
        if(!ConfigTables.角色.Items.ContainsKey(actorId))
        {
            Debug.LogWarning("invalid character id=" + actorId);
            return;
        }
        this.ActorId = actorId;
        this.GroupId = groupId;
        if(!UIManager.CharacterAnimations.ContainsKey(actorId))
        {
            Debug.LogWarning("can not find character animation=" + actorId);
            return;
        }
        Transform skeleton = this.transform.GetChild(0);
        // SetCharacter can run before Start, such as right after creation, so the component is
        // fetched here when needed.
        if (sg == null)
        {
            sg = skeleton.GetComponent<SkeletonGraphic>();
        }
        sg.skeletonDataAsset = UIManager.CharacterAnimations[actorId];
        // Initialize(true) rebuilds the skeleton so the new data asset is in use before the
        // animation is set on track 0.
        sg.Initialize(true);
        sg.AnimationState.SetAnimation(0, animationClip, loop);

        ConfigData.角色Data actorData = ConfigTables.角色.Items[ActorId];
        GetComponent<RectTransform>().sizeDelta = new Vector2(actorData.UI宽, actorData.UI高);
        skeleton.localScale = new Vector3(actorData.UI缩放, actorData.UI缩放, 0f);
    }

    /// <summary>
    /// 拖拽到哪里.如果不设定,ABCD层里的单位都不能拖拽
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="dragLayer"></param>
    public void SetLayers( Transform parent, Transform dragLayer)
    {
        OriginalParent = parent;
        DragParent = dragLayer;
    }

    #region 拖放事件
    /// <summary>
    /// 开始拖拽
    /// </summary>
    /// <param name="eventData"></param>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!AllowDrag) return;
        // Records the world position and the current parent, replacing any parent given by
        // SetLayers, so the drop handler can restore the unit.
        OriginalPosition = transform.position;
        OriginalParent = transform.parent;
        transform.SetParent(DragParent);
    }
    /// <summary>
    /// 拖拽中
    /// </summary>
    /// <param name="eventData"></param>
    public void OnDrag(PointerEventData eventData)
    {
        if (!AllowDrag) return;
        // The pointer's screen position is assigned directly as the unit's world position.
        transform.position = eventData.position;
    }
    /// <summary>
    /// 拖拽结束
    /// </summary>
    /// <param name="eventData"></param>
    public void OnEndDrag(PointerEventData eventData)
    {
        if (!AllowDrag) return;
        // DragEnds must be assigned whenever AllowDrag is true, because invoking a null delegate
        // throws; the handler decides whether the unit returns or is re-parented.
        DragEnds(this, eventData);
    }
    public delegate void OnUnitDragEnd(UIAnimateUnit unit, PointerEventData eventData);
    #endregion
}

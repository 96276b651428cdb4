/*
 * Runs the battle HUD's skill bar, a row of slots that each take a skill, wait out a timed
 * countdown drawn by a generator overlay, and then turn into a usable button. Initialize must run
 * first. It wraps the inspector images in SkillSlots and SkillGenerator objects and cuts both down
 * to the counts it is given. GeneratorSkill claims the first empty slot and the first idle
 * generator and adds that generator to generatingList. The component's Update ticks that list and
 * disables itself once it is empty, and a slot click passes the slot's id to the plane's UseSkill
 * and empties the slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleSkillPanel : MonoBehaviour
{
    [SerializeField]
    Image[] m_EmptyItems = new Image[0];
    [SerializeField]
    Image[] m_BtnItems = new Image[0];

    [SerializeField]
    Transform[] m_GeneratorTransforms = new Transform[0];
    [SerializeField]
    Image[] m_GeneratorImages = new Image[0];
    [SerializeField]
    Text[] m_GeneratorTexts = new Text[0];

    [SerializeField]
    Sprite[] m_SkillBtnSprites;
    [SerializeField]
    Sprite[] m_SkillImageSprites;

    StageManager stageManager;

    /// <summary>
    /// Maps skill ids 16 to 20 to sprite indices 0 to 4 in both skill sprite arrays; id 18, for
    /// example, uses index 2. GeneratorSkill ignores any id not listed here.
    /// </summary>
    Dictionary<int, int> skillIdIndexDict = new Dictionary<int, int>()
    {
        { 16, 0},
        { 17, 1},
        { 18, 2},
        { 19, 3},
        { 20, 4},
    };


    /// <summary>
    /// One skill slot with three states: empty (TurnOff: id -1, placeholder shown, button hidden),
    /// generating (Generate: id and button sprite set, button still hidden) and ready (TurnOn:
    /// button shown). An id of -1 is the free marker that GeneratorSkill and the click handlers
    /// test.
    /// </summary>
    public class SkillSlots
    {
        public Image emptyImage;
        public Image btnImage;
        public int id;

        public SkillSlots()
        {

        }

        //熄灭该槽位，可以生成
        public void TurnOff()
        {
            emptyImage.gameObject.SetActive(true);
            btnImage.sprite = null;
            btnImage.gameObject.SetActive(false);
            id = -1;
        }

        //生成技能，但无法使用
        public void Generate(int _id, Sprite _sprite)
        {
            id = _id;
            btnImage.sprite = _sprite;
            emptyImage.gameObject.SetActive(false);
        }

        //技能生成完毕，可以使用
        public void TurnOn()
        {
            btnImage.gameObject.SetActive(true);
        }
    }

    SkillSlots[] skillSlots;
    int skillSlotsCount = 1;

    /// <summary>
    /// Counts slots that hold a skill, whether still generating or ready, because it rises when
    /// generation starts and falls only when a skill is used.
    /// </summary>
    int availableSkillsCount;

    public int AvailableSkillsCount { get { return availableSkillsCount; } }

    float skillGeneratingTime = 12;
    int skillGeneratorCount = 1;

    /// <summary>
    /// Countdown overlay laid over one slot while it generates; its slot field is the busy flag,
    /// non-null from Start until OnFinish.
    /// </summary>
    public class SkillGenerator
    {
        public BattleSkillPanel owner;

        public Transform transform;
        public Image image;
        public Text text;

        public SkillSlots slot;

        float generatingTime;

        public SkillGenerator()
        {
        }

        /**启动技能生成**/
        public void Start(Sprite _sprite, SkillSlots _slot)
        {
            image.sprite = _sprite;
            image.color = new Color(1, 1, 1, 0);

            slot = _slot;
            transform.gameObject.SetActive(true);
            // Puts the overlay over the slot's button, so the image fades in where the button will
            // appear.
            transform.position = _slot.btnImage.transform.position;

            generatingTime = 0;
        }

        public bool Update()
        {
            generatingTime += Time.deltaTime;
            // Remaining whole seconds, rounded up: with a generating time of 12 and 3.4 elapsed,
            // Ceil(8.6) shows 9.
            float val = Mathf.Ceil(owner.skillGeneratingTime - generatingTime);
            text.text = val.ToString();

            // The elapsed fraction becomes the image alpha, so the skill image fades in over the
            // countdown.
            float percent = generatingTime / owner.skillGeneratingTime;

            // Only after elapsed time passes the full duration is alpha pinned to 1, the slot
            // turned on, and true returned so the panel drops this generator from its list.
            if (percent > 1)
            {
                //技能生成完成
                percent = 1;
                image.color = new Color(1, 1, 1, percent);
                OnFinish();
                return true;
            }

            image.color = new Color(1, 1, 1, percent);


            return false;
        }

        public void OnFinish()
        {
            slot.TurnOn();
            // Clearing slot makes this generator idle again, which is the test GeneratorSkill uses
            // to pick one.
            slot = null;
            transform.gameObject.SetActive(false);
        }
    }

    List<SkillGenerator> generatingList = new List<SkillGenerator>();
    SkillGenerator[] skillGenerators;

    private void Update()
    {
        // With nothing generating, the component turns itself off so Unity stops calling Update
        // until GeneratorSkill sets enabled again.
        if (generatingList.Count == 0)
        {
            enabled = false;
            return;
        }

        for (int i = generatingList.Count - 1; i >= 0; i--)
        {
            SkillGenerator generator = generatingList[i];
            // A generator whose Update returns true has finished and is taken out of
            // generatingList.
            if (generator.Update())
            {
                Helper.SwapRemoveAt(generatingList, i);
            }
        }
    }

    public void Initialize(int _skillSlotsCount, int _generatorCount, float _generateTime, StageManager _stageManager)
    {
        stageManager = _stageManager;
        // The centred x of Screen.width * 0.5 is the shown position; Hide moves the panel to x =
        // Screen.width without deactivating it.
        transform.localPosition = new Vector3(Screen.width * .5f, 0);

        skillSlotsCount = _skillSlotsCount;
        skillSlots = new SkillSlots[_skillSlotsCount];

        // Walks every inspector slot. The first _skillSlotsCount become SkillSlots that TurnOff
        // leaves empty with id -1, and the rest are disabled and hidden. m_BtnItems is indexed
        // alongside m_EmptyItems.
        for (int i = 0; i < m_EmptyItems.Length; i++)
        {
            if (i < skillSlotsCount)
            {
                skillSlots[i] = new SkillSlots()
                {
                    emptyImage = m_EmptyItems[i],
                    btnImage = m_BtnItems[i],
                    id = 1,
                };
                skillSlots[i].TurnOff();
            }
            else
            {
                m_EmptyItems[i].enabled = false;
                m_EmptyItems[i].gameObject.SetActive(false);
                m_BtnItems[i].enabled = false;
                m_BtnItems[i].gameObject.SetActive(false);
            }
        }


        availableSkillsCount = 0;


        skillGeneratorCount = _generatorCount;
        skillGeneratingTime = _generateTime;
        skillGenerators = new SkillGenerator[skillGeneratorCount];

        // Same split for generators: the first _generatorCount are wrapped and hidden until Start,
        // and the rest are disabled and hidden.
        for (int i = 0; i < m_GeneratorImages.Length; i++)
        {
            if (i < skillGeneratorCount)
            {
                skillGenerators[i] = new SkillGenerator()
                {
                    owner = this,
                    transform = m_GeneratorTransforms[i],
                    image = m_GeneratorImages[i],
                    text = m_GeneratorTexts[i],
                };
                skillGenerators[i].transform.gameObject.SetActive(false);
            }
            else
            {
                m_GeneratorImages[i].enabled = false;
                m_GeneratorTexts[i].enabled = false;
                m_GeneratorTransforms[i].gameObject.SetActive(false);
            }
        }

        // With skills off for the stage, the whole panel is deactivated, and Show and
        // GeneratorSkill return early.
        if(!stageManager.SkillEnabled)
        {
            gameObject.SetActive(false);
        }
    }

    public void Show()
    {
        if (!stageManager.SkillEnabled)
        {
            return;
        }

        transform.localPosition = new Vector3(Screen.width * .5f, 0);
    }

    public void Hide()
    {
        transform.localPosition = new Vector3(Screen.width, 0);
    }

    //是否可以生成技能
    public bool HasAvailableGenerator()
    {
        // True only when an idle generator and an empty slot are both left.
        return generatingList.Count < skillGeneratorCount
            && availableSkillsCount < skillSlotsCount;
    }

    public void GeneratorSkill(int id)
    {
        if (!stageManager.SkillEnabled)
        {
            return;
        }

        // Repeats the HasAvailableGenerator test, so a request made with no capacity is dropped.
        if (generatingList.Count >= skillGeneratorCount
            || availableSkillsCount >= skillSlotsCount)
        {
            return;
        }

        if (!skillIdIndexDict.ContainsKey(id))
        {
            return;
        }

        // The first empty slot in index order takes the skill. It gets the button sprite now,
        // while the generator fades in the matching image sprite.
        for (int i = 0; i < skillSlots.Length; i++)
        {
            SkillSlots slot = skillSlots[i];
            if (slot.id == -1)
            {
                slot.Generate(id, m_SkillBtnSprites[skillIdIndexDict[id]]);

                for (int j = 0; j < skillGenerators.Length; j++)
                {
                    SkillGenerator generator = skillGenerators[j];
                    if (generator.slot == null)
                    {
                        generator.Start(m_SkillImageSprites[skillIdIndexDict[id]], slot);
                        generatingList.Add(generator);
                        break;
                    }
                }
                break;
            }
        }

        // Raised once per accepted request; HasAvailableGenerator compares this count with
        // skillSlotsCount.
        availableSkillsCount++;
        enabled = true;
    }

    /// <summary>
    /// Each click handler serves one slot index. The Length test makes a button beyond the
    /// configured slot count do nothing, and id -1 means the slot is empty.
    /// </summary>
    public void OnItem1BtnClick()
    {
        if (skillSlots.Length >= 1 && skillSlots[0].id != -1)
        {
            stageManager.Plane.UseSkill(skillSlots[0].id);
            skillSlots[0].TurnOff();
            // Frees one slot's worth of capacity for the next GeneratorSkill call.
            availableSkillsCount--;
        }
    }

    public void OnItem2BtnClick()
    {
        if (skillSlots.Length >= 2 && skillSlots[1].id != -1)
        {
            stageManager.Plane.UseSkill(skillSlots[1].id);
            skillSlots[1].TurnOff();
            availableSkillsCount--;
        }
    }

    public void OnItem3BtnClick()
    {
        if (skillSlots.Length >= 3 && skillSlots[2].id != -1)
        {
            stageManager.Plane.UseSkill(skillSlots[2].id);
            skillSlots[2].TurnOff();
            availableSkillsCount--;
        }
    }


}

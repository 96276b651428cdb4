/*
 * Runs the battle HUD's airdrop item bar and sets the shoot button's weapon icon. GeneratorBuff
 * claims the first empty BuffSlots and an idle BuffGenerator, whose countdown overlay fades the
 * item in. The panel's Update ticks the active generators until none remain and then disables
 * itself. Initialize must run first. When the stage has airdrops off, it zeroes both capacities
 * and hides every slot and generator, so no item can be generated. Clicking a ready slot passes
 * its item id to the plane's GenerateAirdrop and empties the slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattleWeaponPanel : MonoBehaviour
{
    [SerializeField]
    Image m_ShootWeapon = null;


    [SerializeField]
    GameObject m_AirdropPanel = null;


    [SerializeField]
    Image[] m_EmptyItems = new Image[0];
    [SerializeField]
    Image[] m_BtnItems = new Image[0];

    [SerializeField]
    Transform[] m_BuffGeneratorTransforms = new Transform[0];
    [SerializeField]
    Image[] m_BuffGeneratorImages = new Image[0];
    [SerializeField]
    Text[] m_BuffGeneratorCounters = new Text[0];


    [SerializeField]
    Sprite[] m_BuffBtnSprites = new Sprite[0];
    [SerializeField]
    Sprite[] m_BuffImageSprites = new Sprite[0];

    [SerializeField]
    Sprite[] m_WeaponSprites = new Sprite[0];

    StageManager stageManager;


    /// <summary>
    /// Maps item ids 11 to 15 to sprite indices 0 to 4; id 13, for example, uses index 2 in both
    /// buff sprite arrays. GeneratorBuff drops any id not listed here.
    /// </summary>
    Dictionary<int, int> buffIdIndexDict = new Dictionary<int, int>()
    {
        { 11, 0},
        { 12, 1},
        { 13, 2},
        { 14, 3},
        { 15, 4},
    };


    /// <summary>
    /// Item slot with three states: empty (TurnOff sets itemId -1, shows the placeholder and hides
    /// the button), generating (Generate stores the id and button sprite but leaves the button
    /// hidden) and ready (TurnOn shows the button).
    /// </summary>
    public class BuffSlots
    {
        public Image emptyImage;
        public Image btnImage;
        public int itemId;

        public BuffSlots()
        {

        }

        //熄灭该槽位，可以生成
        public void TurnOff()
        {
            emptyImage.gameObject.SetActive(true);
            btnImage.sprite = null;
            btnImage.gameObject.SetActive(false);
            itemId = -1;
        }

        //生成道具，但无法使用
        public void Generate(int _id, Sprite _sprite)
        {
            itemId = _id;
            btnImage.sprite = _sprite;
            emptyImage.gameObject.SetActive(false);
        }

        //道具生成完毕，可以使用
        public void TurnOn()
        {
            btnImage.gameObject.SetActive(true);
        }
    }

    BuffSlots[] buffSlots;
    /// <summary>
    /// The default of 3 is replaced in Initialize, by the given count when airdrops are on and by 0
    /// when they are off.
    /// </summary>
    int buffSlotsCount = 3;

    /// <summary>
    /// Counts slots holding an item, generating or ready; it rises when generation starts and falls
    /// only on a slot click.
    /// </summary>
    int availableBuffsCount;

    public int AvailableBuffsCount { get { return availableBuffsCount; } }

    float buffGeneratingTime = 12;
    int buffGeneratorCount = 1;

    /// <summary>
    /// Countdown overlay for one generating slot; a non-null slot marks it busy from Start until
    /// OnFinish.
    /// </summary>
    public class BuffGenerator
    {
        public BattleWeaponPanel owner;

        public Transform transform;
        public Image image;
        public Text text;

        public BuffSlots slot;

        float generatingTime;

        public BuffGenerator()
        {
        }

        /**启动道具生成**/
        public void Start(Sprite _sprite, BuffSlots _slot)
        {
            image.sprite = _sprite;
            image.color = new Color(1, 1, 1, 0);

            slot = _slot;
            transform.gameObject.SetActive(true);
            // Aligns the overlay with the slot's button, where the item will appear once ready.
            transform.position = _slot.btnImage.transform.position;

            generatingTime = 0;
        }

        public bool Update()
        {
            generatingTime += Time.deltaTime;
            // Whole seconds left, rounded up: with a duration of 12 and 11.2 elapsed, Ceil(0.8)
            // shows 1.
            float val = Mathf.Ceil(owner.buffGeneratingTime - generatingTime);
            text.text = val.ToString();

            // The elapsed fraction drives the alpha. Only once it passes 1 is alpha pinned to 1,
            // the slot turned on, and true returned so the panel removes this generator.
            float percent = generatingTime / owner.buffGeneratingTime;
            if (percent > 1)
            {
                //道具生成完成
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
            // A null slot is what GeneratorBuff looks for when choosing an idle generator.
            slot = null;
            transform.gameObject.SetActive(false);
        }
    }

    List<BuffGenerator> generatingList = new List<BuffGenerator>();
    BuffGenerator[] buffGenerators;

    private void Update()
    {
        // Disables the component when nothing is generating; GeneratorBuff re-enables it.
        if (generatingList.Count == 0)
        {
            enabled = false;
            return;
        }

        for (int i = generatingList.Count - 1; i >= 0; i--)
        {
            BuffGenerator generator = generatingList[i];
            // Generators that report completion are removed from generatingList.
            if (generator.Update())
            {
                Helper.SwapRemoveAt(generatingList, i);
            }
        }
    }

    public void Initialize(int _slotsCount, int _generatorCount, float _generateTime, StageManager _stageManager)
    {
        stageManager = _stageManager;

        // Airdrops on: slots and generators are built from the inspector arrays up to the given
        // counts, and the extra inspector objects are switched off.
        if (stageManager.AirdropEnabled)
        {
            buffSlotsCount = _slotsCount;
            buffSlots = new BuffSlots[buffSlotsCount];

            for (int i = 0; i < m_EmptyItems.Length; i++)
            {
                if (i < buffSlots.Length)
                {
                    // New slots start with itemId -1, and TurnOff then puts the placeholder and
                    // button into the empty state.
                    buffSlots[i] = new BuffSlots()
                    {
                        emptyImage = m_EmptyItems[i],
                        btnImage = m_BtnItems[i],
                        itemId = -1,
                    };
                    buffSlots[i].TurnOff();
                }
                else
                {
                    m_EmptyItems[i].enabled = false;
                    m_EmptyItems[i].gameObject.SetActive(false);
                    m_BtnItems[i].enabled = false;
                    m_BtnItems[i].gameObject.SetActive(false);
                }
            }

            availableBuffsCount = 0;


            buffGeneratorCount = _generatorCount;
            buffGeneratingTime = _generateTime;
            buffGenerators = new BuffGenerator[_generatorCount];

            // The loop length comes from m_BuffGeneratorTransforms, and the image and counter
            // arrays are indexed with the same i.
            for (int i = 0; i < m_BuffGeneratorTransforms.Length; i++)
            {
                if (i < _generatorCount)
                {
                    buffGenerators[i] = new BuffGenerator()
                    {
                        owner = this,
                        transform = m_BuffGeneratorTransforms[i],
                        image = m_BuffGeneratorImages[i],
                        text = m_BuffGeneratorCounters[i],
                    };
                    buffGenerators[i].transform.gameObject.SetActive(false);
                }
                else
                {
                    m_BuffGeneratorImages[i].enabled = false;
                    m_BuffGeneratorCounters[i].enabled = false;
                    m_BuffGeneratorTransforms[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // Zero capacities make HasAvailableGenerator false. GeneratorBuff returns at its first
            // test, since 0 >= 0, before reaching the slot and generator arrays that this branch
            // never creates.
            buffSlotsCount = 0;
            buffGeneratorCount = 0;

            for (int i = 0; i < m_EmptyItems.Length; i++)
            {
                m_EmptyItems[i].enabled = false;
                m_EmptyItems[i].gameObject.SetActive(false);
                m_BtnItems[i].enabled = false;
                m_BtnItems[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < m_BuffGeneratorTransforms.Length; i++)
            {
                m_BuffGeneratorImages[i].enabled = false;
                m_BuffGeneratorCounters[i].enabled = false;
                m_BuffGeneratorTransforms[i].gameObject.SetActive(false);
            }
        }
    }

    public void SetShootBtn(Plane.PlaneWeaponTypes type)
    {
        // The weapon type's integer value indexes m_WeaponSprites directly, so the sprites must
        // follow the PlaneWeaponTypes order. SetNativeSize then resizes the image to the new
        // sprite.
        m_ShootWeapon.sprite = m_WeaponSprites[(int)type];
        m_ShootWeapon.SetNativeSize();
    }

    public bool HasAvailableGenerator()
    {
        // True only when an idle generator and an empty slot both remain.
        return generatingList.Count < buffGeneratorCount
            && availableBuffsCount < buffSlotsCount;
    }

    public void GeneratorBuff(int id)
    {
        // There is no airdrop check here; with airdrops off, the zero capacities set in Initialize
        // stop the call.
        if (generatingList.Count >= buffGeneratorCount
            || availableBuffsCount >= buffSlotsCount)
        {
            return;
        }

        if (!buffIdIndexDict.ContainsKey(id))
        {
            return;
        }

        // The first empty slot in index order takes the item. It shows the button sprite once
        // ready, while the generator fades in the image sprite.
        for(int i = 0; i < buffSlots.Length; i++)
        {
            BuffSlots slot = buffSlots[i];
            if(slot.itemId == -1)
            {
                slot.Generate(id, m_BuffBtnSprites[buffIdIndexDict[id]]);

                for (int j = 0; j < buffGenerators.Length; j++)
                {
                    BuffGenerator generator = buffGenerators[j];
                    if(generator.slot == null)
                    {
                        generator.Start(m_BuffImageSprites[buffIdIndexDict[id]], slot);
                        generatingList.Add(generator);
                        break;
                    }
                }
                break;
            }
        }

        // Raised per accepted request; this is the count compared with buffSlotsCount.
        availableBuffsCount++;
        enabled = true;
    }

    /// <summary>
    /// Each click handler serves one slot index. The Length test ignores buttons beyond the
    /// configured slot count, and itemId -1 means empty.
    /// </summary>
    public void OnItem1BtnClick()
    {
        if(buffSlots.Length >= 1 && buffSlots[0].itemId != -1)
        {
            stageManager.Plane.GenerateAirdrop(buffSlots[0].itemId);
            buffSlots[0].TurnOff();
            // Frees capacity for the next GeneratorBuff call.
            availableBuffsCount--;
        }
    }

    public void OnItem2BtnClick()
    {
        if (buffSlots.Length >= 2 && buffSlots[1].itemId != -1)
        {
            stageManager.Plane.GenerateAirdrop(buffSlots[1].itemId);
            buffSlots[1].TurnOff();
            availableBuffsCount--;
        }
    }

    public void OnItem3BtnClick()
    {
        if (buffSlots.Length >= 3 && buffSlots[2].itemId != -1)
        {
            stageManager.Plane.GenerateAirdrop(buffSlots[2].itemId);
            buffSlots[2].TurnOff();
            availableBuffsCount--;
        }
    }

    public void OnItem4BtnClick()
    {
        if (buffSlots.Length >= 4 && buffSlots[3].itemId != -1)
        {
            stageManager.Plane.GenerateAirdrop(buffSlots[3].itemId);
            buffSlots[3].TurnOff();
            availableBuffsCount--;
        }
    }

    public void OnItem5BtnClick()
    {
        if (buffSlots.Length >= 5 && buffSlots[4].itemId != -1)
        {
            stageManager.Plane.GenerateAirdrop(buffSlots[4].itemId);
            buffSlots[4].TurnOff();
            availableBuffsCount--;
        }
    }
}

/*
 * Drives the weapon upgrade pane. Awake spawns one slot for each configured weapon and hands each
 * slot this component. ShowWeapon picks an owned weapon as CurrentWeaponData, and UpdateWeaponData
 * redraws its description, its name and a row for each attribute. OnUpgradeWeapon spends gold and
 * raises one attribute level. It then redraws the pane, refreshes the parent hangar's gold label
 * and saves the account and weapon data. Power and cost both grow linearly with an attribute's
 * level.
 */
using System.Linq;
using UnityEngine;

public class HangerUpgrade : MonoBehaviour
{
    public UnityEngine.UI.Text Desp;
    public GameObject Weapon;
    public GameObject Attrs;
    public GameObject WeaponListContent;
    public GameObject WeaponSlotPrefab;

    public PlayerDataClass.Weapon CurrentWeaponData;

    private void Awake()
    {
        foreach (ConfigData.飞机武器Data weapon in ConfigTables.飞机武器.Items.Values)
        {
            GameObject slot = GameObject.Instantiate(WeaponSlotPrefab);
            slot.transform.SetParent(WeaponListContent.transform);

            slot.GetComponent<HangerWeaponSlot>().Init(weapon.Id, this);
        }
    }

    public void ShowWeapon(int id)
    {
        if(id==0)
        {
            // Id 0 falls back to the first entry of the weapon table; an id the player does not
            // own returns early and leaves the current weapon unchanged.
            id = ConfigTables.飞机武器.Items.ElementAt(0).Key;
        }
        if (!PlayerData.Weapons.Items.ContainsKey(id))
        {
            return;
        }
        CurrentWeaponData = PlayerData.Weapons.Items[id];
        UpdateWeaponData();
    }

    public void UpdateWeaponData()
    {
        ConfigData.飞机武器Data weapon = ConfigTables.飞机武器.Items[CurrentWeaponData.Id];

        Desp.text = Language.GetValue(weapon.武器说明);
        Weapon.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = Language.GetValue(weapon.名称);
        // Rows are matched to the children of Attrs by index, so Attrs needs a child for each
        // entry in Level; an index above 2 gets an empty label.
        for (int i = 0; i < CurrentWeaponData.Level.Length; i++)
        {
            Transform attr = Attrs.transform.GetChild(i);
            string str = string.Empty;
            switch (i)
            {
                case 0:
                    str = Language.GetValue(weapon.升级1);
                    break;
                case 1:
                    str = Language.GetValue(weapon.升级2);
                    break;
                case 2:
                    str = Language.GetValue(weapon.升级3);
                    break;
            }
            attr.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = string.Format("{0} (Lv.{1})", str, CurrentWeaponData.Level[i]);
            attr.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = GetAttrPower(i) +"";
            attr.GetChild(2).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = GetAttrUpgradeCost(i) + "";
        }
    }

    long GetAttrPower(int attrIndex)
    {
        // Example: level 3 gives 50 × 3 = 150 power.
        return 50 * CurrentWeaponData.Level[attrIndex];
    }

    long GetAttrUpgradeCost(int attrIndex)
    {
        // Example: level 3 costs 100 × 3 = 300 gold.
        return 100 * CurrentWeaponData.Level[attrIndex];
    }

    public void OnUpgradeWeapon(int attrIndex)
    {
        // The cost is read before the level rises, so upgrading from level 2 costs 200 and ends at
        // level 3.
        long cost = GetAttrUpgradeCost(attrIndex);
        if(PlayerData.Account.Gold<cost)
        {           
            Debug.Log("金币不足");
            return;
        }
        PlayerData.Account.Gold -= cost;
        CurrentWeaponData.Level[attrIndex] ++;
        UpdateWeaponData();
        // The parent object is expected to carry PanelHanger, whose gold label is refreshed here.
        transform.parent.GetComponent<PanelHanger>().OnChangeGold();
        PlayerData.Account.Save();
        PlayerData.Weapons.Save();
    }


}

/*
 * Acts as one button in the weapon list. Init stores the weapon id and its upgrade pane, then
 * labels the slot with the weapon's localized name and id, or with the locked label when the
 * player does not own it. A click asks the pane to show that weapon.
 */
using UnityEngine;

public class HangerWeaponSlot : MonoBehaviour
{
    UnityEngine.UI.Text UnlockText;
    HangerUpgrade UpgradeScript;
    int WeaponId;

    private void Awake()
    {
        UnlockText = transform.GetChild(0).GetComponent<UnityEngine.UI.Text>();
    }

    public void Init(int id, HangerUpgrade upgradeScript)
    {
        WeaponId = id;
        UpgradeScript = upgradeScript;
        ConfigData.飞机武器Data weapon = ConfigTables.飞机武器.Items[id];
        UnlockText.text = PlayerData.Weapons.Items.ContainsKey(id) ? string.Format("{0}({1})", Language.GetValue(weapon.名称), weapon.Id) : "尚未解锁";
    }

    public void OnWeaponClick()
    {
        UpgradeScript.ShowWeapon(WeaponId);
    }
}

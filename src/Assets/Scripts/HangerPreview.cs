/*
 * Writes text labels for the hangar preview. SetPlane shows the battle's RopeId and the given
 * plane's id. ShowWeapon shows the weapon's localized name and id, or the unequipped label when
 * the id is 0.
 */
using UnityEngine;

public class HangerPreview : MonoBehaviour
{
    public GameObject Plane;
    public GameObject KingRope;
    public GameObject CurrentWeapon;

    public void SetPlane(PlayerDataClass.Plane plane)
    {
        KingRope.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "披风ID="+PlayerData.Battle.RopeId;
        Plane.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "飞机Id="+plane.Id;
    }

    public void ShowWeapon(int weaponId)
    {
        if(weaponId == 0)
        {
            CurrentWeapon.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "未装配";
        }
        else
        {
            ConfigData.飞机武器Data weapon = ConfigTables.飞机武器.Items[weaponId];
            CurrentWeapon.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}({1})", Language.GetValue(weapon.名称), weapon.Id);
        }
    }
}

/*
 * Runs the hangar. Each enable loads the battle plane, shows it in the preview, fills the loadout
 * labels, selects slot 0 and refreshes the gold label. Selecting a slot passes that slot's weapon
 * id to both the preview and the upgrade pane. OnWeaponSetup equips the weapon shown in the
 * upgrade pane into the selected slot, refreshes the labels and saves the planes.
 */
using UnityEngine;
/// <summary>
/// 机库
/// </summary>
public class PanelHanger : FadeUI
{
    public UnityEngine.UI.Text TextGold;
    public GameObject Preview;
    public GameObject Upgrade;
    public GameObject Loadout;

    private HangerPreview PreviewScript;
    private HangerUpgrade UpgradeScript;

    private PlayerDataClass.Plane CurrentPlane;
    private int SelectWeaponIndex = 0;

    /// <summary>
    /// Caches the child scripts that OnEnable and the handlers use.
    /// </summary>
    private void Awake()
    {
        PreviewScript = Preview.GetComponent<HangerPreview>();
        UpgradeScript = Upgrade.GetComponent<HangerUpgrade>();
    }

    private void OnEnable()
    {
        CurrentPlane = PlayerData.Planes.Items[PlayerData.Battle.PlaneId];
        PreviewScript.SetPlane(CurrentPlane);

        RefreshWeaponSlot();
        // Slot 0 is selected on every enable, so an earlier selection is not kept.
        OnSelectWeapon(0);
        OnChangeGold();
    }

    public void OnChangeGold()
    {
        TextGold.text = PlayerData.Account.Gold + "";
    }

    public void OnSelectWeapon( int index)
    {
        SelectWeaponIndex = index;
        PreviewScript.ShowWeapon(CurrentPlane.Loadout[index]);
        UpgradeScript.ShowWeapon(CurrentPlane.Loadout[index]);
    }

    public void OnWeaponSetup()
    {
        if (UpgradeScript.CurrentWeaponData == null) return;
        int id = UpgradeScript.CurrentWeaponData.Id;
        // Clearing the id from every slot first keeps a weapon in at most one slot; for example,
        // loadout [5, 0] with 5 equipped into slot 1 becomes [0, 5].
        for (int i = 0; i < CurrentPlane.Loadout.Count; i++)
        {
            if(CurrentPlane.Loadout[i] == id)
            {
                CurrentPlane.Loadout[i] = 0;
            }
        }
        CurrentPlane.Loadout[SelectWeaponIndex] = id;
        PreviewScript.ShowWeapon(id);

        RefreshWeaponSlot();

        PlayerData.Planes.Save();
    }

    void RefreshWeaponSlot()
    {
        // Only the first two labels are reset, while the loop writes labels by slot index, so
        // Loadout needs a child for each slot.
        Loadout.transform.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "未装配";
        Loadout.transform.GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = "未装配";
        for (int i = 0; i < CurrentPlane.Loadout.Count;i++)
        {
            if(CurrentPlane.Loadout[i]==0)
            {
                continue;
            }
            ConfigData.飞机武器Data weapon = ConfigTables.飞机武器.Items[CurrentPlane.Loadout[i]];            
            Loadout.transform.GetChild(i).GetChild(0).GetComponent<UnityEngine.UI.Text>().text = string.Format("{0}({1})", weapon.名称, weapon.Id);
        }
    }

    public void OnPageWeaponClick()
    {
        Debug.Log("OpenPageWeapon");
    }

    public void OnPagePlaneClick()
    {
        Debug.Log("OpenPagePlane");
    }

}

/*
 * Switches the training panel between its main page and a hero sub page, giving both pages a
 * reference back to this panel so they can ask for the switch. Each switch hides one page over 0.2
 * s and shows the other from the hide's completion callback.
 */
using UnityEngine;

public class PanelTraining : FadeUI
{
    public GameObject mainPage;
    public GameObject subPage;

    private void Start()
    {
        var mc = mainPage.GetComponent<TrainingMain>();
        var sc = subPage.GetComponent<TrainingSub>();

        mc.panelTraining = sc.panelTraining = this;
    }

    public override void BeforeShow()
    {
        // Each showing starts on the main page with the sub page off.
        subPage.SetActive(false);
        mainPage.GetComponent<TrainingMain>().Show();
    }

    public override void BeforeHide()
    {
        mainPage.GetComponent<TrainingMain>().SetAnimationActive(false);
        subPage.GetComponent<TrainingSub>().SetAnimationActive(false);
    }

    public void OpenSubPanel(int actorId, RaceTypes race)
    {
        var sub = subPage.GetComponent<TrainingSub>();
        // Hero and race are set before the sub page is shown.
        sub.currHeroId = actorId;
        sub.currRace = race;

        mainPage.GetComponent<TrainingMain>().Hide(0.2f, () =>
        {
            sub.Show(0.2f);
        });
    }

    public void OpenMainPanel()
    {
        subPage.GetComponent<TrainingSub>().Hide(0.2f, () =>
        {
            mainPage.GetComponent<TrainingMain>().Show(0.2f);
        });
    }

}

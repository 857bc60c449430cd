/*
 * Fills the job name and description labels from a JobElement and scrolls the description back to
 * its start, so a newly chosen job never opens mid-scroll.
 */
using UnityEngine;

public class JobDescriptionPanel : MonoBehaviour
{
    [SerializeField]
    private UILabel _jobNameLabel;

    [SerializeField]
    private UILabel _jobDescriptionLabel;

    [SerializeField]
    private UIDraggablePanel _dragPanel;

    private UILabel jobNameLabel { get { return _jobNameLabel; } }
    private UILabel jobDescriptionLabel { get { return _jobDescriptionLabel; } }
    private UIDraggablePanel dragPanel { get { return _dragPanel; } }

    public void SetJobInfo(JobElement element)
    {
        this.jobNameLabel.text = element.name;
        // Swaps one color markup tag for another in the description text before it is shown.
        var descriptText = element.descript.Replace("[73E7FF]", "[ffdc32]");
        this.jobDescriptionLabel.text = descriptText;
        this.dragPanel.ResetPosition();
    }
}

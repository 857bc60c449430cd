/*
 * Keeps a pool of JobSelectBar instances under a grid and fills it from a job array, reusing bars
 * and only creating or hiding the difference. Each bar's click is relayed through onSelectJob, and
 * SetSelect then marks the bar whose element matches. Awake must run before SetJobList, since it
 * creates the list and loads the prefab. barGameObjects exposes every pooled bar, hidden ones
 * included, for focus navigation.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class JobSelectPanel : MonoBehaviour
{
    [SerializeField]
    private UIDraggablePanel _dragPanel;

    [SerializeField]
    private UIGrid _barRoot;

    private JobSelectEvent _onSelectJob = new JobSelectEvent();
    public JobSelectEvent onSelectJob { get { return _onSelectJob; } }

    private UIDraggablePanel dragPanel { get { return _dragPanel; } }
    private UIGrid barRoot { get { return _barRoot; } }

    private List<JobSelectBar> barList { get; set; }
    public GameObject[] barGameObjects
    {
        get
        {
            return barList.ConvertAll(bar => bar.gameObject).ToArray();
        }
    }
    private JobSelectBar barPrefab { get; set; }

    private void Awake()
    {
        this.barList = new List<JobSelectBar>();
        this.barPrefab = Resources.Load<JobSelectBar>("UI/Prefabs/Job/JobSelectBar");
    }

    public void SetJobList(JobElement[] elements)
    {
        // With 5 jobs and 3 existing bars, 2 new bars are created; with 2 jobs and 3 bars, the
        // third is deactivated and kept for later.
        var needCreateBarCount = elements.Length - this.barList.Count;
        if (0 < needCreateBarCount)
        {
            for (int i = 0; i < needCreateBarCount; ++i)
            {
                var newBar = Instantiate(barPrefab);
                newBar.onClick.AddListener(OnSelectJob);
                this.barList.Add(newBar);
                newBar.transform.SetParent(this.barRoot.transform, false);
            }
        }
        else if (needCreateBarCount < 0)
        {
            for (int i = elements.Length; i < this.barList.Count; ++i)
            {
                this.barList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < elements.Length; ++i)
        {
            var bar = this.barList[i];
            var element = elements[i];
            bar.gameObject.SetActive(true);
            bar.element = element;
            bar.isSelect = false;
        }
        // Tells the grid to lay the active bars out again after the set of bars changed.
        this.barRoot.repositionNow = true;
    }

    private void OnSelectJob(JobElement element)
    {
        this.onSelectJob.Invoke(element);
    }

    public void SetSelect(JobElement element)
    {
        for (int i = 0; i < this.barList.Count; ++i)
        {
            // Compares references, so every other bar is cleared in the same pass.
            this.barList[i].isSelect = (this.barList[i].element == element);
        }
    }

    public class JobSelectEvent : UnityEvent<JobElement>
    {

    }
}

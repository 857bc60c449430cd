/*
 * Builds the rows of a countdown panel: each team gets a copy of the row template, and the row's
 * icon, name text and score text are kept in the teams array so callers can fill them by index.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UGUI;

public class NicoEventCountPanel : MonoBehaviour
{
    [SerializeField] private Text _timeText = null;
    public Text timeText { get { return _timeText; } }
    [SerializeField] private GameObject _teamPrefab = null;
    public GameObject teamPrefab { get { return _teamPrefab; } }


    public Team[] teams { get; private set; }

    [Serializable]
    public struct Team
    {
        public GameConstants.TeamType teamType;
        public AtlasImage icon;
        public Text nameText;
        public Text countText;
    }

    //-----------------------------------------------------------------------
    //! @brief	チーム数生成
    //!
    //! @param[in]	teamCount	生成数
    //!
    //-----------------------------------------------------------------------
    public void CreateTeams(int teamCount)
    {
        teams = new Team[teamCount];
        GameObject prefab;

        for(int i = 0; i < teamCount; i++)
        {
            // Each copy goes under the template's own parent and is switched on. With a teamCount
            // of zero the array is empty and nothing is copied.
            prefab = Instantiate(teamPrefab, teamPrefab.transform.parent);
            prefab.SetActive(true);

            teams[i].icon = prefab.GetComponentInChildren<AtlasImage>();
            // Children are looked up by these exact names, so renaming them in the prefab breaks
            // this lookup.
            teams[i].nameText = prefab.transform.Find("TxtTeameName").GetComponent<Text>();
            teams[i].countText = prefab.transform.Find("TxtScore").GetComponent<Text>();
        }
    }
}

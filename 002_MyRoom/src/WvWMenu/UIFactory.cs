/*
 * Central place for opening each menu window. Each Create method pairs a director with a builder
 * that receives this factory. Through the factory the builders reach the shared operations, rank
 * operations and finished callback, and can open further windows. Both operation properties must
 * be set before any Create call; UIClient does this before opening the first window. finished is
 * read-only and is fixed in the constructor.
 */
using System;

namespace WvWMenu {
public class UIFactory {
	private Operations	m_operations;
	public Operations operations {
		get {
			return m_operations;
		}
		set {
			m_operations = value;
		}
	}
	private WvWRank.Operations	m_wvw_rank_operations;
	public WvWRank.Operations wvw_rank_operations {
		get {
			return m_wvw_rank_operations;
		}
		set {
			m_wvw_rank_operations = value;
		}
	}
	/// <summary>
	/// The callback passed in at construction, exposed so builders can end the menu.
	/// </summary>
	private Action	m_finished;
	public Action finished {
		get {
			return m_finished;
		}
	}

	public UIFactory (Action finished)
	{
		m_finished = finished;
	}

	/* ------------------------------
	 * ForceStatusWindow
	 * ------------------------------
	 */
	public ForceStatusWindow CreateForceStatusWindow ()
	{
		var	director = new ForceStatusWindowDirector ();
		return director.Create (new ForceStatusWindowBuilder (this));
	}

	/* ------------------------------
	 * RacentLogWindow
	 * ------------------------------
	 */
	public RacentLogWindow CreateRacentLogWindow ()
	{
		var	director = new RacentLogWindowDirector ();
		return director.Create (new RacentLogWindowBuilder (this));
	}

	/* ------------------------------
	 * OccupationWindow
	 * ------------------------------
	 */
	public OccupationWindow CreateOccupationWindow ()
	{
		var	director = new OccupationWindowDirector ();
		return director.Create (new OccupationWindowBuilder (this));
	}

	/* ------------------------------
	 * SimpleCommandWindow
	 * ------------------------------
	 */
	public SimpleCommandWindow CreateSimpleCommandWindow ()
	{
		var	director = new SimpleCommandWindowDirector ();
		return director.Create (new SimpleCommandWindowBuilder (this));
	}

	/* ------------------------------
	 * WvWRank
	 * ------------------------------
	 */
	public WvWRank.RankGetWindow CreateRankInfoWindow ()
	{
		var	director = new WvWRank.RankGetWindowDirector ();
		return director.Create (new RankInfoWindowBuilder (this));
	}
}
} // WvWMenu

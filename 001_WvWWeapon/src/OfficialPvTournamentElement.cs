/*
 * Holds one tournament's number, wait time, game count and per-game start and end times. The dates
 * array starts empty rather than null.
 */
using System;

public class OfficialPvTournamentElement
{
	public struct TournamentDates
	{
		public DateTime start_dates;

		public DateTime end_dates;
	}

	public int tournament_no;

	public int wait_time;

	public int games_num;

	public OfficialPvTournamentElement.TournamentDates[] tournament_dates = new OfficialPvTournamentElement.TournamentDates[0];

	public OfficialPvTournamentElement()
	{
		this.tournament_no = 0;
		this.wait_time = 0;
		this.games_num = 0;
	}
}

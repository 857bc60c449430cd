/*
 * Reads official PvP tournament schedules and finds one by tournament number. Each record has two
 * used ints, two skipped ints, a game count, then that many start and end time pairs in
 * yyyy/MM/dd-HH:mm form.
 */
using Torrelix;
using System;
using System.Globalization;

public class OfficialPvTournamentData : MasterData<OfficialPvTournamentElement>
{
	protected override void Create(FileDataInputStream dis, short version, int element_count)
	{
		OfficialPvTournamentElement[] array = this.elements = new OfficialPvTournamentElement[element_count];
		for (int i = 0; i < element_count; i++)
		{
			dis.seekElementAt(i);
			OfficialPvTournamentElement officialPvTournamentElement = array[i] = new OfficialPvTournamentElement();
			officialPvTournamentElement.tournament_no = dis.readInt();
			officialPvTournamentElement.wait_time = dis.readInt();
			// Read and dropped only so the following fields line up.
			dis.readInt();
			dis.readInt();
			officialPvTournamentElement.games_num = dis.readInt();
			// games_num both sizes the array and bounds the loop. A negative count makes the
			// allocation throw, and ParseExact throws on a malformed time.
			officialPvTournamentElement.tournament_dates = new OfficialPvTournamentElement.TournamentDates[officialPvTournamentElement.games_num];
			for (int j = 0; j < officialPvTournamentElement.games_num; j++)
			{
				// With the invariant culture, the slash and colon are matched as literal
				// separators.
				officialPvTournamentElement.tournament_dates[j].start_dates = DateTime.ParseExact(dis.readUtf8Len1(), "yyyy/MM/dd-HH:mm", CultureInfo.InvariantCulture);
				officialPvTournamentElement.tournament_dates[j].end_dates = DateTime.ParseExact(dis.readUtf8Len1(), "yyyy/MM/dd-HH:mm", CultureInfo.InvariantCulture);
			}
		}
	}

	public OfficialPvTournamentElement Find(int t_no)
	{
		OfficialPvTournamentElement[] array = this.elements;
		if (array == null)
		{
			return null;
		}
		// The scan runs from the end, so a later duplicate tournament number wins.
		for (int i = array.Length - 1; i >= 0; i--)
		{
			if (array[i].tournament_no == t_no)
			{
				return array[i];
			}
		}
		return null;
	}
}

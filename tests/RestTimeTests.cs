/*
 * Checks that SetRestTime keeps its first time minus its second as rest_time, and that a negative
 * gap becomes zero.
 */
using System;
using Xunit;

public class RestTimeTests
{
	[Fact]
	public void RestTimeKeepsTheServerDifferenceAndNeverGoesBelowZero()
	{
		var rest = new RestTime();
		rest.SetRestTime(new DateTime(2026, 1, 1, 12, 0, 0), new DateTime(2026, 1, 1, 11, 50, 0));
		Assert.InRange(rest.rest_time.TotalMinutes, 9.9, 10.0);
		// Here 11:00 minus 11:50 is minus 50 minutes, so rest_time must read zero.
		rest.SetRestTime(new DateTime(2026, 1, 1, 11, 0, 0), new DateTime(2026, 1, 1, 11, 50, 0));
		Assert.Equal(TimeSpan.Zero, rest.rest_time);
	}
}

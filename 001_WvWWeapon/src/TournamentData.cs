/*
 * One tournament round: four team numbers, with start and finish stored as long values.
 */
using System.Net.Sockets;
using UnityEngine;
public struct TournamentData
{
    public int round_no;
    public int team1;
    public int team2;
    public int team3;
    public int team4;
    public long start;
    public long finish;
}

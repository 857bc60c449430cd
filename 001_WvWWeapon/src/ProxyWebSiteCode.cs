/// <summary>
/// Site codes where each region takes an odd value and its test site the next even value, with
/// Unknown at 255.
/// </summary>
public enum ProxyWebSiteCode
{
    Unknown = 255,
    Jp = 1,
    TestJp = 2,
    Eng = 3,
    TestEng = 4,
    Kr = 5,
    TestKr = 6,
    Tw = 7,
    TestTw = 8,
    Thailand = 9,
    TestThailand = 10,
    Fr = 11,
    TestFr = 12,
    De = 13,
    TestDe = 14,
    Pt = 15,
    TestPt = 16,
    Ru = 17,
    TestRu = 18,
    Es = 19,
    TestEs = 20,
    Cn = 21,
    TestCn = 22
}

/// <summary>
/// Each code is the status group times 100 plus a level from 1 to 3, so poison2 is 4×100+2 = 402.
/// </summary>
public enum EnemyBadStatusAtkType {
 none = 0,
 burn1 = 101,
 burn2 = 102,
 burn3 = 103,
 freezing1 = 201,
 freezing2 = 202,
 freezing3 = 203,
 electrification1 = 301,
 electrification2 = 302,
 electrification3 = 303,
 poison1 = 401,
 poison2 = 402,
 poison3 = 403,
 paralysis1 = 501,
 paralysis2 = 502,
 paralysis3 = 503,
 slow1 = 601,
 slow2 = 602,
 slow3 = 603,
}

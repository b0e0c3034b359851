/*
 * Empty subclass that inherits everything from BossEvents unchanged.
 */
using UnityEngine;

public class WyburnEvents : BossEvents
{
}

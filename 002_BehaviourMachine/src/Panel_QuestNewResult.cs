/*
 * Declares a result panel type that adds nothing to its UIParts2 base.
 */
using UnityEngine;

public class Panel_QuestNewResult : UIParts2
{
}

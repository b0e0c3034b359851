/*
 * Declares parts_body_nglist as a UIParts2 subtype with no members.
 */
using UnityEngine;

public class parts_body_nglist : UIParts2 {
}

/// <summary>
/// Each WithStunning value is its plain value plus 3, e.g. highBlown 1 and highBlownWithStunning 4.
/// </summary>
public enum DmgReactionType {
 normalBlown = 0,
 highBlown = 1,
 lowBlown = 2,
 normalBlownWithStunning = 3, // Error Print用
 highBlownWithStunning = 4, // Error Print用
 lowBlownWithStunning = 5, // Error Print用
 bendBack = 6, // Error Print用
}

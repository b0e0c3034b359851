/// <summary>
/// Three Android back-button states numbered from zero: none, all and end_only.
/// </summary>
public enum AndroidBackButtonState {
 none = 0,
 all = 1,
 end_only = 2,
}

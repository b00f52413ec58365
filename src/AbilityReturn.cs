/// <summary>
/// Nine named outcomes that an ability operation can report to its caller.
/// </summary>
public enum AbilityReturn {
    Failed,
    Success,
    CanDeselect,
    DidIt,
    Ok,
    Nothing,
    CanSelect,
    Null,
    Performed
}

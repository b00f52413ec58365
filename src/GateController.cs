/// <summary>
/// The gate of a town's walls; the battle AI defends the castle while it stands.
/// </summary>
public class GateController : FortificationController {
}

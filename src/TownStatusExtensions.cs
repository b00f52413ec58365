/// <summary>
/// Steps through the town statuses; Capitol is the last and its Next is Capitol again.
/// </summary>
public static class TownStatusExtensions {
	public static bool HasNext(this TownController.Status status) {
		return status < TownController.Status.Capitol;
	}

	public static TownController.Status Next(this TownController.Status status) {
		return status.HasNext() ? status + 1 : status;
	}
}

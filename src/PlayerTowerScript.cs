/// <summary>
/// Adds nothing to HealthScript; UpdateHealth adds its amount to health.
/// </summary>
public class PlayerTowerScript : HealthScript {
}

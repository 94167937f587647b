public class EnemyScript : HealthScript {
	/// <summary>A spear tower: arrows aim higher at it.</summary>
	public bool isTower;
}
